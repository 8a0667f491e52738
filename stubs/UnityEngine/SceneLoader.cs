// Part of the Unity engine stand-in (not in Unity): a hidden object whose Update loads the scenes
// that Application.LoadLevelAsync asked for, one frame after the call, as Unity activates them.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneLoader : MonoBehaviour
    {
        static SceneLoader instance;
        readonly List<KeyValuePair<string, AsyncOperation>> queue = new List<KeyValuePair<string, AsyncOperation>>();

        internal static void Queue(string name, AsyncOperation op)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("~SceneLoader");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SceneLoader>();
            }
            instance.queue.Add(new KeyValuePair<string, AsyncOperation>(name, op));
        }

        internal static void Reset()
        {
            instance = null;
        }

        void Update()
        {
            while (queue.Count > 0 && Time.frameCount > queue[0].Value.createdFrame)
            {
                KeyValuePair<string, AsyncOperation> next = queue[0];
                queue.RemoveAt(0);
                next.Value.pending = false;
                EngineHost.LoadScene(next.Key);
            }
        }
    }
}
