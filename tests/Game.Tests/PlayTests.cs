// J10 discard, J11 claims, J12 others' claims and tips, J13 hu and kong scores, and the rules under
// them. Tiles: wan 1-9, tiao 17-25, tong 33-41; ding que 1 wan, 2 tiao, 3 tong. Oneself is chair 0
// (view 2); chair 1 sits at view 3, chair 3 at view 1.
using System.Collections.Generic;
using System.Linq;
using CMD_SPARROW;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game client with server messages and simulated mouse events, then checks the scene,
/// the static GameLogic flags and what the client sent back through the kernel log. Each test
/// starts with TestSetup.Fresh, and TableScene.Playing sets the chair on turn, the ding que suit
/// and the hand.
/// </summary>
public class PlayTests
{
    // 14 tiles on one's own turn: discarding the tong 33 leaves a ready hand.
    static readonly byte[] Ready = { 1, 2, 3, 4, 5, 6, 17, 17, 17, 18, 19, 20, 21, 33 };
    // The 13 tiles held while another plays.
    static readonly byte[] Waiting = Ready.Take(13).ToArray();

    /// <summary>What the client sent under sub (SUB_C_...), read back as T.</summary>
    static List<T> Sent<T>(MDM_GF_GAME sub)
    {
        // The trailing space keeps sub 1 from also matching lines of sub 10 or 100, since
        // "SendData 1 " is not a prefix of "SendData 10 ".
        string head = "SendData " + (int)sub + " ";
        // Every matching log line is decoded in log order from the text after the prefix, so
        // callers can count sends as well as read them. An empty list means nothing went out under
        // that sub.
        return TestSetup.KernelLines().Where(l => l.StartsWith(head)).Select(l => KernelServer.FromHex<T>(l.Substring(head.Length))).ToList();
    }

    static void Msg(ushort sub, object msg)
    {
        // A server message that KernelServer.Message does not accept fails the test here, before
        // any later assertion runs.
        Assert.True(KernelServer.Message(sub, msg));
    }

    /// <summary>The pointer rests on the tile for 0.2 s (raised after 0.1 s).</summary>
    static void Hover(GameObject tile)
    {
        tile.SendMessage("OnMouseEnter");
        tile.SendMessage("OnMouseOver");
        // Stepping past the raise delay makes the next OnMouseDown count as a click on a raised
        // tile.
        EngineHost.StepSeconds(0.2f);
    }

    /// <summary>Chair's discard confirmed by the server, laid down by the hand's animation event.</summary>
    static GameObject OutCard(ushort chair, byte card)
    {
        Msg(GameCMD.SUB_S_OUT_CARD, new CMD_S_OutCard { wOutCardUser = chair, cbOutCardData = card });
        HandController h = GameLogic.mapHandCTR[OpenInterface.SwitchViewChairID(chair)];
        // The event is sent directly rather than waiting for the hand animation to fire it, so the
        // discard is laid down at once and GetCurentOutCard can return that tile.
        h.gameObject.SendMessage("EvtInitOutMJ");
        return h.GetCurentOutCard();
    }

    static GameObject Fx(GameLogic.EU_EFFECT_ID id)
    {
        // Returns the effect object stored under id, and tests read its activeSelf and parent to
        // see whether and where it plays.
        return ResLoadController.fxsKV[id];
    }

    static GameObject Btn(string field)
    {
        // Claim buttons and their countdown (TimeF2) are children of UIGangPengHu in the UI root,
        // looked up by child name.
        return TableScene.Find(TableScene.UI, "UIGangPengHu/" + field);
    }

    // ---------------------------------------------------------------- J10 discard

