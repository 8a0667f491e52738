// J7 game start and deal, J8 ding que, J9 draw, and the rules they rest on: the kong tail draw,
// GetLessCardType's choice and the ding-que timeout.
using System.Linq;
using CMD_SPARROW;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test resets through TestSetup.Fresh, drives the game with KernelServer messages and
/// EngineHost time steps, then checks scene objects and GameLogic statics. Most tests end with
/// Clean, so exceptions that the engine swallowed or the game only logged still fail them.
/// </summary>
public class DealTests
{
    /// <summary>
    /// The suit is the high nibble (id &gt;&gt; 4). That gives nine wan tiles (1-9), two tiao (17,
    /// 18) and three tong (33-35), so tiao is the fewest suit. The timeout test expects mask 2 for
    /// that reason.
    /// </summary>
    static readonly byte[] Hand14 = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 17, 18, 33, 34, 35 };
    /// <summary>
    /// Thirteen tiles, all in suit 0.
    /// </summary>
    static readonly byte[] NineGates = { 1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 9, 9 };

    /// <summary>
    /// Finds every SendData line for SUB_C_DINGQUE in the kernel log and decodes its hex payload,
    /// in send order. Assert.Single on the result therefore checks that exactly one choice went
    /// out.
    /// </summary>
    static CMD_C_ChooseMask[] SentDingQue()
    {
        // The trailing space keeps the match from hitting another sub-command number that starts
        // with the same digits. It also leaves Substring(head.Length) pointing at the hex alone.
        string head = "SendData " + (int)EU_USER_SUB.SUB_C_DINGQUE + " ";
        return TestSetup.KernelLines().Where(l => l.StartsWith(head)).Select(l => KernelServer.FromHex<CMD_C_ChooseMask>(l.Substring(head.Length))).ToArray();
    }

    /// <summary>
    /// The IDs are sorted, so the comparison ignores which slot each tile sits in.
    /// </summary>
    static byte[] HandIDs(HandController h)
    {
        return h.self13CardsKV.Values.Select(c => c.GetComponent<MouseListener>().CardID).OrderBy(b => b).ToArray();
    }

    // No exception caught by the engine, and none the game's own catch blocks logged.
    static void Clean()
    {
        Assert.Empty(EngineHost.Exceptions);
        Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
    }

    /// <summary>
    /// A tail of true marks a draw from the wall's far end. The 1.5 s step lets the draw finish
    /// before the caller asserts.
    /// </summary>
    static void SendCard(ushort chair, byte card, bool tail = false)
    {
        KernelServer.Message(GameCMD.SUB_S_SEND_CARD, new CMD_S_SendCard { wCurrentUser = chair, cbCardData = card, bTail = tail });
        EngineHost.StepSeconds(1.5f);
    }

    [Fact]
    public void J7_GameStartDropsRebuildsRaisesWallRollsDiceAndDeals53()
    {
        TestSetup.Fresh();
        TableScene.DealTable();
        ResLoadController.propsKV["Ring_2_1"] = new GameObject("Ring_2_1");
        CMD_S_GameStart start = TableScene.Start(0, 3, 5, Hand14);
        start.SpecialUserArray[1] = new tagSpecialUser { dwGameID = 7, cbRingStyle = 1 };
        KernelServer.Message(GameCMD.SUB_S_GAME_START, start);

        HandController me = TableScene.Me;
        // Only the last three tiles (33, 34, 35) must keep the server's order; the sorted check
        // lets the first eleven arrive in any order.
        Assert.Equal(Hand14.Skip(11), me.selfList.Skip(11));
        Assert.Equal(Hand14, me.selfList.OrderBy(b => b));
        Assert.True(me.playerInfo.IsBoss);
        // The local seat is view 2, so the banker view being 2 agrees with IsBoss above.
        Assert.Equal(2, GameLogic.instance.bossViewID);
        Assert.Equal("990", TableScene.Find(TableScene.UI, "AnchorBorder2/Bar/GoldScore").GetComponent<UILabel>().text);
        Assert.Equal((5, 3), (OpenInterface.SeZi.pmax, OpenInterface.SeZi.pmin));
        Assert.Equal(1, TableScene.Find(TableScene.Nv[3], "BoneR_2_jie").transform.GetChildCount());

        // At 3.6 s the desk's collider is a trigger while all 108 tiles sit in the hands' walls.
        // By 5 s it is solid again.
        EngineHost.StepSeconds(3.6f);
        Assert.True(TableScene.Find(TableScene.Desk, "mian").GetComponent<MeshCollider>().isTrigger);
        Assert.Equal(108, GameLogic.mapHandCTR.Values.Sum(h => h.selfMJKV.Count));
        EngineHost.StepSeconds(1.4f);
        Assert.False(TableScene.Find(TableScene.Desk, "mian").GetComponent<MeshCollider>().isTrigger);
        Assert.Equal("group4", me.selfWallParent.transform.parent.name);
        Assert.True(me.animation.isPlaying);

        // Raises the dice event directly on the hand, in place of its animation.
        me.gameObject.SendMessage("EvtSaiZi");
        Assert.Equal("wei0r", me.selfPointBtn.renderer.material.mainTexture.name);
        EngineHost.StepSeconds(4f);
        Assert.Equal(GameLogic.EU_GAME_STATE.GAME_4POINT_OK, GameLogic._gameState);
        Assert.Equal(OpenInterface.SeZi.RotateSeZi(5), TableScene.Find(OpenInterface.SeZi.SZBase, "SeZi1").transform.localEulerAngles);
        // Views 0-3 hold 13, 13, 14 and 13 tiles, with the 14 going to the banker at view 2. That
        // is 53 tiles dealt, so the next wall index is 53 and 108 - 53 = 55 tiles remain.
        Assert.Equal(new[] { 13, 13, 14, 13 }, Enumerable.Range(0, 4).Select(v => GameLogic.mapHandCTR[v].self13CardsKV.Count));
        Assert.Equal((53, 55), (MaJhongControllers.NextDestoryCardID, MaJhongControllers.ResidualCards));
        Assert.Equal(Hand14, HandIDs(me));
        Assert.True(TableScene.Find(TableScene.UI, "DinQuePane").activeSelf);
        Clean();
    }

    [Fact]
    public void J8_DingQuePickSendsSuitFadesRegroupsThenServerChoicesStartPlay()
    {
        TestSetup.Fresh();
        TableScene.Deal(0, Hand14);
        UIDinQueTime dq = TableScene.Get<UIDinQueTime>();
        // Picking tong sends mask 3 for chair 0. The other suit buttons hide, and the panel is
        // gone 0.6 s later.
        dq.tong.SendMessage("OnClick");

        CMD_C_ChooseMask sent = Assert.Single(SentDingQue());
        Assert.Equal((0, 3), (sent.wChooseUser, sent.cbChooseMask));
        Assert.False(dq.wan.activeSelf);
        EngineHost.StepSeconds(0.6f);
        Assert.False(dq.DingQuePanel.activeSelf);
        foreach (MouseListener card in TableScene.Me.self13CardsKV.Values.Select(c => c.GetComponent<MouseListener>()))
        {
            // Tong IDs start at 33. Hand14's three tong tiles must be the faded ones and sit in
            // slots 11-13 of 0-13.
            bool tong = card.CardID >= 33;
            Assert.Equal(tong, card.renderer.material.color.Equals(GameLogic.instance.dinQueMat.color));
            Assert.Equal(tong, card.GetUsePosID() >= 11);
        }

        // The mask array is indexed by chair. After cbUserAction 16 the gang button shows and the
        // turn timer starts.
        KernelServer.Message(GameCMD.SUB_S_CHOOSEMASK, new CMD_S_ChooseMask { cbChooseMask = new byte[] { 3, 1, 2, 3 }, cbUserAction = 16 });
        Assert.Equal("DingQue3", TableScene.Me.DingQue.GetComponent<UISprite>().spriteName);
        // Only chair 1 has mask 1, so this shows that chair 1 sits at view 3 when the local chair
        // is 0.
        Assert.Equal("DingQue1", GameLogic.mapHandCTR[3].DingQueTip.GetComponent<UISprite>().spriteName);
        Assert.Equal(GameLogic.EU_GAME_STATE.GAME_6PLAY, GameLogic._gameState);
        Assert.True(GameLogic.isAllowMe && GameLogic.isWaitPengGang);
        Assert.True(TableScene.Get<UIGangPengHu>().gangBtn.activeSelf);
        Assert.True(TableScene.Get<UITimeSize>().TimeF2.activeSelf);
        Assert.True(OpenInterface._instance.DingQueTips.activeSelf);
        EngineHost.StepSeconds(1.2f);
        Assert.False(TableScene.Me.DingQue.activeSelf);
        Clean();
    }

    [Fact]
    public void J9_OwnDrawTakesNextWallTileIntoHandWithHuTips()
    {
        TestSetup.Fresh();
        TableScene.Deal(1, NineGates);
        TableScene.Get<UIDinQueTime>().tong.SendMessage("OnClick");
        KernelServer.Message(GameCMD.SUB_S_CHOOSEMASK, new CMD_S_ChooseMask { cbChooseMask = new byte[] { 3, 1, 2, 3 } });
        GameObject next = GameLogic.instance.fourWallMJKV[53];
        // Without cbUserAction the local seat may not act until its draw arrives.
        Assert.False(GameLogic.isAllowMe);

        // Chair 0 is the local seat here, because the tile lands in TableScene.Me.
        SendCard(0, 33);
        HandController me = TableScene.Me;
        // The wall object taken at index 53 becomes hand slot 13, the 14th tile. The wall counters
        // move from 53/55 to 54/54.
        Assert.Same(next, me.self13CardsKV[13]);
        Assert.Equal(33, next.GetComponent<MouseListener>().CardID);
        Assert.Equal((54, 54), (MaJhongControllers.NextDestoryCardID, MaJhongControllers.ResidualCards));
        Assert.True(TableScene.Find(next, "FlashMe(Clone)").activeSelf);
        Assert.True(GameLogic.isAllowMe && TableScene.Get<UITimeSize>().TimeF2.activeSelf);
        Clean();
    }

    [Fact]
    public void KongMakesNextDrawComeFromWallTailTopTileFirstThenHeadAgain()
    {
        TestSetup.Fresh();
        TableScene.Deal(1, NineGates);
        var wall = GameLogic.instance.fourWallMJKV;
        // Index 106 is the tail-end tile taken after a kong, and 53 is the next head tile.
        GameObject top = wall[106], head = wall[53];
        // Operate code 16, with chair 1 both acting and providing, sets isDestoryEnd, so the next
        // draw comes from the tail.
        KernelServer.Message(GameCMD.SUB_S_OPERATE_RESULT, new CMD_S_OperateResult { wOperateUser = 1, wProvideUser = 1, cbOperateCode = 16, cbOperateCard = 5 });
        Assert.True(GameLogic.isDestoryEnd);

        SendCard(1, 7, true);
        HandController east = GameLogic.mapHandCTR[3];
        east.gameObject.SendMessage("PlayChaPaiAnimation");     // east has discarded nothing yet
        Assert.Contains(top, east.self13CardsKV.Values);
        // Another seat's tile carries ID 0, so only object identity ties it to wall slot 106.
        Assert.Equal(0, top.GetComponent<MouseListener>().CardID);
        Assert.Equal(106, MaJhongControllers._instance.NextDestoryEndCardID);
        // The flag clears after one tail draw. Chair 2's draw then takes head tile 53, and two
        // draws bring the remaining count from 55 to 53.
        Assert.False(GameLogic.isDestoryEnd);
        SendCard(2, 7);
        Assert.Contains(head, GameLogic.mapHandCTR[0].self13CardsKV.Values);
        Assert.Equal(53, MaJhongControllers.ResidualCards);
        Clean();
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 3)]   // tong, the third suit
    public void ServerDingQueUnlikeOwnPickIsAdoptedFadedAndGroupedLast(bool pickWan, byte server)
    {
        TestSetup.Fresh();
        TableScene.Deal(0, Hand14);
        UIDinQueTime dq = TableScene.Get<UIDinQueTime>();
        (pickWan ? dq.wan : dq.tiao).SendMessage("OnClick");
        KernelServer.Message(GameCMD.SUB_S_CHOOSEMASK, new CMD_S_ChooseMask { cbChooseMask = new byte[] { server, 1, 2, 3 } });
        EngineHost.StepSeconds(0.5f);

        Assert.Equal(server, GameLogic.instance.selectMode);
        // Counts tiles outside the server's suit. With server 1 (suit 0) that is 14 - 9 = 5, and
        // with server 3 (suit 2) it is 14 - 3 = 11. The lacking tiles must then occupy slots kept
        // and above.
        int kept = Hand14.Count(id => id >> 4 != server - 1);
        foreach (MouseListener card in TableScene.Me.self13CardsKV.Values.Select(c => c.GetComponent<MouseListener>()))
        {
            // (tiles of the suit picked first stay faded: CheckCardToAlpha only ever fades)
            bool lacking = card.CardID >> 4 == server - 1;
            Assert.True(!lacking || card.renderer.material.color.Equals(GameLogic.instance.dinQueMat.color));
            Assert.Equal(lacking, card.GetUsePosID() >= kept);
        }
        Clean();
    }

    [Theory]
    [InlineData(1, new byte[] { 1, 17, 33, 34 })]       // wan ties tiao: wan
    [InlineData(2, new byte[] { 1, 2, 17, 33 })]        // tiao ties tong: tiao
    [InlineData(3, new byte[] { 1, 2, 17, 18, 33 })]   // tong fewest
    public void GetLessCardTypePicksFewestSuitWanBeforeTiaoBeforeTong(byte expected, byte[] cards)
    {
        TestSetup.Fresh();
        TableScene.Seated();
        TableScene.Me.selfList.AddRange(cards);
        // Counts per suit: {1,17,33,34} gives wan 1, tiao 1, tong 2, so wan wins the tie.
        // {1,2,17,33} gives 2, 1, 1, so tiao beats tong. The choice is also stored in selectMode.
        Assert.Equal(expected, GameLogic.instance.GetLessCardType());
        Assert.Equal(expected, GameLogic.instance.selectMode);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DingQueTimeoutSendsFewestSuitOnlyWithAFullHand(bool dealt)
    {
        TestSetup.Fresh();
        if (dealt)
        {
            TableScene.Deal(0, Hand14);
        }
        else
        {
            TableScene.DealTable();
            TableScene.Get<UIDinQueTime>().StartDinQue();
        }
        UIDinQueTime dq = TableScene.Get<UIDinQueTime>();
        // One frame starts the countdown, which shows "p1".
        EngineHost.Step();
        Assert.Equal("p1", dq.time1.spriteName);
        // Nothing is sent by 12 s. By 16 s the timeout has fired: with Hand14 it sends tiao (2)
        // and moves to GAME_5DINQUE_OK, and with no hand it only logs CardDQError!.
        EngineHost.StepSeconds(12f);
        Assert.Empty(SentDingQue());

        EngineHost.StepSeconds(4f);
        if (dealt)
        {
            CMD_C_ChooseMask sent = Assert.Single(SentDingQue());
            Assert.Equal(2, sent.cbChooseMask);
            Assert.Equal(GameLogic.EU_GAME_STATE.GAME_5DINQUE_OK, GameLogic._gameState);
        }
        else
        {
            Assert.Empty(SentDingQue());
            Assert.Contains("CardDQError!", EngineHost.Log);
        }
    }
}
