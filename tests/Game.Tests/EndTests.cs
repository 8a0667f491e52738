/*
 * Tests the end of a hand and the reconnect scene. Each test resets with TestSetup.Fresh, builds a
 * table through TableScene, and feeds game-end, trustee or scene messages through KernelServer. It
 * then steps EngineHost and checks hands, UI objects and GameLogic statics. Scene's flat arrays
 * are laid out per chair, with 60 discard slots and 4 weave slots each, and 9 marks no chair in
 * the ushort arrays. With the local chair 0, chairs 0-3 sit at views 2, 3, 0 and 1.
 */
using System.Linq;
using CMD_SPARROW;
using TCProtocol;
using UnityEngine;
using Xunit;

// J15 Game end, J16 Reconnect and the rules under them (TableScene.EndTable / DealTable: the table).
public class EndTests
{
    /// <summary>
    /// Six wan, three 17s and 18-22 in tiao, with no tong.
    /// </summary>
    static readonly byte[] Hand = { 1, 2, 3, 4, 5, 6, 17, 17, 17, 18, 19, 20, 21, 22 };

    /// <summary>
    /// Takes a view ID, not a chair.
    /// </summary>
    static HandController Seat(int view)
    {
        return GameLogic.mapHandCTR[view];
    }

    static GameObject UIObj(string path)
    {
        return TableScene.Find(TableScene.UI, path);
    }

    /// <summary>A GS_PLAYING scene: banker chair 1, dice 5/3, chair 0's tiles; no discards, weaves or wins.</summary>
    static CMD_S_StatusPlay Scene(ushort current, ushort outUser, byte[] dq, params byte[] cards)
    {
        // Unused slots of the 14-byte hand stay 0.
        byte[] c = new byte[14];
        cards.CopyTo(c, 0);
        return new CMD_S_StatusPlay
        {
            wBankerUser = 1, wCurrentUser = current, wOutCardUser = outUser, lSiceCount = 0x0503, lGameTaxBase = 10,
            wWinOrder = new ushort[] { 9, 9, 9, 9 }, cbChooseMask = dq, cbCardData = c, cbDiscardCard = new byte[240],
            cbWeaveCount = new byte[4], WeaveItemArray = new CMD_WeaveItem[16], cbChiHuCard = new byte[4],
            cbChiHuProvider = new byte[] { 9, 9, 9, 9 }, SpecialUserArray = new tagSpecialUser[4]
        };
    }

    static void NoErrors()
    {
        Assert.Empty(EngineHost.Exceptions);
        Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void GameEndOpensHandsShowsSettlementSweepsTableAndCleansUp()
    {
        TestSetup.Fresh();
        TableScene.EndTable(0, Hand);
        HandController east = Seat(1);
        GameObject panel = UIObj("JieSuanPanel");
        AudioSource music = AudioPlayCtr.instance.musicAudio;
        // 56 slots of 14 per chair cycle through 1-9. Chair 0 gets 1-9 and then 1-5; chair 3's
        // slots 42-55 hold 7, 8, 9, 1-9, 1, 2.
        byte[] cards = Enumerable.Range(0, 56).Select(i => (byte)(i % 9 + 1)).ToArray();

        Assert.True(KernelServer.Message(GameCMD.SUB_S_GAME_END, new CMD_S_GameEnd { lGameScore = new[] { 10, -5, -5, 0 }, cbCardCount = new byte[] { 14, 13, 13, 13 }, cbCardData = cards }));
        // Chair 2 leaves during the settlement. It is still present 1.4 s later and gone by 3.5 s.
        KernelServer.KX_UserLeave(2);
        Assert.Equal(GameLogic.EU_GAME_STATE.GAME_7OVER, GameLogic._gameState);
        Assert.False(music.isPlaying);
        Assert.Null(OpenInterface.lastOutCard);
        EngineHost.StepSeconds(1.4f);

        // Chair 3 (view 1) shows its 13 tiles of the 14 sent, sorted; the hands lay them open.
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 4, 5, 6, 7, 7, 8, 8, 9 }.Select(v => "colar" + v),
            Enumerable.Range(0, 13).Select(i => east.GetCardInfoByPosID(i).Card.renderer.material.mainTexture.name));
        Assert.True(east.GetComponent<Animation>().isPlaying);
        // Rows Player0-3 follow the chair order of lGameScore.
        Assert.Equal(new[] { "Me", "10", "East", "-5", "North", "-5", "West", "0" },
            Enumerable.Range(0, 4).SelectMany(i => new[] { "Name", "Score" }.Select(l => TableScene.Find(panel, "Player" + i + "/" + l).GetComponent<UILabel>().text)));
        Assert.True(GameLogic.mapHandCTR.ContainsKey(0));   // chair 2 left, but joins/leaves wait
        EngineHost.StepSeconds(2.1f);

