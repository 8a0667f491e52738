// Stands in for InvEquipment of NGUI's inventory example: the items worn by a character, one per
// slot. Wearing an item attaches its model at every InvAttachmentPoint of that slot under this object.
using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>
    /// Puts the item into the slot and returns what was there. An item of another slot, or any item
    /// for slot None, is refused and handed back. A null item empties the slot.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        InvBaseItem baseItem = (item != null) ? item.baseItem : null;
        if (slot == InvBaseItem.Slot.None)
        {
            if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot");
            return item;
        }
        if (baseItem != null && baseItem.slot != slot)
        {
            return item;
        }
        InvGameItem prev = GetItem(slot);
        mItems[slot] = item;

        foreach (InvAttachmentPoint ip in GetComponentsInChildren<InvAttachmentPoint>())
        {
            if (ip.slot != slot) continue;
            GameObject go = ip.Attach((baseItem != null) ? baseItem.attachment : null);
            // The attached model takes the item's tint.
            if (go != null && go.renderer != null)
            {
                go.renderer.material.color = baseItem.color;
            }
        }
        return prev;
    }

    /// <summary>
    /// Wears the item in its own slot and returns the item it replaced.
    /// </summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null) return null;
        if (item.baseItem == null)
        {
            Debug.LogWarning("Can't resolve the base item of ID " + item.baseItemID);
            return item;
        }
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>
    /// Empties the slot and returns the item that was worn there.
    /// </summary>
    public InvGameItem Unequip(InvBaseItem.Slot slot)
    {
        return Replace(slot, null);
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return mItems.TryGetValue(slot, out item) ? item : null;
    }
}
