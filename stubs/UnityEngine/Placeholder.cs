// Part of the Unity engine stand-in (not in Unity): reads a placeholder package, the stand-in for packed art.
// One asset a line, "Kind name" (Kind: GameObject, Texture2D, AudioClip, Material), each giving a blank asset
// of that name. A GameObject name may be a path, "FourWall/Point0": the asset FourWall gets a blank child
// Point0 (paths nest; several lines may add to one asset). GameObjects are prefabs, outside the scene.
// Other lines are ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class Placeholder
    {
        internal static List<Object> Read(byte[] bytes)
        {
            List<Object> assets = new List<Object>();
            Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();
            StringReader reader = new StringReader(Encoding.UTF8.GetString(bytes));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                int space = line.IndexOf(' ');
                if (space < 0)
                {
                    continue;
                }
                string kind = line.Substring(0, space);
                string name = line.Substring(space + 1).Trim();
                if (name.Length == 0)
                {
                    continue;
                }
                switch (kind)
                {
                    case "GameObject":
                        AddPath(name, roots, assets);
                        break;
                    case "Texture2D":
                        assets.Add(new Texture2D(4, 4) { name = name });
                        break;
                    case "AudioClip":
                        assets.Add(new AudioClip { name = name });
                        break;
                    case "Material":
                        assets.Add(new Material { name = name });
                        break;
                }
            }
            return assets;
        }

        static void AddPath(string path, Dictionary<string, GameObject> roots, List<Object> assets)
        {
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            GameObject root;
            if (!roots.TryGetValue(parts[0], out root))
            {
                root = EngineHost.CreatePrefab(parts[0]);
                roots[parts[0]] = root;
                assets.Add(root);
            }
            Transform at = root.transform;
            for (int i = 1; i < parts.Length; i++)
            {
                Transform child = at.Find(parts[i]);
                if (child == null)
                {
                    child = EngineHost.CreatePrefab(parts[i]).transform;
                    child.parent = at;
                }
                at = child;
            }
        }
    }
}