        Assert.False(GameLogic.isLock);
        Assert.False(GameLogic.mapHandCTR.ContainsKey(0));
        Assert.True(panel.activeSelf);
        // Chair 0's own 14 tiles, sorted.
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 7, 8, 9 }.Select(v => "colar" + v),
            panel.GetComponentsInChildren<UISprite>().Where(s => s.name == "tempJieSuanCard").Select(s => s.spriteName));
        Assert.Equal("3", music.clip.name);                 // Bgm_GameOver1 after the first hand
        Assert.True(music.isPlaying);
        Assert.True(GameObject.Find("FourWashTemp").transform.localPosition.z < 0f);
        Assert.True(TableScene.Find(GameObject.Find("FourOpenTemp"), "Pos2").transform.eulerAngles.x > 0f);   // walls opening
        GameObject[] tiles = GameObject.FindGameObjectsWithTag("CardWall").Where(g => g.name == "CloneCard").ToArray();
        Assert.Equal(108, tiles.Length);
        Assert.All(tiles, g => Assert.True(g.GetComponent<Rigidbody>().useGravity));
        Assert.All(GameLogic.mapHandCTR.Values, h => Assert.Empty(h.self13CardsKV));
        // Timers are on for the other seats (views 1 and 3) and off for the local view 2. View 0
        // was removed when chair 2 left.
        Assert.Equal(new[] { true, true, false }, new[] { 1, 3, 2 }.Select(v => Seat(v).userTime.activeSelf));
        Assert.Equal(-1, GameLogic.instance.bossViewID);
        // After 5 more seconds every cloned wall tile is gone.
        EngineHost.StepSeconds(5f);

        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("CardWall"), g => g.name == "CloneCard");
        NoErrors();

        // The next free scene prompts again, 15 s from its own start.
        Assert.True(TableScene.Free(0, 0, 0, 0));
        Assert.Equal("time/5", UIObj("UIGameReady/TimeF2").GetComponent<UISprite>().spriteName);
        EngineHost.StepSeconds(14);
        Assert.False(EngineHost.QuitRequested);
        EngineHost.StepSeconds(2);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ReconnectRebuildsWallHandsDiscardsWeavesDingQueBankerAndTurn()
    {
        TestSetup.Fresh();
        TableScene.DealTable();
        CMD_S_StatusPlay scene = Scene(0, 3, new byte[] { 3, 1, 2, 3 }, Hand);
        scene.cbOutCardData = 9;
        // Slots 60 and 61 belong to chair 1 and slot 180 to chair 3. Weave slot 8 is chair 2's
        // first weave.
        scene.cbDiscardCard[60] = 24;
        scene.cbDiscardCard[61] = 25;
        scene.cbDiscardCard[180] = 33;
        scene.cbWeaveCount[2] = 1;
        scene.WeaveItemArray[8] = new CMD_WeaveItem { cbWeaveKind = GameLogic.MaJhongWik.WIK_PENG, cbCenterCard = 7, cbPublicCard = 1, wProvideUser = 3 };

        Assert.True(KernelServer.Scene(EU_GAME_STATUS.GS_PLAYING, scene));
        EngineHost.Step(30);

        Assert.Equal(108, GameLogic.instance.fourWallMJKV.Count);
        // 53 tiles were dealt, and four more are out: two discards by chair 1, plus 33 and the
        // current out card 9 for chair 3. That leaves 51.
        Assert.Equal(108 - 14 - 13 - 13 - 13 - 2 - 2, MaJhongControllers.ResidualCards);
        Assert.Equal(Hand, TableScene.Me.selfList);         // the server's order, not shuffled
        // Views 2, 3, 0, 1 are chairs 0-3. Chair 2 holds 10 tiles after its peng of 7 took three.
        Assert.Equal(new[] { 14, 13, 10, 13 }, new[] { 2, 3, 0, 1 }.Select(v => Seat(v).self13CardsKV.Count));
        Assert.Equal(new byte[] { 24, 25 }, Seat(3).selfOutCardIDsKV.Values);
        // Chair 3's discard slot comes first, then cbOutCardData, because chair 3 is the last
        // discarder.
        Assert.Equal(new byte[] { 33, 9 }, Seat(1).selfOutCardIDsKV.Values);
        Assert.Equal(3, Seat(0).selfCardsIdKV[7]);
        Assert.Equal(new[] { "DingQue3", "DingQue1", "DingQue2", "DingQue3" },
            new[] { 2, 3, 0, 1 }.Select(v => Seat(v).DingQueTip.GetComponent<UISprite>().spriteName));
        Assert.Equal(3, GameLogic.instance.bossViewID);
        Assert.True(Seat(3).playerInfo.IsBoss);
        Assert.Equal("wei1r", Seat(3).selfPointBtn.renderer.material.mainTexture.name);   // chair 1's seat button, as banker
        Assert.Equal(new[] { 5, 3 }, new[] { OpenInterface.SeZi.pmax, OpenInterface.SeZi.pmin });
        // Chair 0 is current, chair 3 discarded last, and every chair has chosen a suit.
        Assert.True(GameLogic.isAllowMe);
        Assert.True(TableScene.Find(TableScene.Desk, "group2/deng2").activeSelf);
        Assert.Equal(GameLogic.EU_GAME_STATE.GAME_6PLAY, GameLogic._gameState);
        Assert.False(OpenInterface.isLockReConn);
        Assert.Equal("1", AudioPlayCtr.instance.musicAudio.clip.name);
        NoErrors();
    }

    // Oneself (chair 0) may discard only on its turn, when not the last discarder, once every chair chose a suit.
    [Theory]
    [InlineData(0, 9, 3, true)]
    [InlineData(1, 9, 3, false)]
    [InlineData(0, 0, 3, false)]
    [InlineData(0, 9, 0, false)]
    public void ReconnectAllowsOwnDiscardOnlyOnOwnTurnAfterDingQue(ushort current, ushort outUser, byte dq, bool allowed)
    {
        TestSetup.Fresh();
        TableScene.DealTable();

        Assert.True(KernelServer.Scene(EU_GAME_STATUS.GS_PLAYING, Scene(current, outUser, new byte[] { 3, 1, 2, dq }, Hand)));

        Assert.Equal(allowed, GameLogic.isAllowMe);
        NoErrors();
    }

    [Fact]
    public void ReconnectedWinnerHasWinningTileLaidOutOfHand()
    {
        TestSetup.Fresh();
        TableScene.DealTable();
        CMD_S_StatusPlay scene = Scene(1, 9, new byte[] { 3, 1, 2, 3 }, Hand);
        // Chair 0 won first with 22, provided by chair 3.
        scene.wWinOrder[0] = 0;
        scene.cbChiHuCard[0] = 22;
        scene.cbChiHuProvider[0] = 3;

        Assert.True(KernelServer.Scene(EU_GAME_STATUS.GS_PLAYING, scene));
        EngineHost.Step(30);

        // The winning tile leaves the 14-tile hand (13 remain) and lies under FourOutTemp/Point2.
        Assert.True(TableScene.Me.isHu);
        Assert.Equal(13, TableScene.Me.self13CardsKV.Count);
        Assert.DoesNotContain(TableScene.Me.self13CardInfoKV.Values, c => c.CardID == 22);
        MouseListener huTile = TableScene.Find(GameObject.Find("FourOutTemp"), "Point2").GetComponentInChildren<MouseListener>();
        Assert.Equal(22, huTile.CardID);
        Assert.False(GameLogic.isAllowMe);
        NoErrors();
    }

    [Fact]
    public void MessagesQueuedDuringReconnectReplayOneAFrameInArrivalOrder()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        GameObject exitTuoGuan = TableScene.Get<SetPanelCtr>().exitTuoGuan;
        bool[] sent = { true, false, false, true };
        // While the reconnect lock is on, all four trustee messages queue in Open.cmds and none is
        // applied.
        OpenInterface.isLockReConn = true;
        foreach (bool on in sent)
        {
            Assert.True(KernelServer.Message(GameCMD.SUB_S_TRUSTEE, new CMD_S_Trustee { bTrustee = on, wChairID = 0 }));
        }
        EngineHost.Step();
        Assert.Equal(4, TableScene.Open.cmds.Count);
        Assert.False(exitTuoGuan.activeSelf);

        OpenInterface.isLockReConn = false;
        bool[] seen = new bool[4];
        // Each frame after release applies one message, so the queue shrinks 3, 2, 1, 0. The
        // trustee state after each frame matches that message's flag.
        for (int i = 0; i < 4; i++)
        {
            EngineHost.Step();
            Assert.Equal(3 - i, TableScene.Open.cmds.Count);
            seen[i] = GameLogic.isTuoGuan && exitTuoGuan.activeSelf;
        }
        Assert.Equal(sent, seen);
        NoErrors();
    }

    [Fact]
    public void UnknownSceneStatusIsNotHandled()
    {
        TestSetup.Fresh();
        TableScene.Seated();

        // Status 50 is not handled: Scene returns false, the state stays GAME_1WAIT, nothing is
        // dealt and the ready button stays hidden.
        Assert.False(KernelServer.Scene((EU_GAME_STATUS)50, Scene(0, 9, new byte[] { 3, 1, 2, 3 }, Hand)));
        EngineHost.Step();

        Assert.False(OpenInterface.isLockReConn);
        Assert.Equal(GameLogic.EU_GAME_STATE.GAME_1WAIT, GameLogic._gameState);
        Assert.Empty(TableScene.Me.self13CardsKV);
        Assert.False(TableScene.Get<UIGameReady>().readyBtn.activeSelf);
        NoErrors();
    }
}
