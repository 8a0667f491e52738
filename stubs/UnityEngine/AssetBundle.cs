// Stands in for UnityEngine.AssetBundle (Unity engine): a package of assets. Packed art is not read: the bytes
// are a placeholder package (see Placeholder) giving blank assets of the names it lists. Names are matched
// without regard to case, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<Object> assets;
        bool unloaded;

        AssetBundle(List<Object> assets)
        {
            this.assets = assets;
        }

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            return new AssetBundle(Placeholder.Read(bytes));
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest(FromBytes(binary));
        }

        // The first asset, or null for an empty package.
        public Object mainAsset
        {
            get { return unloaded || assets.Count == 0 ? null : assets[0]; }
        }

        public bool Contains(string name)
        {
            return Load(name) != null;
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            if (!unloaded)
            {
                foreach (Object o in assets)
                {
                    if (type.IsInstanceOfType(o) && string.Equals(o.name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return o;
                    }
                }
            }
            return null;
        }

        public Object[] LoadAll()
        {
            return unloaded ? new Object[0] : assets.ToArray();
        }

        // The bundle can load no more; with true, the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in assets)
                {
                    DestroyImmediate(o);
                }
            }
            unloaded = true;
        }
    }
}