    [Fact]
    public void HoverRaisesWithTipsAndClickDiscardsOnceThenLaidDown()
    {
        TestSetup.Fresh();
        // Chair 0 is on turn with ding que 3 (tong) and the 14-tile Ready hand, so tong 33 is the
        // only missing-suit tile held.
        TableScene.Playing(0, 3, Ready);
        GameObject tile = TableScene.Tile(33);
        MouseListener ml = tile.GetComponent<MouseListener>();

        Hover(tile);
        // oldMJPos is the rest position saved before the raise, and the raise is 0.05 on y.
        Assert.Equal(ml.oldMJPos + new Vector3(0f, 0.05f, 0f), tile.transform.position);
        GameObject panel = TableScene.Find(TableScene.UI, "UITing/tingPanel");
        Assert.True(panel.activeSelf);
        // At least one active tempTingItem must be in the panel, listing what the hand would wait
        // on after giving up 33.
        Assert.Contains(panel.transform.Cast<Transform>(), t => t.name == "tempTingItem" && t.gameObject.activeSelf);

        tile.SendMessage("OnMouseDown");
        // A second tile raised and clicked after the first discard must not be sent, because one
        // discard per turn is allowed.
        GameObject next = TableScene.Tile(1);
        Hover(next);
        next.SendMessage("OnMouseDown");
        Assert.True(next.activeSelf);
        // Exactly one CMD_C_OutCard, carrying 33, shows that the click on tile 1 was ignored.
        Assert.Equal(new byte[] { 33 }, Sent<CMD_C_OutCard>(MDM_GF_GAME.SUB_C_OUT_CARD).Select(o => o.cbCardData));
        // The clicked tile is hidden as soon as it is sent, before the server confirms it, and the
        // tips panel closes with it.
        Assert.False(tile.activeSelf);
        Assert.False(panel.activeSelf);

        // The confirmation reuses the same GameObject that was hidden, and shows it again in the
        // discard row.
        Assert.Same(tile, OutCard(0, 33));
        Assert.True(tile.activeSelf);
        Assert.Equal("Point2", tile.transform.parent.name);
        Assert.Equal("FourOutTemp", tile.transform.parent.parent.name);
        // After the discard, 13 of the 14 tiles remain in hand, and the laid tile is keyed to its
        // card value in selfOutCardIDsKV.
        Assert.Equal(13, TableScene.Me.self13CardsKV.Count);
        Assert.Equal((byte)33, TableScene.Me.selfOutCardIDsKV[tile]);

        // Chair 1's discard goes to view 3's controller and row Point3, and 12 concealed tiles
        // remain there.
        GameObject other = OutCard(1, 5);
        Assert.Equal("Point3", other.transform.parent.name);
        Assert.Equal((byte)5, GameLogic.mapHandCTR[3].selfOutCardIDsKV[other]);
        Assert.Equal(12, GameLogic.mapHandCTR[3].self13CardsKV.Count);
        // Any exception EngineHost recorded during these steps fails the test here.
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// current is the chair on turn, leaveEarly sends OnMouseExit before the raise delay, and
    /// claimPending gives oneself a kong offer (mask 16) on one's own turn before the click.
    /// </summary>
    [Theory]
    [InlineData(1, false, false, 0)]    // another's turn
    [InlineData(0, true, false, 0)]     // the pointer left before the tile rose
    [InlineData(0, false, true, 1)]     // a pending claim is passed first, then the tile goes
    public void ClickDiscardsOnlyARaisedTileOnOwnTurn(ushort current, bool leaveEarly, bool claimPending, int sent)
    {
        TestSetup.Fresh();
        // On another's turn the 13-tile Waiting hand is dealt.
        TableScene.Playing(current, 3, current == 0 ? Ready : Waiting);
        if (claimPending)
        {
            // wResumeUser 0 addresses oneself, and mask 16 is the bit that shows gangBtn (see
            // NotifyShowsPassAndOneButtonPerMaskBit).
            Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = 16, cbActionCard = 17 });
        }
        GameObject tile = TableScene.Tile(1);
        Vector3 rest = tile.transform.position;
        tile.SendMessage("OnMouseEnter");
        tile.SendMessage("OnMouseOver");
        if (leaveEarly)
        {
            tile.SendMessage("OnMouseExit");
        }
        EngineHost.StepSeconds(0.2f);
        tile.SendMessage("OnMouseDown");

