// Stand-in for Unity's Addressables package: a reference names a prefab by GUID, and the host's
// catalogue (Addressables.Register) says which prefab that is. Loading completes at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReferenceGameObject
    {
        [SerializeField]
        private string guid = "";

        public AssetReferenceGameObject()
        {
        }

        public AssetReferenceGameObject(string guid)
        {
            this.guid = guid;
        }

        public string AssetGUID => guid;

        // An unknown GUID is logged and gives a null Result, as in Unity.
        public AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null)
        {
            if (!Addressables.catalogue.TryGetValue(guid, out GameObject prefab))
            {
                Engine.Log(new KeyNotFoundException("No prefab registered for the GUID '" + guid + "'."));
                return new AsyncOperationHandle<GameObject>(null);
            }
            return new AsyncOperationHandle<GameObject>(Object.Instantiate(prefab, parent));
        }
    }

    public static class Addressables
    {
        internal static readonly Dictionary<string, GameObject> catalogue = new Dictionary<string, GameObject>();

        // Host-side: makes the prefab an asset (Engine.MakeAsset) reachable by its GUID.
        public static void Register(string guid, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            catalogue[guid] = prefab;
        }

        internal static void Clear()
        {
            catalogue.Clear();
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(TObject result)
        {
            Result = result;
        }

        public TObject Result { get; }

        public TObject WaitForCompletion()
        {
            return Result;
        }
    }
}
