/*
 * Drives the table end to end: each xunit test calls TestSetup.Fresh to reset the shared static
 * state, builds the scene through TableScene (Build, Seated, Free), then feeds kernel callbacks
 * through KernelServer and frames or seconds through EngineHost. Assertions read GameLogic's
 * statics, the UI components' sprites and labels, the lines the client sent to the kernel, and
 * EngineHost's exceptions, log and quit flag. The helpers only wrap lookups, except that Free also
 * requires the kernel to report the scene as handled.
 */
using System.Linq;
using CMD_SPARROW;
using TCProtocol;
using UnityEngine;
using Xunit;

// J4 Connect, J5 Players, J6 Ready, J14 Trustee and the rules under them (TableScene: the table).
public class TableTests
{
    /// <summary>
    /// Indexed by view, not chair: with oneself at chair 0 shown at view 2, chair 1 is view 3 and
    /// chair 3 is view 1.
    /// </summary>
    static HandController Seat(int view)
    {
        return GameLogic.mapHandCTR[view];
    }

    /// <summary>
    /// A missing child throws here instead of giving null, so a wrong path fails the test at once.
    /// </summary>
    static string Text(GameObject panel, string child)
    {
        return panel.transform.FindChild(child).GetComponent<UILabel>().text;
    }

    static string Sprite(GameObject go)
    {
        return go.GetComponent<UISprite>().spriteName;
    }

    static GameObject UIObj(string path)
    {
        return TableScene.Find(TableScene.UI, path);
    }

    static void Free(params int[] seconds)
    {
        Assert.True(TableScene.Free(seconds));
    }

