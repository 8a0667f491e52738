// Stands in for UnityEngine.Resources (Unity engine): assets from the folder EngineHost.ResourcesPath. An image
// file gives a Texture2D named by the file name without its extension; any other file is read as a
// placeholder package (see Placeholder). Loading again gives the same assets until UnloadUnusedAssets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif", ".tif", ".tiff" };
        static readonly Dictionary<string, List<Object>> loaded = new Dictionary<string, List<Object>>();

        // Every asset of that type in the folder at path (and its subfolders), or in the file at path (without extension).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(EngineHost.ResourcesPath, path);
            List<string> files = new List<string>();
            if (Directory.Exists(full))
            {
                files.AddRange(Directory.GetFiles(full, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
            }
            else if (Directory.Exists(Path.GetDirectoryName(full)))
            {
                foreach (string f in Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*"))
                {
                    files.Add(f);
                }
            }
            List<Object> found = new List<Object>();
            foreach (string file in files)
            {
                foreach (Object o in Assets(file))
                {
                    if (systemTypeInstance.IsInstanceOfType(o))
                    {
                        found.Add(o);
                    }
                }
            }
            return found.ToArray();
        }

        // Forgets the assets loaded so far; nothing else to free here.
        public static AsyncOperation UnloadUnusedAssets()
        {
            loaded.Clear();
            return new AsyncOperation();
        }

        static List<Object> Assets(string file)
        {
            List<Object> assets;
            if (!loaded.TryGetValue(file, out assets))
            {
                if (Array.IndexOf(images, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                {
                    assets = new List<Object> { new Texture2D(4, 4) { name = Path.GetFileNameWithoutExtension(file) } };
                }
                else
                {
                    assets = Placeholder.Read(File.ReadAllBytes(file));
                }
                loaded[file] = assets;
            }
            return assets;
        }
    }
}
