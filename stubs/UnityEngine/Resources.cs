// Stand-in for UnityEngine's Resources: nothing is loaded from Resources here, so there is nothing
// to unload.
namespace UnityEngine
{
    public static class Resources
    {
        public static void UnloadUnusedAssets()
        {
        }
    }
}
