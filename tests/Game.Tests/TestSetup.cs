// Shared start of every test: a fresh engine, fresh files, a fresh kernel stand-in and the game's
// static state as at program start. Tests share static state, so they run one at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSetup
{
    public static string Dir;
    public static string KernelLog;
    public static string User32Log;

    /// <summary>Resets everything; DataPath, PlayerPrefs and the native logs go to a new folder.</summary>
    public static void Fresh()
    {
        EngineHost.Reset();
        Dir = Path.Combine(Path.GetTempPath(), "mjtest", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        EngineHost.DataPath = Dir;
        EngineHost.ResourcesPath = Path.Combine(Dir, "Resources");
        EngineHost.PlayerPrefsPath = Path.Combine(Dir, "prefs.txt");
        KernelLog = Path.Combine(Dir, "kernel.log");
        User32Log = Path.Combine(Dir, "user32.log");
        KernelServer.KX_Reset();
        KernelServer.KX_SetLogPath(KernelLog);
        KernelServer.U32_Reset();
        KernelServer.U32_SetLogPath(User32Log);
        ResetStatics();
    }

    /// <summary>Lines the kernel stand-in logged (what the client sent).</summary>
    public static string[] KernelLines()
    {
        return File.Exists(KernelLog) ? File.ReadAllLines(KernelLog) : new string[0];
    }

    static List<(FieldInfo field, object value, bool renew)> initial;

    // Every static field of the game's assembly back to its value at start (taken once, before any
    // test runs); a collection that started empty starts empty again as a new instance.
    static void ResetStatics()
    {
        if (initial == null)
        {
            initial = new List<(FieldInfo, object, bool)>();
            foreach (Type t in typeof(GameLogic).Assembly.GetTypes())
            {
                if (t.IsGenericTypeDefinition)
                {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        object v = f.GetValue(null);
                        initial.Add((f, v, v is ICollection c && c.Count == 0));
                    }
                }
            }
        }
        foreach ((FieldInfo f, object v, bool renew) in initial)
        {
            f.SetValue(null, renew ? Activator.CreateInstance(v.GetType()) : v);
        }
    }
}