        // Worked cases: current 1 sends nothing, and the tile still rises and stays shown.
        // leaveEarly sends nothing and leaves the tile at rest. claimPending sends a pass (code 0)
        // and then one discard, and the tile is hidden.
        Assert.Equal(sent, Sent<CMD_C_OutCard>(MDM_GF_GAME.SUB_C_OUT_CARD).Count);
        Assert.Equal(claimPending ? new byte[] { 0 } : new byte[0], Sent<CMD_C_OperateCard>(MDM_GF_GAME.SUB_C_OPERATE_CARD).Select(o => o.cbOperateCode));
        // The position equals rest only when the pointer left early. On another's turn the tile
        // still rises, and only the click is refused.
        Assert.Equal(leaveEarly, tile.transform.position == rest);
        Assert.Equal(sent == 0, tile.activeSelf);
    }

    // PutOutCardCheck: tiles of the missing suit go first; another tile while one is held gives the
    // "OffSetTip" tip (GameLogic.isTips, shown by the next Update for tipsShowTime).
    [Theory]
    [InlineData(3, 33, true, true)]     // a missing-suit tile
    [InlineData(3, 1, true, false)]     // another tile while a missing-suit tile is held
    [InlineData(3, 1, false, true)]     // no missing-suit tile left
    [InlineData(0, 1, true, false)]     // no ding que chosen
    public void MissingSuitTilesMustGoFirst(byte dq, byte card, bool holdsTong, bool allowed)
    {
        TestSetup.Fresh();
        byte[] hand = (byte[])Ready.Clone();
        // Slot 13 holds Ready's tong 33. Replacing it with tiao 22 leaves no tong in hand, which
        // is the holdsTong false case.
        hand[13] = holdsTong ? (byte)33 : (byte)22;
        TableScene.Playing(0, dq, hand);
        GameObject tip = TableScene.Find(TableScene.UI, "OffSetTip");

        // Worked cases: dq 3 with card 33 is allowed. dq 3 with card 1 while 33 is held is
        // refused. dq 3 with 22 in place of 33 is allowed. dq 0 refuses even card 1.
        Assert.Equal(allowed, GameLogic.instance.PutOutCardCheck(TableScene.Tile(card).GetComponent<MouseListener>().cardInfo, true));
        // The tip is shown by the next Update, not by the check itself, so one frame must pass
        // before reading it.
        EngineHost.Step();
        // A refusal with no ding que chosen (dq 0) raises no tip, even though allowed is false.
        bool tipShown = dq > 0 && !allowed;
        Assert.Equal(tipShown, tip.activeSelf);
        // The test expects 2.1 s to outlast tipsShowTime, so the tip is hidden in every case.
        EngineHost.StepSeconds(2.1f);
        Assert.False(tip.activeSelf);
    }

    // ---------------------------------------------------------------- J11 claims

    [Fact]
    public void ClaimButtonsCountDownAndPengIsSent()
    {
        TestSetup.Fresh();
        TableScene.Playing(1, 3, Waiting);
        // Chair 1 discards tiao 17, and Waiting holds three 17s, which is why peng (8) and kong
        // (16) are both offered.
        OutCard(1, 17);
        Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = 8 | 16, cbActionCard = 17 });
        // One frame lets Update show the buttons and start the countdown.
        EngineHost.Step();

        Assert.True(Btn("exitBtn").activeSelf && Btn("pengBtn").activeSelf && Btn("gangBtn").activeSelf);
        Assert.False(Btn("huBtn").activeSelf || Btn("ziMoBtn").activeSelf);
        // Right after the notify, the countdown sprite reads 8 or 9.
        Assert.Matches("time/[89]", Btn("TimeF2").GetComponent<UISprite>().spriteName);
        Btn("pengBtn").SendMessage("OnClick");

        // A peng click sends a single operate packet with code 8 and the claimed tile 17, then
        // hides the buttons and the timer.
        CMD_C_OperateCard op = Assert.Single(Sent<CMD_C_OperateCard>(MDM_GF_GAME.SUB_C_OPERATE_CARD));
        Assert.Equal((8, 17), (op.cbOperateCode, op.cbOperateCard));
        Assert.False(Btn("pengBtn").activeSelf || Btn("exitBtn").activeSelf || Btn("TimeF2").activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The pass button first, then one per mask bit, right to left 110 apart; a hu offer survives
    // HideAllBtn (a discard's) until chosen or timed out.
    [Theory]
    [InlineData(8, "pengBtn")]
    [InlineData(16, "gangBtn")]
    [InlineData(64, "huBtn")]
    [InlineData(128, "ziMoBtn")]
    [InlineData(0, null)]
    public void NotifyShowsPassAndOneButtonPerMaskBit(byte mask, string button)
    {
        TestSetup.Fresh();
        TableScene.Playing(1, 3, Waiting);
        Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = mask, cbActionCard = 17 });
        EngineHost.Step();

        string[] all = { "exitBtn", "pengBtn", "gangBtn", "huBtn", "ziMoBtn" };
        // The expected set is exitBtn plus the mapped button, or nothing when mask is 0. For
        // example, mask 64 gives exitBtn and huBtn.
        Assert.Equal(all.Where(b => mask > 0 && (b == "exitBtn" || b == button)), all.Where(b => Btn(b).activeSelf));
        // isWaitPengGang is set exactly when some claim is offered.
        Assert.Equal(mask > 0, GameLogic.isWaitPengGang);
        if (button != null)
        {
            Assert.Equal(Btn("exitBtn").transform.localPosition.x - 110f, Btn(button).transform.localPosition.x);
        }
        TableScene.Get<UIGangPengHu>().HideAllBtn();
        // Only for mask 64 (huBtn) does exitBtn outlive HideAllBtn. With 128 (ziMoBtn) and the
        // others, everything is hidden.
        Assert.Equal(mask == 64, Btn("exitBtn").activeSelf);
    }

    // The kong button: on one's own turn every quad not of the missing suit, else three matching
    // the last discard; several open a menu of card buttons, one is sent at once.
    [Theory]
    [InlineData(0, 3, 17, new byte[] { 1, 17 })]
    [InlineData(0, 2, 1, new byte[0])]
    [InlineData(1, 3, 17, new byte[0])]
    public void KongButtonOffersEachKongNotOfTheMissingSuit(ushort current, byte dq, byte sent, byte[] menu)
    {
        TestSetup.Fresh();
        // The own-turn hand holds quads of wan 1 and tiao 17 plus 2 to 7. dq 3 leaves both quads
        // offered, and dq 2 rules out the tiao quad.
        TableScene.Playing(current, dq, current == 0 ? new byte[] { 1, 1, 1, 1, 17, 17, 17, 17, 2, 3, 4, 5, 6, 7 } : Waiting);
        if (current != 0)
        {
            OutCard(current, 17);
        }
        Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = 16, cbActionCard = 17 });
        EngineHost.Step();
        Btn("gangBtn").SendMessage("OnClick");
        List<GameObject> items = Btn("gangBtn").transform.Cast<Transform>().Where(t => t.name == "tempGangBtn").Select(t => t.gameObject).ToList();

        // Menu items are tempGangBtn children whose sprite is colar plus the card. Worked cases:
        // own turn with dq 3 gives items 1 and 17. dq 2 leaves only wan 1, which is sent without a
        // menu. Chair 1's discard 17 is also sent at once.
        Assert.Equal(menu.Select(c => "colar" + c), items.Select(i => i.transform.FindChild("CardSpr").GetComponent<UISprite>().spriteName));
        // With no menu, FirstOrDefault finds nothing and the null-conditional skips the click.
        // With a menu, the item keyed to sent is clicked.
        items.FirstOrDefault(i => i.GetComponent<UIButtonHuPeng>().tempKey == sent)?.SendMessage("OnClick");
        // In every case exactly one operate packet goes out, with code 16 and the chosen card.
        CMD_C_OperateCard op = Assert.Single(Sent<CMD_C_OperateCard>(MDM_GF_GAME.SUB_C_OPERATE_CARD));
        Assert.Equal((16, sent), (op.cbOperateCode, op.cbOperateCard));
        Assert.False(Btn("gangBtn").activeSelf);
    }

    // No choice in time: a pass, and trustee asked for unless already on (then 3 s instead of 9).
    [Theory]
    [InlineData(false, 10f)]
    [InlineData(true, 4f)]
    public void ClaimTimeoutPassesAndTurnsTrusteeOn(bool trustee, float wait)
    {
        TestSetup.Fresh();
        TableScene.Playing(1, 3, Waiting);
        Msg(GameCMD.SUB_S_TRUSTEE, new CMD_S_Trustee { wChairID = 0, bTrustee = trustee });
        Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = 8, cbActionCard = 17 });
        // At wait minus 2 s (8 s, or 2 s with trustee on) nothing may be sent yet. The next 2 s
        // cross the 9 s or 3 s limit.
        EngineHost.StepSeconds(wait - 2f);
        Assert.Empty(Sent<CMD_C_OperateCard>(MDM_GF_GAME.SUB_C_OPERATE_CARD));
        EngineHost.StepSeconds(2f);

        CMD_C_OperateCard op = Assert.Single(Sent<CMD_C_OperateCard>(MDM_GF_GAME.SUB_C_OPERATE_CARD));
        // The automatic pass is code 0 with the offered tile 17.
        Assert.Equal((0, 17), (op.cbOperateCode, op.cbOperateCard));
        // Only when trustee was off does the client also ask for it, sending a single true.
        Assert.Equal(trustee ? new bool[0] : new[] { true }, Sent<CMD_C_Trustee>(MDM_GF_GAME.SUB_C_TRUSTEE).Select(t => t.bTrustee));
        Assert.False(Btn("pengBtn").activeSelf);
    }

    // SendPlayerMaskDo on one's own turn: a pass gives the discard back, a claim ends it and its tips.
    [Theory]
    [InlineData("exitBtn", true)]
    [InlineData("ziMoBtn", false)]
    public void ChoiceOnOwnTurnKeepsOrEndsTheDiscard(string button, bool mayDiscard)
    {
        TestSetup.Fresh();
        TableScene.Playing(0, 3, Ready);
        // This is a zimo offer (mask 128) on one's own turn, with the full 14-tile hand.
        Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = 128, cbActionCard = 21 });
        EngineHost.Step();
        Btn(button).SendMessage("OnClick");

        // A pass restores isAllowMe, the turn timer and the FlashMe mark on tile 33, while a zimo
        // choice turns all three off.
        Assert.Equal(mayDiscard, GameLogic.isAllowMe);
        Assert.Equal(mayDiscard, TableScene.Find(TableScene.UI, "UITimeSize/TimeF2").activeSelf);
        // Single throws unless tile 33 has exactly one child whose name starts with FlashMe.
        Assert.Equal(mayDiscard, TableScene.Tile(33).transform.Cast<Transform>().Single(t => t.name.StartsWith("FlashMe")).gameObject.activeSelf);
    }

    // ---------------------------------------------------------------- J12 others' claims and tips

    [Fact]
    public void OthersPengLaidOutWithEffectAndClaimTipShownThenCleared()
    {
        TestSetup.Fresh();
        TableScene.Playing(0, 3, Ready);
        GameObject mine = OutCard(0, 33);
        GameObject quan = Fx(GameLogic.EU_EFFECT_ID.FX_QUAN_CARD);
        // With bShow true, the FX_QUAN_CARD ring is moved onto the named discard, 33, as its
        // child.
        Msg(GameCMD.SUB_S_OPERATE_TIPS, new CMD_S_OperateTips { bShow = true, cbActionCard = 33 });
        Assert.True(quan.activeSelf);
        Assert.Same(mine.transform, quan.transform.parent);

        // Chair 1 (view 3) pengs oneself's 33: code 8, provider chair 0.
        Msg(GameCMD.SUB_S_OPERATE_RESULT, new CMD_S_OperateResult { wOperateUser = 1, wProvideUser = 0, cbOperateCode = 8, cbOperateCard = 33 });
        HandController east = GameLogic.mapHandCTR[3];
        Assert.True(Fx(GameLogic.EU_EFFECT_ID.ACTION_PENG).activeSelf && Fx(GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID).activeSelf);
        // The claimed discard stays in the row with an alpha material instead of being removed.
        Assert.StartsWith("alpha", mine.renderer.material.name);
        // 11 concealed tiles remain with chair 1, and three active 33 tiles appear under
        // FourPengTemp.
        Assert.Equal(11, east.self13CardsKV.Count);
        Transform pengs = GameObject.Find("FourPengTemp").transform;
        Assert.Equal(3, pengs.Cast<Transform>().Count(t => t.GetComponent<MouseListener>() != null && t.GetComponent<MouseListener>().CardID == 33 && t.gameObject.activeSelf));

        Msg(GameCMD.SUB_S_OPERATE_TIPS, new CMD_S_OperateTips { bShow = false });
        Assert.False(quan.activeSelf);
        // Hiding the tips puts the ring back under the object named Scence.
        Assert.Equal("Scence", quan.transform.parent.name);
        east.gameObject.SendMessage("EvtMovePengGangCard");
        // The peng is recorded in penGangCardList under 33 only once the EvtMovePengGangCard event
        // is sent.
        Assert.True(east.penGangCardList.ContainsKey(33));
        Assert.Empty(EngineHost.Exceptions);
    }

    // CheckPengGang: peng; kong on another's discard or onto one's own peng = wind; concealed = rain.
    [Theory]
    [InlineData(0, 8, false, GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID)]
    [InlineData(0, 16, false, GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID)]
    [InlineData(1, 16, false, GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID)]
    [InlineData(1, 16, true, GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID)]
    public void KongEffectByWhoProvidedTheTile(ushort provider, byte code, bool pengedBefore, GameLogic.EU_EFFECT_ID fx)
    {
        TestSetup.Fresh();
        TableScene.Playing(1, 3, Waiting);
        if (pengedBefore)
        {
            // A first peng of 5 off chair 0 is recorded through the event, and 3 s are stepped
            // before the kong arrives.
            Msg(GameCMD.SUB_S_OPERATE_RESULT, new CMD_S_OperateResult { wOperateUser = 1, wProvideUser = 0, cbOperateCode = 8, cbOperateCard = 5 });
            GameLogic.mapHandCTR[3].gameObject.SendMessage("EvtMovePengGangCard");
            EngineHost.StepSeconds(3f);
        }
        Msg(GameCMD.SUB_S_OPERATE_RESULT, new CMD_S_OperateResult { wOperateUser = 1, wProvideUser = provider, cbOperateCode = code, cbOperateCard = 5 });

        // Worked cases: provider 0 with code 8 gives peng. Provider 0 with code 16 gives wind.
        // Provider 1 (the claimant) gives rain, and gives wind instead once chair 1 has already
        // penged 5.
        Assert.Equal(fx == GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID, Fx(GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID).activeSelf);
        Assert.Equal(fx == GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID, Fx(GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID).activeSelf);
        Assert.Equal(fx == GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID, Fx(GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID).activeSelf);
        // isDestoryEnd follows the kong code: set for 16 and clear for the peng.
        Assert.Equal(code == 16, GameLogic.isDestoryEnd);
    }

    // ---------------------------------------------------------------- J13 hu and kong scores

    [Fact]
    public void HuPlaysWinnerMarksLosersTileAndKongScoresFloat()
    {
        TestSetup.Fresh();
        TableScene.Playing(0, 3, Ready);
        GameObject mine = OutCard(0, 33);
        // Chair 1 wins on oneself's discard 33 with score 4.
        Msg(GameCMD.SUB_S_CHI_HU, new CMD_S_ChiHu { wChiHuUser = 1, wProviderUser = 0, cbChiHuCard = 33, lGameScore = 4 });
        HandController east = GameLogic.mapHandCTR[3];

        Assert.Equal("woman hu", AudioPlayCtr.instance.audioViews[2].clip.name);
        Assert.True(east.isHu && east.GetComponent<Animation>().isPlaying && Fx(GameLogic.EU_EFFECT_ID.ACTION_HU).activeSelf);
        Assert.Equal("colar33", east.handMaJon.renderer.material.mainTexture?.name);    // the tile in the winner's hand
        // The loser's discard gets the hu material tinted yellow, and a second winner turns it red
        // (see SecondHuOnOneDiscardTurnsItRed).
        Assert.Equal(("hu", Color.yellow), (mine.renderer.material.name, mine.renderer.material.color));
        // Sending EvtCreateHuACard makes a CloneCard showing 33, and the FX_HU_CARD effect is
        // parented to it.
        east.gameObject.SendMessage("EvtCreateHuACard");
        GameObject won = Fx(GameLogic.EU_EFFECT_ID.FX_HU_CARD).transform.parent.gameObject;
        Assert.Equal(("CloneCard", "colar33"), (won.name, won.renderer.material.mainTexture.name));

        // lGangScore is indexed by chair, while labels are read by view 0 to 3. Chair 2 -2 goes to
        // view 0, chair 3's 0 to view 1 (left empty), chair 0 -2 to view 2 and chair 1 +6 to view
        // 3. Each nonzero score carries the cbXiaYu prefix.
        Msg(GameCMD.SUB_S_GANG_SCORE, new CMD_S_GangScore { lGangScore = new[] { -2, 6, -2, 0 }, cbXiaYu = 1 });
        string[] labels = Enumerable.Range(0, 4).Select(v => GameLogic.mapHandCTR[v].scoreTweenObj.GetComponent<UILabel>().text).ToArray();
        Assert.Equal(new[] { "下雨-2", "", "下雨-2", "下雨+6" }, labels);
        // 2.5 s later the floating score label is empty again.
        EngineHost.StepSeconds(2.5f);
        Assert.Equal("", GameLogic.mapHandCTR[3].scoreTweenObj.GetComponent<UILabel>().text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OwnZiMoStopsTheTurnAndTakesTheDrawnTile()
    {
        TestSetup.Fresh();
        TableScene.Playing(0, 3, Ready);
        Msg(GameCMD.SUB_S_OPERATE_NOTIFY, new CMD_S_OperateNotify { wResumeUser = 0, cbActionMask = 128, cbActionCard = 33 });
        EngineHost.Step();
        // lastCardGroupID - 1 keys the drawn tile in self13CardsKV. It is fetched before the win
        // so the tile can be checked afterwards.
        int last = TableScene.Me.lastCardGroupID - 1;
        GameObject drawn = TableScene.Me.self13CardsKV[last];
        Msg(GameCMD.SUB_S_CHI_HU, new CMD_S_ChiHu { wChiHuUser = 0, wProviderUser = 0, cbChiHuCard = 33, lGameScore = 6 });
        EngineHost.Step();

        Assert.False(GameLogic.isAllowMe || GameLogic.isWaitPengGang);
        Assert.False(TableScene.Find(TableScene.UI, "UITimeSize/TimeF2").activeSelf || Btn("ziMoBtn").activeSelf);
        Assert.Equal(33, GameLogic.instance.huCardID);
        // Unity's overloaded == compares a destroyed GameObject equal to null, so this checks that
        // the drawn tile was destroyed.
        Assert.True(drawn == null);
        Hover(TableScene.Tile(1));
        TableScene.Tile(1).SendMessage("OnMouseDown");
        // Once one has won, clicking a raised tile sends no discard.
        Assert.Empty(Sent<CMD_C_OutCard>(MDM_GF_GAME.SUB_C_OUT_CARD));
    }

    // One discard won twice (一炮多响): yellow first (its small mark has no effect loaded), red and
    // the out-card effect on the second.
    [Fact]
    public void SecondHuOnOneDiscardTurnsItRed()
    {
        TestSetup.Fresh();
        TableScene.Playing(0, 3, Ready);
        GameObject mine = OutCard(0, 33);
        Msg(GameCMD.SUB_S_CHI_HU, new CMD_S_ChiHu { wChiHuUser = 1, wProviderUser = 0, cbChiHuCard = 33 });
        // After the first winner, the out-card effect is not on the discard.
        Assert.NotSame(mine.transform, Fx(GameLogic.EU_EFFECT_ID.FX_OUT_CARD).transform.parent);
        Msg(GameCMD.SUB_S_CHI_HU, new CMD_S_ChiHu { wChiHuUser = 2, wProviderUser = 0, cbChiHuCard = 33 });

        Assert.Equal(Color.red, mine.renderer.material.color);
        Assert.Same(mine.transform, Fx(GameLogic.EU_EFFECT_ID.FX_OUT_CARD).transform.parent);
        // huCount is 2 after the two CHI_HU messages for the same discard.
        Assert.Equal(2, GameLogic.huCount);
    }
}
