using System.Linq;
using CMD_SPARROW;
using TCProtocol;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EndTests
{
    readonly ITestOutputHelper o;
    public EndTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Probe()
    {
        TestSetup.Fresh();
        TableScene.DealTable();
        var s = new CMD_S_StatusPlay
        {
            wBankerUser = 0, wCurrentUser = 0, wOutCardUser = 3, cbOutCardData = 9, cbLeftCardCount = 50, lSiceCount = 0x0305,
            wWinOrder = new ushort[] { 9, 9, 9, 9 }, cbChooseMask = new byte[] { 3, 1, 2, 3 },
            cbCardData = new byte[] { 1, 2, 3, 4, 5, 6, 17, 17, 17, 18, 19, 20, 21, 33 },
            cbDiscardCard = new byte[240], cbWeaveCount = new byte[4], WeaveItemArray = new CMD_WeaveItem[16],
            cbChiHuCard = new byte[4], cbChiHuProvider = new byte[] { 9, 9, 9, 9 }, SpecialUserArray = new tagSpecialUser[4]
        };
        s.cbDiscardCard[60] = 5; s.cbDiscardCard[61] = 6;
        s.cbWeaveCount[1] = 1; s.WeaveItemArray[4] = new CMD_WeaveItem { cbWeaveKind = 8, cbCenterCard = 7, cbPublicCard = 1, wProvideUser = 2 };
        o.WriteLine("ret " + KernelServer.Scene(EU_GAME_STATUS.GS_PLAYING, s));
        EngineHost.Step(30);
        foreach (var l in EngineHost.Log) o.WriteLine(l);
        foreach (var h in GameLogic.mapHandCTR) o.WriteLine(h.Key + " hand " + h.Value.self13CardsKV.Count + " out " + h.Value.selfOutCardsKV.Count + " peng " + h.Value.selfCardsIdKV.Count);
        o.WriteLine("allow " + GameLogic.isAllowMe + " state " + GameLogic._gameState + " res " + MaJhongControllers.ResidualCards + " lock " + OpenInterface.isLockReConn);
        KernelServer.Message(GameCMD.SUB_S_GAME_END, new CMD_S_GameEnd { lGameScore = new[] { 10, -5, -5, 0 }, cbCardCount = new byte[] { 14, 13, 13, 13 }, cbCardData = Enumerable.Range(0, 56).Select(i => (byte)(i % 9 + 1)).ToArray() });
        EngineHost.StepSeconds(8);
        foreach (var l in EngineHost.Log) o.WriteLine(l);
        o.WriteLine("state " + GameLogic._gameState + " lock " + GameLogic.isLock);
    }
}
