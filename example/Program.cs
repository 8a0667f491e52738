/*
 * The start: plays Unity's part for the client and no more. It points the engine stand-in at a
 * data folder, runs the loader scene (an object with Load), registers the main scene "Main4" (the
 * InitGameInfo object with the game's components) and steps frames until Application.Quit or the
 * frame limit, then prints the kernel stand-in's log.
 * Usage: Example [dataFolder] [key] [frames]   (the key is argv[2], as the player's command line)
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Program
{
    [DllImport("ClientKernel3D")]
    static extern void KX_SetLogPath(string path);

    public static int Main(string[] args)
    {
        string baseDir = AppContext.BaseDirectory;
        EngineHost.DataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(baseDir, "Data");
        EngineHost.ResourcesPath = Path.Combine(EngineHost.DataPath, "Resources");
        EngineHost.PlayerPrefsPath = Path.Combine(baseDir, "PlayerPrefs.txt");
        int frames = args.Length > 2 ? int.Parse(args[2]) : 300;
        string kernelLog = Path.Combine(baseDir, "kernel.log");
        File.Delete(kernelLog);
        KX_SetLogPath(kernelLog);

        EngineHost.RegisterScene("Main4", BuildMainScene);
        new GameObject("Load").AddComponent<Load>();
        int ran = EngineHost.Run(frames);

        Console.WriteLine("frames: " + ran + ", scene: " + EngineHost.LoadedScene + ", exceptions: " + EngineHost.Exceptions.Count);
        Console.WriteLine("kernel log:");
        if (File.Exists(kernelLog))
        {
            Console.Write(File.ReadAllText(kernelLog));
        }
        return 0;
    }

    // The main scene's root object, as the scene holds it.
    public static void BuildMainScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        new GameObject("HandBase");
        GameObject info = new GameObject("InitGameInfo");
        info.AddComponent<AudioPlayCtr>().mainCamera = camera;
        info.AddComponent<ResLoadController>();
        GameLogic logic = info.AddComponent<GameLogic>();
        logic.HandsNv = new GameObject[4];
        logic.HandsNan = new GameObject[4];
        info.AddComponent<MaJhongControllers>();
        info.AddComponent<OpenInterface>();
        info.AddComponent<SeZiCtr>();
        info.AddComponent<CardsCounter>();
        info.AddComponent<UITweenScore>();
    }
}
