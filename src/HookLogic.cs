/*
 * Installs a Windows mouse hook on the game's own thread two seconds after the component starts,
 * and passes every hooked mouse event on to the next hook. InitHook stores the returned handle in
 * the static hHook, which the static callback MouseHookProc needs for CallNextHookEx. Until
 * InitHook runs, hHook stays 0.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class HookLogic : MonoBehaviour {

    public delegate int  HookProc(int nCode,IntPtr wParam ,IntPtr IParam );
    public struct PointXY
    {
        public int x;
        public int y;
    }
    
    /// <summary>
    /// Field order matters: PtrToStructure fills this struct from the native memory in declaration
    /// order, using the default sequential layout.
    /// </summary>
    public struct MouseHookStruct
    {
        public PointXY pt;
        public IntPtr hwnd;
        public Int32 wHitTestCode;
        public IntPtr dwExtraInfo;
    }
    public struct KeyBoardHookStruct
    {
        public Int32 vkCode;
        public Int32 scanCode;
        public Int32 flags;
        public Int32 time;
        public Int32 dwExtraInfo;
    }
    private const int WH_MOUSE = 7;
    /// <summary>
    /// Holding the delegate in a field keeps it referenced while native code may still call it.
    /// </summary>
    private HookProc mouseHookInstance;
    private int threadID;

    [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

    [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool UnHookWindowsHookEx(int idHook);

    [DllImport("user32.dll", EntryPoint = "CallNextHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

    static int hHook = 0;
	// Use this for initialization
    
	void Start () {

        // Invoke finds the method by its name, so this string must match InitHook exactly.
        Invoke("InitHook", 2.0f); 
	}
  
    /// <summary>
    /// Passing IntPtr.Zero with the current thread id limits the hook to this thread.
    /// </summary>
    void InitHook()
    {
        
        //获取线程ID  用于安装钩子  
        threadID = AppDomain.GetCurrentThreadId();        
        //安装钩子  
        hHook = SetWindowsHookEx(WH_MOUSE, mouseHookInstance = MouseHookProc, IntPtr.Zero, threadID);       
    }

    /// <summary>
    /// Windows calls this for each mouse message on the hooked thread, with the data pointed to by
    /// IParam.
    /// </summary>
    public static int MouseHookProc(int nCode, IntPtr wParam, IntPtr IParam)
    {
        MouseHookStruct MyMouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(IParam, typeof(MouseHookStruct));
        // The return value always comes from the next hook in the chain, so the event reaches the
        // game unchanged.
        return CallNextHookEx(hHook, nCode, wParam, IParam);
    }

   
}
