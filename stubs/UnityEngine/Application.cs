// Stands in for UnityEngine.Application (Unity engine): the data folder, quitting, loading a scene by name,
// screenshots and the frame-rate and loading-priority settings (kept, not acted on).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath
        {
            get { return EngineHost.DataPath; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // Run stops at the end of the frame.
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        // The scene the host registered under this name replaces the current one in the next frame.
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            op.pending = true;
            SceneLoader.Queue(levelName, op);
            return op;
        }

        // Writes the (blank) screen as a PNG file; a relative path is taken from the working folder.
        public static void CaptureScreenshot(string filename)
        {
            Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            File.WriteAllBytes(filename, shot.EncodeToPNG());
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }
    }
}