    [Fact]
    public void ConnectStartsKernelRegistersAndReportsStart()
    {
        TestSetup.Fresh();
        TableScene.Build();
        // These are three frames, not seconds. Per the assertion's comment, the link dots advance
        // once a second, so after three frames only link1 has turned red and link3 is still white.
        EngineHost.Step(3);
        GameObject dots = GameObject.Find("OffSetConn");
        UISprite link1 = TableScene.Find(dots, "link1").GetComponent<UISprite>();
        Assert.Equal(Color.red, link1.color);   // one step a second, not one a frame
        Assert.Equal(Color.white, TableScene.Find(dots, "link3").GetComponent<UISprite>().color);
        // Given with surrounding spaces; the key the kernel receives is trimmed to "KEY42".
        PlayerPrefs.SetString("KeyValue", " KEY42 ");

        TableScene.Open.ClientInitKX();
        EngineHost.Step(2);

        Assert.Equal("KEY42", KernelServer.Key);
        Assert.False(dots.activeSelf);
        Assert.Equal(Color.red, link1.color);
        // After init the client has sent exactly one thing, the start request.
        Assert.Equal(new[] { "SendNullData " + (int)EU_USER_SUB.SUB_C_START }, TestSetup.KernelLines());
        // Once the kernel is up, a force-leave message with no body and a free scene are both
        // handled, and all five user delegates are registered.
        Assert.True(KernelServer.Message(GameCMD.SUB_FORCE_USER_LEAVE, null));
        Assert.True(KernelServer.Scene(EU_GAME_STATUS.GS_FREE, new CMD_S_StatusFree { nSecond = new int[4] }));
        Assert.NotNull(OpenInterface.deg_UserEnter);
        Assert.NotNull(OpenInterface.deg_UserLeave);
        Assert.NotNull(OpenInterface.deg_UserStatus);
        Assert.NotNull(OpenInterface.deg_UserScore);
        Assert.NotNull(OpenInterface.deg_CloseClient);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlayersEnterChangeStatusScoreAndLeave()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // East is chair 1 and a woman, so its seat at view 3 is the woman hand Nv[3].
        HandController east = Seat(3);

        Assert.Equal(0, GameLogic.selfChairID);
        Assert.Equal(2, GameLogic.selfViewID);
        Assert.Same(TableScene.Nv[3].GetComponent<HandController>(), east);
        Assert.Same(TableScene.Nan[2].GetComponent<HandController>(), Seat(2));
        Assert.Same(TableScene.Find(TableScene.Desk, "group2/pos3"), east.selfPointBtn);
        // The marker at view 3 shows chair 1's texture "wei1", not the "wei3" that Build put on
        // pos3.
        Assert.Equal("wei1", east.selfPointBtn.renderer.material.mainTexture.name);
        Assert.Equal("East", Text(east.userView, "Name"));
        Assert.Equal("1000", Text(east.userView, "GoldScore"));
        Assert.Equal("on2", Sprite(east.userBar.transform.FindChild("WLanSte").gameObject));
        Assert.True(east.userTime.activeSelf);

        // Status 3 is ready. The WLanSte sprite name follows the status: "on2" before this call,
        // "on3" after.
        KernelServer.KX_UserStatus(1, 3);
        KernelServer.KX_UserScore(1, 0, 555);
        Assert.True(east.isReady);
        Assert.True(east.scoreTweenObj.transform.FindChild("wait").gameObject.activeSelf);
        Assert.Equal("on3", Sprite(east.userBar.transform.FindChild("WLanSte").gameObject));
        Assert.Equal("555", Text(east.userBar, "GoldScore"));
        Assert.Equal("555", Text(east.userView, "GoldScore"));
        Assert.Equal(555, GameLogic.deskPlayerKV[1].LGameGold);

        // A leave removes both the view's hand entry and the chair's player, and empties the name
        // label.
        KernelServer.KX_UserLeave(1);
        Assert.False(GameLogic.mapHandCTR.ContainsKey(3));
        Assert.False(GameLogic.deskPlayerKV.ContainsKey(1));
        Assert.Equal("", Text(east.userView, "Name"));
        Assert.False(east.userView.activeSelf);

        // At a round's end a leave waits; a join into the still occupied seat waits behind it.
        GameLogic.isLock = true;
        KernelServer.KX_UserLeave(3);
        GameLogic.instance.CreateDeskPlayer(TableScene.User("New"), 1, 3, "New", 0);
        // Both changes wait in updatePlayerKV while isLock holds. Two frames after release apply
        // both, leaving view 1 (chair 3) with the new player's name.
        Assert.Equal(2, GameLogic.updatePlayerKV.Count);
        GameLogic.isLock = false;
        EngineHost.Step(2);
        Assert.Empty(GameLogic.updatePlayerKV);
        Assert.Equal("New", Seat(1).playerInfo.UserName);
        Assert.Equal("New", Text(Seat(1).userView, "Name"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Each waiting change keeps its own key, so a leave queued after another was applied waits too.
    [Fact]
    public void LeavesQueuedAtRoundEndAreAllApplied()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        GameLogic.isLock = true;
        KernelServer.KX_UserLeave(1);
        KernelServer.KX_UserLeave(3);
        GameLogic.isLock = false;
        // One frame after release, only one of the two leaves has been applied and the other still
        // waits.
        EngineHost.Step();
        Assert.Single(GameLogic.updatePlayerKV);

        GameLogic.isLock = true;
        KernelServer.KX_UserLeave(2);
        // A leave queued while another still waits gets its own entry instead of replacing it.
        Assert.Equal(2, GameLogic.updatePlayerKV.Count);
        GameLogic.isLock = false;
        EngineHost.Step(2);
        // Only oneself's chair 0 remains, and no leave error was logged.
        Assert.Equal(new[] { 0 }, GameLogic.deskPlayerKV.Keys);
        Assert.DoesNotContain(EngineHost.Log, l => l.Contains("UserLeaveError"));
    }

    [Fact]
    public void FreeSceneShowsReadyAndCountdownsAndClickSendsReady()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // Only chair 1 has a countdown, 10 s.
        Free(0, 10, 0, 0);

        GameObject ready = UIObj("UIGameReady/readyBtn");
        Assert.True(ready.activeSelf);
        Assert.Equal("time/5", Sprite(UIObj("UIGameReady/TimeF2")));
        GameObject time = Seat(3).userTime;
        Assert.True(time.activeSelf);
        // The 10 s shows as two digit sprites on view 3: tens "time/1" and ones "time/0".
        Assert.Equal("time/1", Sprite(TableScene.Find(time, "time1")));
        Assert.Equal("time/0", Sprite(TableScene.Find(time, "time2")));

        ready.SendMessage("OnClick");
        Assert.False(ready.activeSelf);
        Assert.Equal("SendReady", TestSetup.KernelLines().Last());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TrusteeButtonsSendAndServerAnswerShowsLeaveButton()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // Trustee is sent only in play (see the last test), so the state is forced to GAME_6PLAY
        // without dealing.
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_6PLAY;
        SetPanelCtr panel = TableScene.Get<SetPanelCtr>();

        panel.tuoGuanBtn.SendMessage("OnClick");
        // The server's answer for chair 0, which is oneself, shows the leave-trustee button and
        // sets isTuoGuan.
        Assert.True(KernelServer.Message(GameCMD.SUB_S_TRUSTEE, new CMD_S_Trustee { bTrustee = true, wChairID = 0 }));
        Assert.True(panel.exitTuoGuan.activeSelf);
        Assert.True(GameLogic.isTuoGuan);
        panel.exitTuoGuan.SendMessage("OnClick");

        // Trustee sends are logged as "SendData <sub> <hex body>", and the third field decodes
        // back into CMD_C_Trustee.
        string[] sent = TestSetup.KernelLines().Where(l => l.StartsWith("SendData " + (int)MDM_GF_GAME.SUB_C_TRUSTEE + " ")).ToArray();
        // One send per click: first on, with chair 0, then off.
        Assert.Equal(2, sent.Length);
        CMD_C_Trustee on = KernelServer.FromHex<CMD_C_Trustee>(sent[0].Split(' ')[2]);
        Assert.True(on.bTrustee);
        Assert.Equal(0, on.wChairID);
        Assert.False(KernelServer.FromHex<CMD_C_Trustee>(sent[1].Split(' ')[2]).bTrustee);
        Assert.Empty(EngineHost.Exceptions);
    }

    // ---- rules ----

    [Fact]
    public void KeyComesFromArgvWithoutStoredKeyAndStartIsSentEvenWhenItFails()
    {
        TestSetup.Fresh();
        TableScene.Build();
        // Fresh stores no key, so the client falls back to the third command-line argument,
        // trimmed, or to null when there are fewer than three arguments.
        string[] argv = System.Environment.GetCommandLineArgs();

        TableScene.Open.ClientInitKX();

        Assert.Equal(argv.Length > 2 ? argv[2].Trim() : null, KernelServer.Key);
        // The user delegates are registered only when a key was found, yet the start request is
        // sent either way, exactly once.
        Assert.Equal(argv.Length > 2, OpenInterface.deg_UserEnter != null);
        Assert.Equal("SendNullData " + (int)EU_USER_SUB.SUB_C_START, TestSetup.KernelLines().Single());
    }

    [Fact]
    public void RepeatedChairIsIgnored()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // Chair 1 is already taken by East. A second enter for it changes nothing and queues
        // nothing, and the game logs "Repeat ChairID".
        KernelServer.Enter(1, TableScene.User("Other", 1));
        Assert.Equal("East", GameLogic.deskPlayerKV[1].UserName);
        Assert.Same(TableScene.Nv[3].GetComponent<HandController>(), Seat(3));
        Assert.Empty(GameLogic.updatePlayerKV);
        Assert.Contains(EngineHost.Log, l => l.Contains("Repeat ChairID"));
    }

