/*
 * Base for ScriptableObject data assets that carry an integer id.
 */
using UnityEngine;

public abstract class BaseIDData : ScriptableObject
{
    public int id;
}
