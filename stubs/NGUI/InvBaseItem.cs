// Stands in for InvBaseItem of NGUI's inventory example: one item kind of a database (id, name, level
// range, the equipment slot it goes into, the model attached when it is worn, tint and icon).
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
    public enum Slot
    {
        None,
        Weapon,
        Shield,
        Body,
        Shoulders,
        Bracers,
        Boots,
        Trinket,
    }

    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    public GameObject attachment;
    public Color color = Color.white;
    public string iconName = "";
}