    [Fact]
    public void UnknownSubCommandIsNotHandled()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // 999 is not a game sub-command, so it is not handled; the only kernel line is still
        // Connect's start request.
        Assert.False(KernelServer.Message(999, null));
        Assert.Single(TestSetup.KernelLines());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LeaveDuringPlayKeepsSeatAndOwnLeaveQuits()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        GameLogic._gameState = GameLogic.EU_GAME_STATE.GAME_6PLAY;
        // During play, another player's leave keeps the seat and its player, while oneself's leave
        // (chair 0) asks the engine to quit.
        KernelServer.KX_UserLeave(1);
        Assert.Equal("East", Seat(3).playerInfo.UserName);
        Assert.False(EngineHost.QuitRequested);
        KernelServer.KX_UserLeave(0);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void OwnReadyStatusHidesReadyButton()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        Free(0, 0, 0, 0);
        // Oneself's ready status from the kernel hides the ready button, just as a click does, and
        // marks view 2 ready.
        KernelServer.KX_UserStatus(0, 3);
        Assert.False(UIObj("UIGameReady/readyBtn").activeSelf);
        Assert.True(Seat(2).isReady);
    }

    [Fact]
    public void HiddenInfoDeskReadiesByItself()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // With user info hidden, the free scene readies oneself without a click.
        KernelServer.KX_SetHideUserInfo(true);
        Free(0, 0, 0, 0);
        Assert.False(UIObj("UIGameReady/readyBtn").activeSelf);
        Assert.Equal("SendReady", TestSetup.KernelLines().Last());
    }

    [Fact]
    public void ReadyTimeoutExitsGame()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        Free(0, 0, 0, 0);
        // Every chair got 0 s in the free scene, yet the client still waits: there is no quit
        // after 14 s and a quit by 16 s, and the exit empties the card table.
        EngineHost.StepSeconds(14);
        Assert.False(EngineHost.QuitRequested);
        EngineHost.StepSeconds(2);
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(ResLoadController.cardsKV);
        ResLoadController.cardsKV["kept"] = null;    // the exit runs once, not every frame after
        EngineHost.Step();
        Assert.Single(ResLoadController.cardsKV);
    }

    [Fact]
    public void TrusteeIsNotSentWhileWaitingNorTakenForAnotherChair()
    {
        TestSetup.Fresh();
        TableScene.Seated();
        // In the free state a trustee request sends nothing, so the only kernel line is still the
        // start request.
        GameLogic.SendPlayerUserAI(true);
        Assert.Single(TestSetup.KernelLines());
        // A trustee answer for chair 1 neither shows oneself's leave-trustee button nor sets
        // isTuoGuan.
        KernelServer.Message(GameCMD.SUB_S_TRUSTEE, new CMD_S_Trustee { bTrustee = true, wChairID = 1 });
        Assert.False(TableScene.Get<SetPanelCtr>().exitTuoGuan.activeSelf);
        Assert.False(GameLogic.isTuoGuan);
    }
}
