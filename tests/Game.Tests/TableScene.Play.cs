// Test fixture (not in the game), the play's part of the table: a hand in play as the kernel's
// playing scene rebuilds it, the highlight materials, the claim voices and the kong menu's card.
using System.Reflection;
using CMD_SPARROW;
using TCProtocol;
using UnityEngine;

public static partial class TableScene
{
    /// <summary>DealTable, then a GS_PLAYING scene: banker chair 0, chair `current` to play, every
    /// chair's ding que dq, own tiles; 1.5 s for the rebuild's follow-up (flashes, hu tips).</summary>
    public static void Playing(ushort current, byte dq, params byte[] cards)
    {
        DealTable();
        GameLogic lg = GameLogic.instance;
        lg.blueMat = new Material { color = new Color(0f, 0f, 1f, 1f) };
        lg.yellowMat = new Material { color = Color.yellow };
        lg.redMat = new Material { color = Color.red };
        lg.tipsShowTime = 2f;
        foreach (string k in new[] { "1_1", "peng1", "gang", "hu", "ziMo" })
        {
            ResLoadController.manKV[k] = new AudioClip { name = "man " + k };
            ResLoadController.womanKV[k] = new AudioClip { name = "woman " + k };
        }
        Node(Get<UIGangPengHu>().GangMenu, "CardSpr:S");
        // The hand models' left-hand copies (made from @NvClone/@NanClone) play clips too.
        FieldInfo left = typeof(HandController).GetField("LeftHand", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (HandController h in GameLogic.mapHandCTR.Values)
        {
            ((GameObject)left.GetValue(h)).AddComponent<Animation>();
        }
        byte[] c = new byte[14];
        cards.CopyTo(c, 0);
        byte[] none = { 9, 9, 9, 9 };
        KernelServer.Scene(EU_GAME_STATUS.GS_PLAYING, new CMD_S_StatusPlay
        {
            wCurrentUser = current, wOutCardUser = 9, cbLeftCardCount = 55, lSiceCount = 0x0305, wWinOrder = new ushort[] { 9, 9, 9, 9 },
            cbChooseMask = new[] { dq, dq, dq, dq }, cbCardData = c, cbDiscardCard = new byte[240], cbWeaveCount = new byte[4],
            WeaveItemArray = new CMD_WeaveItem[16], cbChiHuCard = new byte[4], cbChiHuProvider = none, SpecialUserArray = new tagSpecialUser[4]
        });
        EngineHost.StepSeconds(1.5f);
    }

    /// <summary>Oneself's hand tile with this value.</summary>
    public static GameObject Tile(byte id)
    {
        foreach (CardInfo ci in Me.self13CardInfoKV.Values)
        {
            if (ci.CardID == id)
            {
                return ci.Card;
            }
        }
        return null;
    }
}
