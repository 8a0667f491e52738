// Test fixture (not in the game), the deal's part of the table: what the hand prefabs and the
// InitGameInfo object carry as serialized values for the wall, the deal and the ding que.
using CMD_SPARROW;
using UnityEngine;

public static partial class TableScene
{
    /// <summary>Seated(), the free scene's ready prompt answered after 3 s, plus the wall sizes
    /// (14/13 stacks a side = 108 tiles), the hand materials, the flash's renderer, tile textures
    /// and the fallback and kong voices.</summary>
    public static void DealTable()
    {
        Seated();
        Free(0, 0, 0, 0);
        EngineHost.StepSeconds(3);
        Find(UI, "UIGameReady/readyBtn").SendMessage("OnClick");
        GameLogic lg = GameLogic.instance;
        lg.defaultMat = new Material();
        lg.dinQueMat = new Material { color = new Color(0.5f, 0.5f, 0.5f, 1f) };
        lg.my13CardMat = new Material { color = Color.white };
        Node(GameObject.Find("FlashMe"), ":R");
        foreach (string voice in new[] { "1_1", "gang" })
        {
            ResLoadController.manKV[voice] = ResLoadController.womanKV[voice] = new AudioClip { name = voice };
        }
        foreach (GameObject h in Nan)
        {
            Wall(h.GetComponent<HandController>());
        }
        foreach (GameObject h in Nv)
        {
            Wall(h.GetComponent<HandController>());
        }
        foreach (int id in new[] { 1, 17, 33 })
        {
            for (int v = id; v < id + 9; v++)
            {
                ResLoadController.cardsKV["colar" + v] = new Texture2D(4, 4) { name = "colar" + v };
                ResLoadController.cardsKV["colar" + v + "_NRM"] = new Texture2D(4, 4) { name = "colar" + v + "_NRM" };
            }
        }
    }

    /// <summary>DealTable, SUB_S_GAME_START (dice 3 and 5), the wall down and up (4.5 s), the dice
    /// event of the banker's "@AnNiu" clip (EvtSaiZi), the roll and the deal: the ding que is open.</summary>
    public static void Deal(ushort banker, params byte[] cards)
    {
        DealTable();
        KernelServer.Message(GameCMD.SUB_S_GAME_START, Start(banker, 3, 5, cards));
        EngineHost.StepSeconds(5f);
        GameLogic.mapHandCTR[GameLogic.instance.bossViewID].gameObject.SendMessage("EvtSaiZi");
        EngineHost.StepSeconds(4f);
    }

    /// <summary>Oneself's hand controller (view 2).</summary>
    public static HandController Me
    {
        get { return GameLogic.mapHandCTR[GameLogic.selfViewID]; }
    }

    static void Wall(HandController h)
    {
        h.selfWallTimes = (int)h.roomPos % 2 == 0 ? 14 : 13;
        h.selfWallOffset = new Vector3(0.1f, 0.05f, 0.1f);
        h.isOffsetX = (int)h.roomPos % 2 == 0;
        h.Offset13XZ = 0.1f;
    }

    /// <summary>A SUB_S_GAME_START: banker chair, dice (a, b), own cards (13 or 14).</summary>
    public static CMD_S_GameStart Start(ushort banker, int a, int b, params byte[] cards)
    {
        byte[] c = new byte[14];
        cards.CopyTo(c, 0);
        return new CMD_S_GameStart { wBankerUser = banker, lSiceCount = a << 8 | b, lGameTaxBase = 10, cbCardData = c, SpecialUserArray = new tagSpecialUser[4] };
    }
}
