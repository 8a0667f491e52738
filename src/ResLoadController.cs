/*
 * Loads the game's packaged assets from the data folder at startup. It hands the created scene
 * objects to sibling components and keeps the loaded textures, sounds, effects and props in static
 * dictionaries that other code looks up by name or id. Awake reads every recognised ".db" package
 * into memory and starts one coroutine per package. The type 0 package relies on the
 * MaJhongControllers and GameLogic references that Start caches, so Start must have run before
 * that bundle finishes building. A settings file of "key=value" pairs separated by '/' is created
 * with defaults if absent, and userConfig mirrors it. UpdateSet rewrites the whole file on every
 * change, and static helpers pick hand props and voice clips out of the filled dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Xml;

public class ResLoadController : MonoBehaviour {

    public Material alphaMat;
    public Material shadowMat;
    public Material xiaMat;

    string xmlPath = "/CardType.xml";
    /// <summary>
    /// Root of the UI instantiated from the type 1 package; the same instance is handed to three
    /// sibling components.
    /// </summary>
    GameObject ui;
    GameObject fourLight;
    /// <summary>
    /// Settings read from the ucfg file, keyed by the text before '=' with the text after it kept
    /// as a string. Being static, it is shared by every instance and outlives this component.
    /// </summary>
    public static Hashtable userConfig = new Hashtable();
    GameObject flyPoint;

    /// <summary>
    /// Filled by the type 9 package with ring GameObjects and "WS_"/"ZJ_" Material copies, which is
    /// why the value type is Object.
    /// </summary>
    public static Dictionary<string, Object> propsKV = new Dictionary<string, Object>();
    /// <summary>
    /// Effect instances from the type 8 package, keyed by effect id rather than by name.
    /// </summary>
    public static Dictionary<GameLogic.EU_EFFECT_ID, GameObject> fxsKV = new Dictionary<GameLogic.EU_EFFECT_ID, GameObject>();
    /// <summary>
    /// These tables are keyed by trimmed asset or file name and filled with Add in the package
    /// loaders, so a name that is already present throws there. Start, LoadCardTexture and
    /// LoadCardSound check ContainsKey first and log instead.
    /// </summary>
    public static Dictionary<string, Texture2D> cardsKV = new Dictionary<string, Texture2D>();
    public static Dictionary<string, Texture2D> desksKV = new Dictionary<string, Texture2D>();
    public static Dictionary<string, AudioClip> womanKV = new Dictionary<string, AudioClip>();
    public static Dictionary<string, AudioClip> manKV = new Dictionary<string, AudioClip>();
    public static Dictionary<string, AudioClip> gameAudiosKV = new Dictionary<string, AudioClip>();

    public static Dictionary<int, int> KVFan = new Dictionary<int, int>();
    public static Dictionary<int, int> KVBei = new Dictionary<int, int>();

    /// <summary>
    /// Folder the packages are listed from; it is built in Awake before LoadGameAssets needs it.
    /// </summary>
    string dataPath;

    string tempPath;

    /// <summary>
    /// Full path of the settings file; Awake sets it before CheckSetFile, which reads and writes
    /// it.
    /// </summary>
    string ucfg;

    /// <summary>
    /// Assigned in Awake, so GetInstance returns null until this component has woken.
    /// </summary>
    public static ResLoadController _instance;

    /// <summary>
    /// Ensures the type 9 branch calls ClientInitKX at most once per controller.
    /// </summary>
    bool isInitKX = false;

    public static ResLoadController GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // dataPath must be set before LoadGameAssets lists it. ucfg is only needed from
        // CheckSetFile on, so assigning it after the loaders start does no harm.
        dataPath = (Application.dataPath + "/dorvinixData/").Trim();
        LoadGameAssets();
        _instance = this.gameObject.GetComponent<ResLoadController>();
        ucfg = Application.dataPath + "/ucg.ast";
        CheckSetFile();
        // This setting is application-wide, not limited to this scene.
        Application.targetFrameRate = 35;
    }

	// Use this for initialization
	void Start () {
        // Adds the textures under Resources/PosBtn to cardsKV by trimmed name. A name that is
        // already present is logged as a warning and the first texture is kept.
        Object[] objs = Resources.LoadAll("PosBtn", typeof(Texture2D));
        foreach (Object o in objs)
        {
            Texture2D tr = o as Texture2D;
            
            if (cardsKV.ContainsKey(tr.name.Trim()))
            {
                
                Debug.LogWarning("RepartTexture:" + tr.name);
            }
            else { 
                cardsKV.Add(tr.name.Trim(),tr);
            }
        }
        // The type 0 branch of LoadPrefabBundleByBytes uses these cached references, so it must
        // not resume before Start has run.
        majonCtr = this.gameObject.GetComponent<MaJhongControllers>();
        gameLogic = this.gameObject.GetComponent<GameLogic>();
     }
    private void CheckSetFile()
    {
        // On first run this writes the defaults and then falls through to the read below, so both
        // cases fill userConfig the same way.
        if (!File.Exists(ucfg))
        {
            WriteData("deskUI=9/cardUI=6/music=0.4/volice=0.8/effect=0.8");
        }
        if (File.Exists(ucfg))
        {
            // With the defaults, splitting on '/' gives "deskUI=9", "cardUI=6", "music=0.4",
            // "volice=0.8" and "effect=0.8", and "music=0.4" becomes key "music" with value "0.4".
            // Segments of three characters or fewer are skipped, such as the empty one after the
            // trailing '/' that UpdateSet writes.
            string data = this.ReadData();
            string[] ds = data.Split('/');
            foreach (string s in ds)
            {
                if (s.Trim().Length > 3)
                {
                    // Hashtable.Add throws on a key already present, so the file must name each
                    // key once. A segment without '=' leaves s2 with one element, and then s2[1]
                    // throws.
                    string[] s2 = s.Split('=');
                    userConfig.Add(s2[0], s2[1]);
                }
            }
        }
    }
	
    public void UpdateSet(string k,string v)
    {
        // The indexer adds or replaces, unlike Add in CheckSetFile, so new keys can be introduced
        // here.
        userConfig[k] = v;
        // Rebuilds the whole file, for example "music=0.5/deskUI=9/.../" with a trailing '/'.
        // Hashtable order is unspecified, and the reader does not depend on it.
        string data = string.Empty;
        foreach (DictionaryEntry de in userConfig)
        {
            data += de.Key.ToString()+"=";
            data += de.Value.ToString().Trim()+"/";
        }
        WriteData(data);
    }

    //写数据
    private void WriteData(string str)
    {
        // FileMode.Create truncates an existing file, so the string replaces the old settings
        // entirely. BinaryWriter.Write(byte[]) writes the Encoding.Default bytes raw, with no
        // length prefix.
        byte[] bytes = System.Text.Encoding.Default.GetBytes(str);
        FileStream fs = new FileStream(ucfg, FileMode.Create, FileAccess.Write);
        BinaryWriter bw = new BinaryWriter(fs, System.Text.Encoding.Default);
        bw.Write(bytes);
        bw.Close();
        fs.Close();
    }

    //读取数据
    private string ReadData()
    {
        // Takes the file's bytes raw and decodes them with Encoding.Default, the same encoding
        // WriteData used. The reader's UTF8 setting only affects character reads, which are not
        // used here.
        Stream fs = new FileStream(ucfg, FileMode.Open);
        BinaryReader br = new BinaryReader(fs, System.Text.Encoding.UTF8);
        byte[] bytes = br.ReadBytes((int)fs.Length);
        string data = System.Text.Encoding.Default.GetString(bytes);
        br.Close();
        fs.Close();
        return data;
    }

    /// <summary>
    /// Builds a key from the type, sex and selectID; for example, PutType 1, sex 2, selectID 3
    /// gives "Ring_2_3", with the bytes printed as decimal numbers. Rings come back as a fresh
    /// instance of the stored GameObject. WS_ and ZJ_ return the stored Material itself, shared
    /// with every other caller. An unknown type or key yields null.
    /// </summary>
    public static Object GetHandProps(byte PutType,byte selectID,byte sex) {
        string prefabKey = null;
        if (PutType == 1)
        {
            prefabKey = ("Ring_" + sex + "_" + selectID).Trim();
            if (prefabKey!=null&&propsKV.ContainsKey(prefabKey))  
            {
                return Instantiate(propsKV[prefabKey]) as GameObject;
            }
        }
        else if (PutType == 2)
        {
            // The type 9 loader stores WS_ keys for sex 1 and 2 with ids 0 and 1.
            prefabKey = ("WS_" + sex + "_" + selectID).Trim();
            if (prefabKey != null && propsKV.ContainsKey(prefabKey))
            {
                return propsKV[prefabKey] as Material;
            }
        }
        else if (PutType == 3)
        {
            // The type 9 loader stores ZJ_ keys only for sex 2 with ids 0 to 3, so other
            // combinations return null.
            prefabKey = ("ZJ_" + sex + "_" + selectID).Trim();
            if (prefabKey != null && propsKV.ContainsKey(prefabKey))
            {
                return propsKV[prefabKey] as Material;
            }
        }
        else if (PutType == 4)
        {
            prefabKey = ("Wan" + selectID).Trim();
        }
        return null;
    }

    //读取牌MP3
    public static AudioClip GetCardAudioClip(byte cardID, bool isMan, byte maskKey)
    {
        // Returns null unless both voice sets hold the same number of clips. "1_1" is looked up
        // outside the try, so it must be present in womanKV whenever the counts match. That clip
        // is returned if no branch below replaces it or if a lookup inside the try fails.
        if (womanKV.Count == manKV.Count)
        {
            AudioClip ac = womanKV["1_1"];
            try
            {
                // Range with int bounds excludes the maximum, so rnd is 1 or 2. For cardID 17 the
                // key is "17_1" or "17_2", and a missing "_2" variant falls back to "_1".
                int rnd = UnityEngine.Random.Range(1, 3);
                string key = cardID + "_" + rnd;
                if (cardID > 0 && isMan && maskKey == 0)
                {
                    if (manKV.ContainsKey(key))
                    {
                        ac = manKV[key];
                    }
                    else
                    {
                        key = cardID + "_1";
                        // If "_1" is missing as well, the indexer throws and the catch keeps the
                        // "1_1" default.
                        ac = manKV[key];
                    }
                }
                else if (cardID > 0 && !isMan && maskKey == 0)
                {
                    if (womanKV.ContainsKey(key))
                    {
                        ac = womanKV[key];
                    }
                    else
                    {
                        key = cardID + "_1";
                        ac = womanKV[key];
                    }
                }
                else if (maskKey != 0)
                {
                    // Any non-zero maskKey lands here, so action sounds win over the card sound. A
                    // value not listed keeps the card key built above and looks that up in the
                    // chosen set. cardID 0 with maskKey 0 matches no branch and returns the
                    // default.
                    switch (maskKey)
                    {
                        case (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_PENG:
                            key = "peng1";
                            break;
                        case (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_GANG:
                            key = "gang";
                            break;
                        case (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_CHI_HU:
                            key = "hu";
                            break;
                        case (byte)CMD_SPARROW.EU_WIK_TYPE.wIK_ZI_MO:
                            key = "ziMo";
                            break;
                    }
                    ac = isMan ? manKV[key] : womanKV[key];
                }
            }
            catch (System.Exception e)
            {
                // Missing keys end up here; the clip chosen so far is still returned.
                Debug.LogError(e);
            }
            return ac;
        }
        return null;
    }

    #region XML

    private void GetCardType()
    {
        xmlPath = (Application.dataPath + "/Resources" + xmlPath);
        if (File.Exists(xmlPath))
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xmlPath);
            XmlNode xNode = xmlDocument.SelectSingleNode("Root");

            if (xNode.Name == "Root")
            {
                //读取子节点
                XmlNodeList nodelist = xNode.SelectNodes("CardType");
                for (int i = 0; i < nodelist.Count; i++)
                {
                    int id = int.Parse(nodelist[i].Attributes[0].Value);
                    int fan = int.Parse(nodelist[i].Attributes[1].Value);
                    int bei = int.Parse(nodelist[i].Attributes[2].Value);
                    KVFan.Add(id, fan);
                    KVBei.Add(id, bei);

                }
                Debug.LogError("Init Xml Size:" + KVFan.Count+"/"+KVBei.Count);
            }
        }
    }
    #endregion

    private MaJhongControllers majonCtr;

    private GameLogic gameLogic;

    /// <summary>
    /// Loads each ".db" file in the CL folder as its own asset bundle through WWW, waiting for each
    /// in turn. It stores the texture named after the file stem in cardsKV and logs and skips any
    /// other file. When all are done it starts LoadCardSound, so the two run one after the other.
    /// </summary>
    public IEnumerator LoadCardTexture()
    {
        string[] files = Directory.GetFiles(Application.dataPath + "/dorvinixData/CL/");
        foreach (string file in files)
        {
            // For ".../CL/abc.db", endname is "db" and filename is "abc.db", and the asset then
            // loaded is "abc".
            string endname = file.Substring(file.LastIndexOf(".") + 1);
            string filename = file.Substring(file.LastIndexOf("/") + 1);
            if (endname.Equals("db"))
            {
                WWW w = new WWW("file://" + Application.dataPath + "/dorvinixData/CL/" + filename);

                yield return w;
                if (w.isDone && w.assetBundle.mainAsset != null)
                {
                    filename = filename.Replace(".db", string.Empty);
                    Texture2D tr = w.assetBundle.Load(filename.Trim(), typeof(Texture)) as Texture2D;
                    if (!cardsKV.ContainsKey(filename.Trim()))
                    {
                        cardsKV.Add((tr.name.Trim()), tr);
                    }
                    else
                    {
                        Debug.LogError("Repart Texture:" + tr.name);
                    }
                    // Unload(false) frees the bundle but keeps the loaded texture alive, so the
                    // cardsKV entry stays usable.
                    w.assetBundle.Unload(false);
                }
            }
            else
            {
                Debug.LogError("data file error:" + file);
            }
        }
        System.GC.Collect();
        StartCoroutine(LoadCardSound());
    }

    /// <summary>
    /// Two passes with the same steps: SNDW files go to womanKV and SNDM files go to manKV, each
    /// keyed by the file name without ".db". Those keys must match what GetCardAudioClip builds,
    /// such as "17_1" or "gang". Both sets need to end at the same size, because that method
    /// returns null when the counts differ.
    /// </summary>
    public IEnumerator LoadCardSound()
    {
        string[] files = Directory.GetFiles(Application.dataPath + "/dorvinixData/SNDW/");
        foreach (string file in files)
        {
            string endname = file.Substring(file.LastIndexOf(".") + 1);
            string filename = file.Substring(file.LastIndexOf("/") + 1);
            if (endname.Equals("db"))
            {
                WWW w = new WWW("file://" + Application.dataPath + "/dorvinixData/SNDW/" + filename);
                yield return w;
                if (w.isDone && w.assetBundle.mainAsset != null)
                {
                    filename = filename.Replace(".db", string.Empty);
                    AudioClip au = w.assetBundle.Load(filename.Trim(), typeof(AudioClip)) as AudioClip;
                    if (!womanKV.ContainsKey(filename.Trim()))
                    {
                        womanKV.Add(filename, au);
                    }
                    else
                    {
                        Debug.LogError("Repart Women Sound:" + au.name);
                    }
                    w.assetBundle.Unload(false);
                }
            }
            else
            {
                Debug.LogError("data file error:" + file);
            }
        }

        string[] filesman = Directory.GetFiles(Application.dataPath + "/dorvinixData/SNDM/");
        foreach (string file in filesman )
        {
            string endname = file.Substring(file.LastIndexOf(".") + 1);
            string filename = file.Substring(file.LastIndexOf("/") + 1);
            if (endname.Equals("db"))
            {
                WWW w = new WWW("file://" + Application.dataPath + "/dorvinixData/SNDM/" + filename);
                yield return w;
                if (w.isDone && w.assetBundle.mainAsset != null)
                {
                    filename = filename.Replace(".db", string.Empty);
                    AudioClip au = w.assetBundle.Load(filename.Trim(), typeof(AudioClip)) as AudioClip;
                    if (!manKV.ContainsKey(filename.Trim()))
                    {
                        manKV.Add(filename, au);
                    }
                    else
                    {
                        Debug.LogError("Repart Man Sound:" + au.name);
                    }
                    w.assetBundle.Unload(false);
                }
            }
            else
            {
                Debug.LogError("data file error:" + file);
            }
        }
        System.GC.Collect();
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than asked, so the loop advances the offset by what each
    /// call returned until the buffer sized to the whole file is full.
    /// </summary>
    public byte[] GetFileBytes(string filePath)
    {
        Stream fileStream = File.OpenRead(filePath);
        byte[] fileBytes = new byte[fileStream.Length];
        int lens = 0;
        while (lens < fileBytes.LongLength)
        {
            lens += fileStream.Read(fileBytes, lens, (fileBytes.Length-lens));
        }
        fileStream.Close();
        return fileBytes;
    }

    public void LoadGameAssets()
    {
        // Each recognised package gets its own coroutine, started in the order of the names (as
        // Windows lists them), so Game1UI's refs are set before Game9Props starts the kernel.
        // Unknown ".db" names are ignored.
        string[] files = Directory.GetFiles(dataPath);
        System.Array.Sort(files, System.StringComparer.OrdinalIgnoreCase);
        foreach (string file in files)
        {
            string endname = file.Substring(file.LastIndexOf(".") + 1);
            string filename = file.Substring(file.LastIndexOf("/") + 1);
            if (endname.Equals("db"))
            {
                // Each package is read fully into memory here, synchronously, before its coroutine
                // starts. Types 0, 1, 2, 8 and 9 go to LoadPrefabBundleByBytes, which instantiates
                // named prefabs. Types 3 to 7 go to LoadAllBundleByBytes, which stores every asset
                // as loaded.
                if (filename.Equals("Game0Start.db"))
                {

                    StartCoroutine(LoadPrefabBundleByBytes(GetFileBytes(file), 0, filename));
                }
                else if (filename.Equals("Game1UI.db"))
                {
                    StartCoroutine(LoadPrefabBundleByBytes(GetFileBytes(file), 1, filename));
                }
                else if (filename.Equals("Game2HD.db"))
                {
                    StartCoroutine(LoadPrefabBundleByBytes(GetFileBytes(file), 2, filename));
                }
                else if (filename.Equals("Game3SD.db"))
                {
                    StartCoroutine(LoadAllBundleByBytes(GetFileBytes(file), 3, filename));
                }
                else if (filename.Equals("Game4Card.db"))
                {
                    StartCoroutine(LoadAllBundleByBytes(GetFileBytes(file), 4, filename));
                }
                else if (filename.Equals("Game5Paper.db"))
                {
                    StartCoroutine(LoadAllBundleByBytes(GetFileBytes(file), 5, filename));
                }
                else if (filename.Equals("Game6Mans.db"))
                {
                    StartCoroutine(LoadAllBundleByBytes(GetFileBytes(file), 6, filename));
                }
                else if (filename.Equals("Game7WMans.db"))
                {
                    StartCoroutine(LoadAllBundleByBytes(GetFileBytes(file), 7, filename));
                }
                else if (filename.Equals("Game8FX.db"))
                {
                    StartCoroutine(LoadPrefabBundleByBytes(GetFileBytes(file), 8, filename));
                }
                else if (filename.Equals("Game9Props.db"))
                {
                    StartCoroutine(LoadPrefabBundleByBytes(GetFileBytes(file), 9, filename));
                }
            }
        }
        System.GC.Collect();
    }

    /// <summary>
    /// Builds an asset bundle from the package bytes asynchronously, waits for it, then handles the
    /// one package type it was given. It instantiates the named prefabs and passes them to sibling
    /// components or stores them in fxsKV and propsKV. Finally it unloads the bundle with false,
    /// which keeps the instances, and releases unused assets.
    /// </summary>
    private IEnumerator LoadPrefabBundleByBytes(byte[] decryptedData, int type, string fileName)
    {
        AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(decryptedData);
        yield return acr;
        if (acr.isDone)
        {
            if (type == 0)
            {
                // Both marker assets must exist before anything is instantiated; the remaining
                // names are then loaded without further checks.
                if (acr.assetBundle.Contains("Four13") && acr.assetBundle.Contains("SeZi"))
                {
                    GameObject four13 = Instantiate(acr.assetBundle.Load("Four13")) as GameObject;
                    four13.name = "Four13Temp";
                    GameObject fourWall = Instantiate(acr.assetBundle.Load("FourWall")) as GameObject;
                    fourWall.name = "FourWallTemp";
                    GameObject fourOut = Instantiate(acr.assetBundle.Load("FourOut")) as GameObject;
                    fourOut.name = "FourOutTemp";
                    GameObject fourPeng = Instantiate(acr.assetBundle.Load("FourPeng")) as GameObject;
                    fourPeng.name = "FourPengTemp";
                    GameObject fourOpenBase = Instantiate(acr.assetBundle.Load("FourOpen")) as GameObject;
                    fourOpenBase.name = "FourOpenTemp";
                    GameObject fourWash = Instantiate(acr.assetBundle.Load("WashCards")) as GameObject;
                    fourWash.name = "FourWashTemp";

                    GameObject lights = Instantiate(acr.assetBundle.Load("Lights")) as GameObject;
                    lights.name = "LightsTemp";
                    GameObject sezi = Instantiate(acr.assetBundle.Load("SeZi")) as GameObject;
                    sezi.name = "SeZiTemp";
                    GameObject cardCount = Instantiate(acr.assetBundle.Load("CardCount")) as GameObject;
                    cardCount.name = "CardCountTemp";
                    GameObject table = Instantiate(acr.assetBundle.Load("Table0430")) as GameObject;
                    table.name = "TableTemp";
                    GameObject flash = Instantiate(acr.assetBundle.Load("FlashMe")) as GameObject;
                    flash.name = "FlashMe";

                    // fourWall and table go to GameLogic and MaJhongControllers as the same
                    // instances, so both components act on shared objects. This step uses the
                    // references Start cached.
                    gameLogic.SetPrefabRef(four13, fourWall, fourOut, fourPeng, table, fourWash);
                    majonCtr.SetPrefabRef(fourWall, fourOpenBase, table,flash);
                    this.gameObject.GetComponent<CardsCounter>().SetCardCountRef(cardCount);
                    this.gameObject.GetComponent<SeZiCtr>().SetSeZiRef(sezi);
                }

            }
            if (type == 1)
            {
                if (acr.assetBundle.Contains("UIRoot"))
                {
                    // MaJhongControllers, GameLogic and OpenInterface all receive this one ui
                    // instance, while flyPoint is only kept in its field.
                    ui = Instantiate(acr.assetBundle.Load("UIRoot", typeof(GameObject))) as GameObject;
                    ui.name = "UIBaseTemp";
                    flyPoint = Instantiate(acr.assetBundle.Load("FlyPoint", typeof(GameObject))) as GameObject;
                    flyPoint.name = "FlyPointTemp";
                    gameObject.GetComponent<MaJhongControllers>().SetUIRef(ui);
                    gameObject.GetComponent<GameLogic>().SetUIRef(ui);
                    gameObject.GetComponent<OpenInterface>().SetUIRootRef(ui);
                }
            }
            else if (type == 2)
            {
                if (acr.assetBundle.Contains("@NvShou0"))
                {
                    GameObject hdNvClone = Instantiate(acr.assetBundle.Load("@NvClone", typeof(GameObject))) as GameObject;
                    hdNvClone.name = "@NvClone";
                    GameObject hdNanClone = Instantiate(acr.assetBundle.Load("@NanClone", typeof(GameObject))) as GameObject;
                    hdNanClone.name = "@NanClone";
                    // One shared pair of clone objects goes with every seat. i runs 0 to 3, naming
                    // the hands "@NvShou0" to "@NvShou3" and "@NanShou0" to "@NanShou3".
                    for (int i = 0; i < 4; i++)
                    {
                        string name = "@NvShou" + i;
                        GameObject hdNV = Instantiate(acr.assetBundle.Load(name.Trim(), typeof(GameObject))) as GameObject;
                        hdNV.name = name;
                        string name1 = "@NanShou" + i;
                        GameObject hdNan = Instantiate(acr.assetBundle.Load(name1.Trim(), typeof(GameObject))) as GameObject;
                        hdNan.name = name1;
                        gameObject.GetComponent<GameLogic>().BindHandsRef(hdNV, hdNan, i, hdNvClone, hdNanClone);
                    }

                }
            }
            else if (type == 8)
            {
                // Each effect is instantiated once and stored under its id. fxsKV.Add throws if
                // the package is handled again while the ids are still present.
                if (acr.assetBundle.Contains("FxHu"))
                {
                    GameObject fxHu = Instantiate(acr.assetBundle.Load("FxHU")) as GameObject;
                    fxHu.name = "FxHU";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_HU_CARD, fxHu);

                    GameObject fxHu1 = Instantiate(acr.assetBundle.Load("FxHu1")) as GameObject;
                    fxHu1.name = "FxHu1";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_HU_DIAN_ID, fxHu1);

                    GameObject fxHu3 = Instantiate(acr.assetBundle.Load("FxHu3")) as GameObject;
                    fxHu3.name = "FxHu3";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_HU_ZIMO_ID, fxHu3);

                    GameObject fxPeng = Instantiate(acr.assetBundle.Load("FxPeng")) as GameObject;
                    fxPeng.name = "FxPeng";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID, fxPeng);

                    GameObject fxGang = Instantiate(acr.assetBundle.Load("FxGang")) as GameObject;
                    fxGang.name = "FxGang";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_GANG_EFCT_ID, fxGang);

                    GameObject fxRain = Instantiate(acr.assetBundle.Load("FxRain")) as GameObject;
                    fxRain.name = "FxRain";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID, fxRain);

                    GameObject fxWind = Instantiate(acr.assetBundle.Load("FxWind")) as GameObject;
                    fxWind.name = "FxWind";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID, fxWind);

                    GameObject fxKuang = Instantiate(acr.assetBundle.Load("FxKuang")) as GameObject;
                    fxKuang.name = "FxKuang";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_KUANG_CARD, fxKuang);

                    // This entry copies the fxKuang instance rather than loading from the bundle,
                    // giving a second independent object under its own id.
                    GameObject kuangTmp = Instantiate(fxKuang) as GameObject;
                    kuangTmp.name = "FxKuangTemp";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_KUNAG_CARDTEMP, kuangTmp);

                    GameObject fxOut = Instantiate(acr.assetBundle.Load("FxOut")) as GameObject;
                    fxOut.name = "FxOut";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_OUT_CARD, fxOut);

                    GameObject actionChi = Instantiate(acr.assetBundle.Load("ActionChi")) as GameObject;
                    actionChi.name = "ActionChi";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.ACTION_CHI, actionChi);

                    GameObject actionGang = Instantiate(acr.assetBundle.Load("ActionGang")) as GameObject;
                    actionGang.name = "ActionGang";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.ACTION_GANG, actionGang);

                    GameObject actionHu = Instantiate(acr.assetBundle.Load("ActionHu")) as GameObject;
                    actionHu.name = "ActionHu";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.ACTION_HU, actionHu);

                    GameObject actionPeng = Instantiate(acr.assetBundle.Load("ActionPeng")) as GameObject;
                    actionPeng.name = "ActionPeng";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.ACTION_PENG, actionPeng);

                    GameObject fxQuan = Instantiate(acr.assetBundle.Load("FxQuan")) as GameObject;
                    fxQuan.name = "FxQuan";
                    fxsKV.Add(GameLogic.EU_EFFECT_ID.FX_QUAN_CARD, fxQuan);

                    // Only the gang, hu and peng action objects go to GameLogic; ActionChi is
                    // reachable only through fxsKV.
                    gameObject.GetComponent<GameLogic>().FxUISetRef(actionGang, actionHu, actionPeng);
                }
            }
            else if (type == 9)
            {
                // Each name is tested with Contains, so missing variants are skipped. Rings cover
                // sex 1 and 2 with ids 1 to 4, ZJ_ covers only sex 2 with ids 0 to 3, and WS_
                // covers both sexes with ids 0 and 1. Materials are instantiated, so propsKV holds
                // copies rather than the bundle's own assets.
                if (acr.assetBundle.Contains("Ring_1_1"))
                {
                    for (int i = 1; i <= 2; i++)
                    {
                        for (int j = 1; j <= 4; j++)
                        {
                            string name = ("Ring_" + i + "_" + j).Trim();
                            if (acr.assetBundle.Contains(name))
                            {
                                GameObject ring = Instantiate(acr.assetBundle.Load(name)) as GameObject;
                                ring.name = name;
                                propsKV.Add(name, ring);
                            }
                        }
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        string zjName = ("ZJ_2_" + i).Trim();
                        if (acr.assetBundle.Contains(zjName))
                        {
                            Material mat = Instantiate(acr.assetBundle.Load(zjName)) as Material;
                            mat.name = zjName;
                            propsKV.Add(zjName, mat);
                        }
                    }
                    for (int i = 0; i < 2; i++)
                    {
                        string name0 = ("WS_2_" + i).Trim();
                        if (acr.assetBundle.Contains(name0))
                        {
                            Material mat = Instantiate(acr.assetBundle.Load(name0)) as Material;
                            mat.name = name0;
                            propsKV.Add(name0, mat);
                        }
                        string name1 = ("WS_1_" + i).Trim();
                        if (acr.assetBundle.Contains(name1))
                        {
                            Material mat = Instantiate(acr.assetBundle.Load(name1)) as Material;
                            mat.name = name1;
                            propsKV.Add(name1, mat);
                        }
                    }
                    if (!isInitKX)
                    {
                        isInitKX = true;
                        this.gameObject.GetComponent<OpenInterface>().ClientInitKX();
                    }

                }
            }
        }
        // This runs for every type after the branch above has taken what it needs. Unload(false)
        // keeps the instantiated objects alive.
        acr.assetBundle.Unload(false);
        acr = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Debug.LogError("LoadFile:" + fileName);
    }

    /// <summary>
    /// Unlike LoadPrefabBundleByBytes, this instantiates nothing: the loaded assets themselves go
    /// into the static dictionaries under their trimmed names. Unload(false) afterwards keeps them
    /// in memory.
    /// </summary>
    private IEnumerator LoadAllBundleByBytes(byte[] decryptedData,int type ,string fileName)
    {
        AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(decryptedData);
        yield return acr;
        if (acr.isDone)
        {
            Object[] objs = acr.assetBundle.LoadAll();
            foreach (Object obj in objs)
            {
                if (type == 3&&obj != null)//audio clip Bg
                {
                    AudioClip au = obj as AudioClip;
                    gameAudiosKV.Add(au.name.Trim(), au);
                    // Storing the clip named "6" immediately starts the waiting background music,
                    // so AudioPlayCtr.instance must exist by then.
                    if(au.name == "6")
                    {
                        AudioPlayCtr.instance.UpdateBgMusic(AudioPlayCtr.EU_GAME_AUDIO.Bgm_GameWait1);
                    }
                }
                else if(type == 4&&obj != null)//cards
                {
                    Texture2D tr = obj as Texture2D;
                    // Clamp stops sampling from wrapping onto a card's opposite edge, trilinear
                    // filtering blends between mip levels, and the anisotropic level keeps cards
                    // sharp when seen at a slant. A name already in cardsKV, for example from
                    // Start, makes Add throw and ends this coroutine.
                    tr.wrapMode = TextureWrapMode.Clamp;
                    tr.filterMode = FilterMode.Trilinear;
                    tr.anisoLevel = 9;
                    cardsKV.Add(tr.name.Trim(), tr);

                }
                else if (type == 5&&obj != null)//table Sprite
                {
                    Texture2D tr = obj as Texture2D;
                    desksKV.Add(tr.name.Trim(), tr);
                }
                else if (type == 6&&obj != null)//Men Voice Audioclip
                {
                    AudioClip manClip = obj as AudioClip;
                    // Keys here are clip names, while LoadCardSound keys the same dictionaries by
                    // file name. GetCardAudioClip expects names like "17_1" or "peng1" from either
                    // source.
                    manKV.Add(manClip.name.Trim(), manClip);
                }
                else if (type == 7&&obj != null)//Women Voice Audioclip
                {
                    AudioClip womanClip = obj as AudioClip;
                    womanKV.Add(womanClip.name.Trim(), womanClip);
                }
                
            }
            acr.assetBundle.Unload(false);
            acr = null;
            Resources.UnloadUnusedAssets();
        }
        System.GC.Collect();
        Debug.LogError("LoadFile:" + fileName);
    }
}
