// J10 discard, J11 claims, J12 others' claims and tips, J13 hu and kong scores, and the rules under
// them. Tiles: wan 1-9, tiao 17-25, tong 33-41; ding que 1 wan, 2 tiao, 3 tong. Oneself is chair 0
// (view 2); chair 1 sits at view 3, chair 3 at view 1.
using System.Collections.Generic;
using System.Linq;
using CMD_SPARROW;
using UnityEngine;
using Xunit;

public class PlayTests
{
    // 14 tiles on one's own turn: discarding the tong 33 leaves a ready hand.
    static readonly byte[] Ready = { 1, 2, 3, 4, 5, 6, 17, 17, 17, 18, 19, 20, 21, 33 };

    /// <summary>What the client sent under sub (SUB_C_...), read back as T.</summary>
    static List<T> Sent<T>(MDM_GF_GAME sub)
    {
        string head = "SendData " + (int)sub + " ";
        return TestSetup.KernelLines().Where(l => l.StartsWith(head)).Select(l => KernelServer.FromHex<T>(l.Substring(head.Length))).ToList();
    }

    static void Msg(ushort sub, object msg)
    {
        Assert.True(KernelServer.Message(sub, msg));
    }

    /// <summary>The pointer rests on the tile for 0.2 s (raised after 0.1 s).</summary>
    static void Hover(GameObject tile)
    {
        tile.SendMessage("OnMouseEnter");
        tile.SendMessage("OnMouseOver");
        EngineHost.StepSeconds(0.2f);
    }

    /// <summary>Chair's discard confirmed by the server, laid down by the hand's animation event.</summary>
    static GameObject OutCard(ushort chair, byte card)
    {
        Msg(GameCMD.SUB_S_OUT_CARD, new CMD_S_OutCard { wOutCardUser = chair, cbOutCardData = card });
        HandController h = GameLogic.mapHandCTR[OpenInterface.SwitchViewChairID(chair)];
        h.gameObject.SendMessage("EvtInitOutMJ");
        return h.GetCurentOutCard();
    }

    static GameObject Fx(GameLogic.EU_EFFECT_ID id)
    {
        return ResLoadController.fxsKV[id];
    }

    static GameObject Btn(string field)
    {
        return TableScene.Find(TableScene.UI, "UIGangPengHu/" + field);
    }

    // ---------------------------------------------------------------- J10 discard

    [Fact]
    public void HoverRaisesWithTipsAndClickDiscardsOnceThenLaidDown()
    {
        TestSetup.Fresh();
        TableScene.Playing(0, 3, Ready);
        GameObject tile = TableScene.Tile(33);
        MouseListener ml = tile.GetComponent<MouseListener>();

        Hover(tile);
        Assert.Equal(ml.oldMJPos + new Vector3(0f, 0.05f, 0f), tile.transform.position);
        GameObject panel = TableScene.Find(TableScene.UI, "UITing/tingPanel");
        Assert.True(panel.activeSelf);
        Assert.Contains(panel.transform.Cast<Transform>(), t => t.name == "tempTingItem" && t.gameObject.activeSelf);

        tile.SendMessage("OnMouseDown");
        tile.SendMessage("OnMouseDown");
        Assert.Equal(new byte[] { 33 }, Sent<CMD_C_OutCard>(MDM_GF_GAME.SUB_C_OUT_CARD).Select(o => o.cbCardData));
        Assert.False(tile.activeSelf);
        Assert.False(panel.activeSelf);

        Assert.Same(tile, OutCard(0, 33));
        Assert.True(tile.activeSelf);
        Assert.Equal("Point2", tile.transform.parent.name);
        Assert.Equal("FourOutTemp", tile.transform.parent.parent.name);
        Assert.Equal(13, TableScene.Me.self13CardsKV.Count);
        Assert.Equal((byte)33, TableScene.Me.selfOutCardIDsKV[tile]);

        GameObject other = OutCard(1, 5);
        Assert.Equal("Point3", other.transform.parent.name);
        Assert.Equal((byte)5, GameLogic.mapHandCTR[3].selfOutCardIDsKV[other]);
        Assert.Equal(12, GameLogic.mapHandCTR[3].self13CardsKV.Count);
        Assert.Empty(EngineHost.Exceptions);
    }
}
