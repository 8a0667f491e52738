// Part of the Unity engine stand-in (not in Unity): what a host or a test uses to play Unity's part.
// Core part: frames, scenes, prefabs, the log. EngineHost.Services.cs adds the services' part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        const float DefaultFrameTime = 1f / 30f;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // Time.deltaTime of each frame Step runs.
        public static float FrameTime { get; set; } = DefaultFrameTime;

        public static string LoadedScene { get; private set; }

        // Set by Application.Quit; Run stops on it.
        public static bool QuitRequested { get; internal set; }

        // Every Debug line and every caught exception.
        public static List<string> Log { get; } = new List<string>();

        // Exceptions caught from messages, coroutines, Invoke, and Debug.LogException.
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        static partial void ResetServices();

        // Forgets every object (without callbacks), scene, coroutine and invoke; time and frames back to 0.
        public static void Reset()
        {
            Scheduler.Clear();
            scenes.Clear();
            LoadedScene = null;
            FrameTime = DefaultFrameTime;
            QuitRequested = false;
            Log.Clear();
            Exceptions.Clear();
            ResetServices();
        }

        // One frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, Destroy.
        public static void Step()
        {
            Scheduler.Frame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Scheduler.Frame();
            }
        }

        // Steps as many frames as it takes for s seconds of game time to pass.
        public static void StepSeconds(float s)
        {
            Step((int)Math.Ceiling(s / FrameTime - 1e-4));
        }

        // Steps until Application.Quit or maxFrames; returns the frames run.
        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (frames < maxFrames && !QuitRequested)
            {
                Scheduler.Frame();
                frames++;
            }
            return frames;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Destroys the old scene's objects, then runs the scene's builder; Awake and OnEnable follow the build.
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Scheduler.Error("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadedScene = name;
            Scheduler.LoadScene(build);
        }

        // An object outside the scene, as a prefab asset: not found by Find, gets no messages; Instantiate makes a live copy.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }
    }
}
