// Stands in for UnityEngine.WWW (Unity engine): reads a local file (a file:// URL), done in the frame after
// it was made; a coroutine that yields it waits until then. Other URLs fail: there is no network, and a
// plain path is no URL. assetBundle reads the bytes as a placeholder package (see AssetBundle); Dispose
// lets the bytes go.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly int createdFrame = Time.frameCount;
        byte[] data;
        readonly string failure;
        AssetBundle bundle;

        public WWW(string url)
        {
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(url.Substring(7));
            }
            else
            {
                failure = url.Contains("://") ? "Couldn't resolve host name" : "<url> malformed";
                return;
            }
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
            else
            {
                failure = "Couldn't open file " + path;
            }
        }

        public void Dispose()
        {
            data = null;
            bundle = null;
        }

        public bool isDone
        {
            get { return Time.frameCount > createdFrame; }
        }

        // Null while loading or when it succeeded.
        public string error
        {
            get { return isDone ? failure : null; }
        }

        public byte[] bytes
        {
            get { return isDone && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && data != null)
                {
                    bundle = AssetBundle.FromBytes(data);
                }
                return bundle;
            }
        }
    }
}
