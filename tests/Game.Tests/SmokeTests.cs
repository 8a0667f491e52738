using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void FreshResetsGameStatics()
    {
        TestSetup.Fresh();
        MaJhongControllers.deskAllCards = 1;
        TestSetup.Fresh();
        Assert.Equal(108, MaJhongControllers.deskAllCards);
        Assert.NotNull(GameLogic.updatePlayerKV);
    }
}
