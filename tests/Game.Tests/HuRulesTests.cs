// J17 hu analysis: GameLogic.AnalyseCard and the analyses built on it, on the local player's hand.
// Tiles are written "123m 55s 9p": m wan 0x01-0x09, s tiao 0x11-0x19, p tong 0x21-0x29 (suit in the
// high nibble, rank in the low one); ding que 1 wan, 2 tiao, 3 tong, 0 not chosen yet.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HuRulesTests
{
    static GameLogic logic;
    static HandController hand;
    static List<GameObject> flashes;

    // The game object with GameLogic, the local seat's HandController and its tiles, each with the
    // MouseListener and flash that SetHuCardTips lights.
    static void Deal(byte dingQue, string cards)
    {
        TestSetup.Fresh();
        logic = new GameObject("InitGameInfo").AddComponent<GameLogic>();
        hand = new GameObject("Hand").AddComponent<HandController>();
        GameLogic.selfViewID = 2;
        GameLogic.mapHandCTR[2] = hand;
        logic.selectMode = dingQue;
        flashes = new List<GameObject>();
        foreach (byte id in Tiles(cards))
        {
            GameObject card = new GameObject("MJ" + id);
            GameObject flash = new GameObject("Flash");
            flash.AddComponent<MeshRenderer>();
            card.AddComponent<MouseListener>().SetCardFlash(flash, new GameObject("Kuang"), null);
            flashes.Add(flash);
            hand.self13CardInfoKV.Add(hand.self13CardInfoKV.Count, new CardInfo { CardID = id, Card = card });
        }
    }

    // Exposed pungs/kongs as HandController keeps them once laid out: the tile in penGangCardList
    // with its PenGangInfo kind, and the seat's meld count.
    static void Meld(string cards, GameLogic.EU_EFFECT_ID kind)
    {
        FieldInfo count = typeof(HandController).GetField("PengGangCount", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (byte id in Tiles(cards))
        {
            GameObject go = new GameObject("Meld");
            go.AddComponent<PenGangInfo>().stateKey = kind;
            hand.penGangCardList.Add(id, go);
            count.SetValue(hand, (int)count.GetValue(hand) + 1);
        }
    }

    static byte[] Tiles(string s)
    {
        List<byte> list = new List<byte>();
        string digits = "";
        foreach (char c in s.Replace(" ", ""))
        {
            if (char.IsDigit(c))
            {
                digits += c;
                continue;
            }
            list.AddRange(digits.Select(d => (byte)(("msp".IndexOf(c) << 4) | (d - '0'))));
            digits = "";
        }
        return list.ToArray();
    }

    static string Name(byte id)
    {
        return (id & 0x0F) + "msp"[id >> 4].ToString();
    }

    static byte[] Counts(string cards)
    {
        byte[] counts = new byte[27];
        foreach (byte id in Tiles(cards))
        {
            counts[logic.SwitchToCardIndex(id)]++;
        }
        return counts;
    }

    static string Tips(List<HuCardTipsItem> tips)
    {
        return string.Join(" ", tips.Select(t => Name(t.bTargetCardID) + ":" + string.Concat(t.bHuCards.Select(Name))));
    }

    [Fact]
    public void DrawnHandTipsTheDiscardThatLeavesAWinAndLightsIt()
    {
        // Tong is the missing suit; the one tong tile must go, then 23s waits on 1s or 4s.
        Deal(3, "123m 456m 789m 23s 55s 9p");
        List<HuCardTipsItem> tips = logic.AnalyseHuCardWithDispatchCard();
        Assert.Equal("9p:1s4s", Tips(tips));
        Assert.Equal(new byte[] { 1, 1 }, tips[0].bFanShu);
        Assert.Equal(new[] { false, false, false, false, false, false, false, false, false, false, false, false, false, true },
            flashes.Select(f => f.activeSelf));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Theory]
    [InlineData("123m 456m 789m 123s 55s", 1, "5s")]
    [InlineData("111222333m 789s 55s", 2, "5s5s")]  // three pungs or three runs of 123
    [InlineData("123m 456m 789m 12s 9s 55s", 0, "")]
    [InlineData("11m 22m 44m 55m 11s 33s 99s", 0, "")]  // no seven pairs in this code
    public void ConcealedHandWinsAsFourSetsAndAPair(string cards, int count, string eyes)
    {
        Deal(0, cards);
        List<TagAnalyseItem> items = logic.AnalyseCard(hand, Counts(cards));
        Assert.Equal(count, items.Count);
        Assert.Equal(eyes, string.Concat(items.Select(i => Name(i.cbCardEye))));
    }

    [Theory]
    [InlineData("123m 55s", "9m 1p 9p", GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID, "2,2,2,8", "9m1p9p1m")]
    [InlineData("123m 456m 789m 55s", "1p", GameLogic.EU_EFFECT_ID.FX_GANG_WIND_ID, "3,8,8,8", "1p1m4m7m")]
    [InlineData("55s", "9m 1p 9p 2m", GameLogic.EU_EFFECT_ID.FX_GANG_RAIN_ID, "4,4,4,4", "9m1p9p2m")]  // only the pair left
    public void ExposedMeldsFillTheFirstSetSlots(string cards, string melds, GameLogic.EU_EFFECT_ID kind, string kinds, string centers)
    {
        Deal(0, cards);
        Meld(melds, kind);
        TagAnalyseItem item = Assert.Single(logic.AnalyseCard(hand, Counts(cards)));
        Assert.Equal(kinds, string.Join(",", item.cbWeaveKind));
        Assert.Equal(centers, string.Concat(item.cbCenterCard.Select(Name)));
        Assert.Equal(0x15, item.cbCardEye);
        Assert.Equal(16, item.cbCardData.Count);
    }

    [Theory]
    [InlineData("123m 456m 789m 123s 5s", "")]  // 13 tiles: not a pair plus sets
    [InlineData("123m 456m 789m 123s 55s", "9p")]  // four concealed sets plus a meld
    [InlineData("55s", "9m 1p 9p")]  // pair alone with only three melds
    public void TileCountsThatCannotMakeFourSetsGiveNull(string cards, string melds)
    {
        Deal(0, cards);
        Meld(melds, GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID);
        Assert.Null(logic.AnalyseCard(hand, Counts(cards)));
    }

    [Theory]
    [InlineData("123m 456m 55s", "", "", false)]
    [InlineData("123m 456s 55p", "", "", true)]
    [InlineData("123m 456m 55s", "9p", "", true)]  // the third suit in a meld
    [InlineData("123m 456m 55s", "", "9p", true)]  // the third suit as the card counted in
    public void HuaZhuHoldsAllThreeSuits(string cards, string melds, string extra, bool huaZhu)
    {
        Deal(0, cards);
        Meld(melds, GameLogic.EU_EFFECT_ID.FX_PENG_EFCT_ID);
        Assert.Equal(huaZhu, extra == "" ? logic.IsHuaZhu(hand, Counts(cards)) : logic.IsHuaZhu(hand, Counts(cards), Tiles(extra)[0]));
    }

    [Theory]
    [InlineData(3, "123m 456m 789m 555s 8p 9p", "")]  // two missing-suit tiles: no discard clears them
    [InlineData(0, "123m 456m 789m 555s 8p 9p", "5s:7p 8p:9p 9p:8p")]
    [InlineData(3, "123m 456m 789m 123s 5s 9p", "9p:5s")]  // a wait on 9p is no win with tong missing
    public void DiscardTipsFollowTheMissingSuit(byte dingQue, string cards, string tips)
    {
        Deal(dingQue, cards);
        Assert.Equal(tips, Tips(logic.AnalyseHuCardWithDispatchCard()));
    }

    [Theory]
    [InlineData(3, "123m 456m 789m 23s 55s", "1s4s")]
    [InlineData(3, "123m 456m 789m 123s 9p", "")]  // a tong single wait is skipped
    [InlineData(0, "123m 456m 789m 123s 9p", "9p")]
    [InlineData(3, "123m 456m 789m 12s 8p 9p", "")]  // two tong tiles stop the analysis
    public void WaitingHandListsItsWinningDraws(byte dingQue, string cards, string draws)
    {
        Deal(dingQue, cards);
        // The list the game keeps its tips in (the one AnalyseHuCardWithDispatchCard hands out).
        List<HuCardTipsItem> tips = logic.AnalyseHuCardWithDispatchCard();
        logic.AnalyseTingCard();
        Assert.Equal(draws, string.Concat(tips.SelectMany(t => t.bHuCards).Select(Name)));
    }

    [Theory]
    [InlineData("123m 456m 789m 123s 5s", "5s", 64)]
    [InlineData("123m 456m 789m 123s 5s", "6s", 0)]
    [InlineData("123m 456m 789m 123s 55s", "", 64)]  // no card added: the hand as it is
    public void ChiHuWithTheCardGives64(string cards, string card, int fan)
    {
        Deal(0, cards);
        Assert.Equal(fan, logic.AnalyseChiHuCard(hand, Counts(cards), card == "" ? (byte)0 : Tiles(card)[0]));
    }

    [Theory]
    [InlineData("123m 456m 55s", true)]
    [InlineData("11m 222s 456s", true)]
    [InlineData("124m 456m 55s", false)]
    [InlineData("11123m 456s", true)]    // the pair from three copies, the third in a run
    [InlineData("11m 234m 55s 7s", false)]   // sets found with the 1m pair don't count for the 5s pair
    public void TestHuCardFindsAPairAndTheSets(string cards, bool hu)
    {
        Deal(0, cards);
        SortedDictionary<byte, int> data = new SortedDictionary<byte, int>();
        foreach (byte id in Tiles(cards))
        {
            data[id] = data.TryGetValue(id, out int n) ? n + 1 : 1;
        }
        Assert.Equal(hu, logic.TestHuCard(data, 2));
    }
}
