// Stands in for InvGameItem of NGUI's inventory example: one owned item, a base item with its own
// quality and level.
[System.Serializable]
public class InvGameItem
{
    // Twelve grades, worst first.
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary,
    }

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    int mBaseItemID;
    InvBaseItem mBaseItem;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        mBaseItemID = id;
        mBaseItem = baseItem;
    }

    public int baseItemID
    {
        get
        {
            return mBaseItemID;
        }
    }

    /// <summary>
    /// The base item given at creation, or else the one the database holds under the id.
    /// </summary>
    public InvBaseItem baseItem
    {
        get
        {
            if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
            return mBaseItem;
        }
    }

    /// <summary>
    /// The quality followed by the base item's name, e.g. "Epic Sword"; null without a base item.
    /// </summary>
    public string name
    {
        get
        {
            return (baseItem != null) ? quality + " " + baseItem.name : null;
        }
    }
}
