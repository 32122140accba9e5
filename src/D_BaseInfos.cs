//entité contenant les elements principaux de données
[System.Serializable]
public class D_BaseInfos
{
    /// <summary>
    /// Stored as a long so that values beyond the int range fit.
    /// </summary>
    public long lastModified;
}
