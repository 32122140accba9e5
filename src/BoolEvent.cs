/*
 * A UnityEvent that carries one bool; [Serializable] lets Unity store its listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class BoolEvent : UnityEvent<bool>
{
}
