using UnityEngine;

//POJO item de base pour créer les items d'utilisation standard
//chaque item doit forcément avoir un ScriptableObject
//les sous classes seront casté en BaseItemData par le system pour reinitialiser les items d'organisation
[CreateAssetMenu(fileName = "BaseItemData", menuName = "Audace/Item File/Base", order = 0)]
public class BaseItemData : BaseIDData
{
    public string itemName;
    public string description;
    /// <summary>
    /// The description field holds a TextManager key, and this property returns the resolved text.
    /// </summary>
    public virtual string Description
    {
        get
        {
            return TextManager.GetValue(description);
        }
    }
    public Sprite sprite;
}
