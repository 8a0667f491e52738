// Stands in for UnityEngine.Screen (Unity engine): the window's size and full-screen state (kept), the
// desktop's resolution and the full-screen resolutions it offers (from EngineHost.DesktopWidth/Height).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        const int DefaultWidth = 1024;
        const int DefaultHeight = 728;
        static readonly int[,] modes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 } };

        public static int width { get; private set; } = DefaultWidth;

        public static int height { get; private set; } = DefaultHeight;

        public static bool fullScreen { get; set; }

        /// <summary>
        /// The new size shows in width and height at once, unlike Unity, where the switch happens
        /// after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = EngineHost.DesktopWidth, height = EngineHost.DesktopHeight }; }
        }

        // From the smallest to the largest, which is the desktop's own size.
        public static Resolution[] resolutions
        {
            get
            {
                // The modes come from a fixed table, not from the display as in Unity.
                List<Resolution> list = new List<Resolution>();
                for (int i = 0; i < modes.GetLength(0); i++)
                {
                    int w = modes[i, 0];
                    int h = modes[i, 1];
                    if (w <= EngineHost.DesktopWidth && h <= EngineHost.DesktopHeight && (w != EngineHost.DesktopWidth || h != EngineHost.DesktopHeight))
                    {
                        list.Add(new Resolution { width = w, height = h });
                    }
                }
                list.Add(currentResolution);
                return list.ToArray();
            }
        }

        internal static void Reset()
        {
            SetResolution(DefaultWidth, DefaultHeight, false);
        }
    }
}
