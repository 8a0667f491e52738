// Part of the Unity engine stand-in (not in Unity): the services' part of the host API, the folders
// and files the player reads, the mouse, GUI presses and typing, the desktop size.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static string _dataPath;
        static string _resourcesPath;
        static string _playerPrefsPath;
        static readonly List<string> pressedButtons = new List<string>();
        static readonly List<KeyValuePair<string, string>> typedTexts = new List<KeyValuePair<string, string>>();

        // Application.dataPath; by default the folder "Data" beside the program.
        public static string DataPath
        {
            get { return _dataPath ?? Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/'); }
            set { _dataPath = value; }
        }

        // The folder Resources.LoadAll reads; by default DataPath/Resources.
        public static string ResourcesPath
        {
            get { return _resourcesPath ?? DataPath + "/Resources"; }
            set { _resourcesPath = value; }
        }

        // The file PlayerPrefs keeps its keys in; by default PlayerPrefs.txt beside the program.
        public static string PlayerPrefsPath
        {
            get { return _playerPrefsPath ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); }
            set { _playerPrefsPath = value; }
        }

        // Input.mousePosition, in screen pixels from the bottom left.
        public static Vector3 MousePosition { get; set; }

        // The desktop's size: Screen.currentResolution and the largest of Screen.resolutions.
        public static int DesktopWidth { get; set; } = 1920;

        public static int DesktopHeight { get; set; } = 1080;

        // The next GUI.Button or GUILayout.Button with this label (a texture button: the texture's name) returns true once.
        public static void PressButton(string label)
        {
            pressedButtons.Add(label);
        }

        // The next GUILayout.TextField showing current returns text instead, as if the user had typed it.
        public static void SetText(string current, string text)
        {
            typedTexts.Add(new KeyValuePair<string, string>(current, text));
        }

        internal static bool TakePress(string label)
        {
            return pressedButtons.Remove(label);
        }

        internal static string TakeText(string current)
        {
            int i = typedTexts.FindIndex(p => p.Key == current);
            if (i < 0)
            {
                return current;
            }
            string text = typedTexts[i].Value;
            typedTexts.RemoveAt(i);
            return text;
        }

        static partial void ResetServices()
        {
            _dataPath = null;
            _resourcesPath = null;
            _playerPrefsPath = null;
            MousePosition = Vector3.zero;
            DesktopWidth = 1920;
            DesktopHeight = 1080;
            pressedButtons.Clear();
            typedTexts.Clear();
            Application.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            PlayerPrefs.Reset();
            Resources.UnloadUnusedAssets();
            SceneLoader.Reset();
        }
    }
}
