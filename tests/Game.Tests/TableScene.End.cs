// Test fixture (not in the game), the game end's part of the table: the wall tile templates carry
// the "CardWall" tag of the wall prefab (the end's sweep and clean-up find the tiles by it) and the
// settlement's delay.
using UnityEngine;

public static partial class TableScene
{
    /// <summary>Playing(current, 3, cards) on a table whose wall tiles are tagged "CardWall"; the
    /// settlement shows 2 s after the hands open (GameLogic.gameOverUITime).</summary>
    public static void EndTable(ushort current, params byte[] cards)
    {
        Build();
        for (int i = 0; i < 4; i++)
        {
            Find(GameObject.Find("FourWallTemp"), "Card" + i).tag = "CardWall";
        }
        GameLogic.instance.gameOverUITime = 2;
        Playing(current, 3, cards);
    }
}
