// Stands in for InvDatabase of NGUI's inventory example: a component holding a list of base items;
// every enabled database is listed, and an item is found by a 32-bit id (database id in the high 16
// bits, the item's id16 in the low 16).
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    static List<InvDatabase> mActive = new List<InvDatabase>();

    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>
    /// The enabled databases, in the order they were enabled.
    /// </summary>
    public static InvDatabase[] list
    {
        get
        {
            // Databases destroyed without OnDisable (e.g. by a host reset) drop out here.
            mActive.RemoveAll(db => db == null);
            return mActive.ToArray();
        }
    }

    void OnEnable()
    {
        if (!mActive.Contains(this)) mActive.Add(this);
    }

    void OnDisable()
    {
        mActive.Remove(this);
    }

    public static InvBaseItem FindByID(int id32)
    {
        int dbID = id32 >> 16;
        int id16 = id32 & 0xFFFF;
        foreach (InvDatabase db in list)
        {
            if (db.databaseID != dbID) continue;
            foreach (InvBaseItem item in db.items)
            {
                if (item.id16 == id16) return item;
            }
        }
        return null;
    }
}
