// The tests' side of the native stand-ins (stubs/native): the server's part of ClientKernel3D
// (KX_*), which calls the callbacks ClientInitKX registered, and user32's extras (U32_*), with
// message buffers built from the CMD_SPARROW structs.
using System;
using System.Runtime.InteropServices;
using CMD_SPARROW;
using TCProtocol;

public static class KernelServer
{
    const string K = "ClientKernel3D";
    const string U = "user32";
    public const ushort MainCmd = 100;

    [DllImport(K)] public static extern void KX_SetLogPath(string path);
    [DllImport(K)] public static extern void KX_Reset();
    [DllImport(K)] static extern IntPtr KX_GetKey();
    [DllImport(K)] public static extern void KX_SetMeChair(ushort chair);
    [DllImport(K)] public static extern void KX_SetHideUserInfo(bool hide);
    [DllImport(K)] public static extern void KX_UserEnter(ushort chair, byte[] user, int size);
    [DllImport(K)] public static extern void KX_UserLeave(ushort chair);
    [DllImport(K)] public static extern void KX_UserStatus(ushort chair, byte status);
    [DllImport(K)] public static extern void KX_UserScore(ushort chair, long score, long gold);
    [DllImport(K)] public static extern bool KX_GameScene(byte status, byte[] data, ushort size);
    [DllImport(K)] public static extern bool KX_GameMessage(ushort mainCmd, ushort subCmd, byte[] data, ushort size);
    [DllImport(K)] public static extern void KX_Close();

    [DllImport(U)] public static extern void U32_SetLogPath(string path);
    [DllImport(U)] public static extern void U32_Reset();
    [DllImport(U)] public static extern void U32_SetWindow(string title, bool active);
    [DllImport(U)] public static extern int U32_SendMouseEvent(int nCode, IntPtr wParam, IntPtr lParam);

    /// <summary>The key InitClientKernel was given (null before).</summary>
    public static string Key
    {
        get { return Marshal.PtrToStringAnsi(KX_GetKey()); }
    }

    /// <summary>The struct's bytes in its marshalled layout (null arrays are zeros).</summary>
    public static byte[] Bytes(object s)
    {
        int size = Marshal.SizeOf(s);
        IntPtr p = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(s, p, false);
            byte[] bytes = new byte[size];
            Marshal.Copy(p, bytes, 0, size);
            return bytes;
        }
        finally
        {
            Marshal.FreeHGlobal(p);
        }
    }

    /// <summary>Reads a struct back from the hex of a "SendData sub hex" log line.</summary>
    public static T FromHex<T>(string hex)
    {
        byte[] bytes = Convert.FromHexString(hex);
        GCHandle h = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            return Marshal.PtrToStructure<T>(h.AddrOfPinnedObject());
        }
        finally
        {
            h.Free();
        }
    }

    public static void Enter(ushort chair, TagUserData user)
    {
        byte[] b = Bytes(user);
        KX_UserEnter(chair, b, b.Length);
    }

    public static bool Scene(EU_GAME_STATUS status, object scene)
    {
        byte[] b = Bytes(scene);
        return KX_GameScene((byte)status, b, (ushort)b.Length);
    }

    /// <summary>A game message (GameCMD.SUB_S_...) with the struct as payload, or none.</summary>
    public static bool Message(ushort subCmd, object msg)
    {
        byte[] b = msg == null ? new byte[0] : Bytes(msg);
        return KX_GameMessage(MainCmd, subCmd, b, (ushort)b.Length);
    }
}
