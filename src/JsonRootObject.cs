using Sirenix.OdinInspector;
using UnityEngine;

//Cette classe permet de mettre les contenus des objets dans le fichier de sauvegarde.
[System.Serializable]
public class JsonRootObject
{
    /// <summary>
    /// Names the type that payload should be read back as.
    /// </summary>
    public string objType;
    public string payload;
}
