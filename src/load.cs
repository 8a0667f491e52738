/*
 * Prepares the client before the main scene. Load's Awake raises background loading priority, caps
 * the frame rate, optionally sizes the window, copies missing runtime files into the Plugins
 * folder and saves the third command-line argument under "KeyValue" in PlayerPrefs; its Start then
 * deletes three old subfolders of dorvinixData. LoadFast does only the key step and starts loading
 * "Main3" at once. Test is an on-screen panel whose text fields are parsed as floats to move and
 * size a camera and to set a light's intensity.
 */
using UnityEngine;

using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class Load : MonoBehaviour
{
    AsyncOperation asy;
    public GameObject loadSlider;
    UISlider load;
    public bool isAutoSet;


    void Awake()
    {

        // High priority lets async loads take more time per frame, and the frame rate is also held
        // at 10 while this loader runs.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        Application.targetFrameRate = 10;
        

        if (isAutoSet)
        {
            AutoResolution();
        }
        CheckMFCDll();

        string[] args = System.Environment.GetCommandLineArgs();
        // args[0] is the executable path, so index 2 is the second user argument; with fewer
        // arguments any key stored earlier stays unchanged.
        if (args.Length > 2)
            PlayerPrefs.SetString("KeyValue", args[2].Trim());
    }


    void Start()
    {
        Debug.LogError(1);
      
        Debug.LogError(0);

        Debug.LogError(2);
        CheckOldFload();
        StartCoroutine(waitLoadScene());
    }

    void CheckOldFload()
    {
        DirectoryInfo oldDic = new DirectoryInfo(Application.dataPath + "/dorvinixData");
        if (oldDic.Exists)
        {
            DirectoryInfo[] dics = oldDic.GetDirectories();
            foreach (DirectoryInfo dic in dics)
            {
                // Only these three names are removed, each recursively with all its contents;
                // other folders under dorvinixData are left alone.
                if (dic.Name == "CL" || dic.Name == "SNDM" || dic.Name == "SNDW")
                {
                    dic.Delete(true);
                    Debug.LogError("delete fload name:" + dic.Name);
                }

            }
        }
    }

    void CheckMFCDll()
    {
        List<string> dllString = new List<string>()
        {
            "msvcp90.dll",
            "msvcr90.dll",
            "mfc90.dll",
            "Microsoft.VC90.CRT.manifest",
            "Microsoft.VC90.MFC.manifest"
        };
        // With an empty base, Path.Combine returns just the file name, so each source file is
        // looked up relative to the process working directory.
        string filePath = string.Empty;

        foreach (string dllStr in dllString)
        {
            // A file already present in Plugins is never copied over, so existing runtime files
            // are kept as they are.
            if (!File.Exists(Application.dataPath + "/Plugins/" + dllStr))
            {
                if (File.Exists(Path.Combine(filePath, dllStr)))
                {
                    File.Copy(Path.Combine(filePath, dllStr), Path.Combine(Application.dataPath + "/Plugins/", dllStr), true);

                    Debug.LogError("Scene1 File Copy :" + dllStr);
                }
            }
        }
    }
    IEnumerator waitLoadScene()
    {
        asy = Application.LoadLevelAsync("Main4");
        yield return asy;
        // Unused assets are freed only after the scene has fully loaded; then this loader object
        // is destroyed and a garbage collection is forced.
        if (asy.isDone)
        {
            Resources.UnloadUnusedAssets();

            DestroyImmediate(gameObject);
            System.GC.Collect();
        }
    }

 


    private void AutoResolution()
    {
        // Leaves 40 pixels of desktop height spare and caps the result at 1000. For example, 1080
        // gives 1040, capped to 1000, so the width is (int)(1000*1.333)=1333; 900 gives 860 and a
        // width of 1146.
        int height = Screen.currentResolution.height - 40;
        height = height > 1000 ? 1000 : height;

        // Any height of 728 or below, such as a 768 screen giving 728, falls back to a fixed
        // 1024x728 window, since the last argument of SetResolution is false.
        if (height > 728 && height <= 1000)
        {
            int width = (int)(height * 1.333f);
            Screen.SetResolution(width, height, false);
             Debug.LogError("wid:"+width+"/hei:"+height);
        }
        else
        {
            Screen.SetResolution(1024, 728, false);
        }
    }
}

public class LoadFast : MonoBehaviour
{
    bool isInit;
    void Awake()
    {
        string[] args = System.Environment.GetCommandLineArgs();
        if (args.Length > 2)
            PlayerPrefs.SetString("KeyValue", args[2].Trim());


        Application.LoadLevelAsync("Main3");
    }
    /// <summary>
    /// Loads an asset bundle from bytes and instantiates its main asset; isInit makes only the
    /// first call start loading Main3.
    /// </summary>
    IEnumerator loadPrefab(byte[] datas)
    {

        AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(datas);
        yield return acr;
        Instantiate(acr.assetBundle.mainAsset);
        if (!isInit)
        {
            isInit = true;
            Application.LoadLevelAsync("Main3");
        }

    }
}
public class Test : MonoBehaviour
{
    public Camera camera;
    public Light Light13;

    public string camera13Size = "1.27";

    public string cameraX = "0.12";
    public string cameraY = "2.65";
    public string cameraZ = "-6.28";
    public string cameraRx = "7";
    public string lightrx = "22";
    public string lightide = "0.28";

    void Start()
    {

    }
    void Update()
    {

    }
    void OnGUI()
    {
        GUILayout.Label("CameraMainSize:");
        camera13Size = GUILayout.TextField(camera13Size);
        GUILayout.Label("CameraX:");
        cameraX = GUILayout.TextField(cameraX);
        GUILayout.Label("CameraY:");
        cameraY = GUILayout.TextField(cameraY);
        GUILayout.Label("CameraZ:");
        cameraZ = GUILayout.TextField(cameraZ, 25);
        GUILayout.Label("CameraRX:");
        cameraRx = GUILayout.TextField(cameraRx);
        GUILayout.Label("LightRX:");
        lightrx = GUILayout.TextField(lightrx);
        GUILayout.Label("LightIden:");
        lightide = GUILayout.TextField(lightide);


        if (GUILayout.Button("SetCamera"))
        {
            Vector3 angles = camera.transform.localEulerAngles;
            // float.Parse throws on empty or malformed text, so one bad field aborts the rest of
            // this button's handler. The fields use "." whatever the system's culture.
            camera.transform.localPosition = new Vector3(float.Parse(cameraX, CultureInfo.InvariantCulture), float.Parse(cameraY, CultureInfo.InvariantCulture), float.Parse(cameraZ, CultureInfo.InvariantCulture));
            angles.x = float.Parse(cameraRx, CultureInfo.InvariantCulture);
            camera.transform.localEulerAngles = angles;

            camera.orthographicSize = float.Parse(camera13Size, CultureInfo.InvariantCulture);
        }

        if (GUILayout.Button("DefaultCamera"))
        {
            // Only the position is reset; rotation and orthographic size keep whatever SetCamera
            // last applied.
            camera.transform.localPosition = new Vector3(0, 2.65f, -6.28f);
        }

        if (GUILayout.Button("SetLight"))
        {
            Light13.intensity = float.Parse(lightide, CultureInfo.InvariantCulture);
        }
    }

}
