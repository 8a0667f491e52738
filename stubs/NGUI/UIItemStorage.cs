// Stands in for UIItemStorage of NGUI's inventory example: a container of maxItemCount item places.
// At start it lays out copies of template as a grid of at most maxRows x maxColumns slots, each copy's
// UIStorageSlot bound to this storage and its index.
using System.Collections.Generic;
using UnityEngine;

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;
    public int maxRows = 4;
    public int maxColumns = 4;
    public GameObject template;
    public int spacing = 128;
    public int padding = 10;

    List<InvGameItem> mItems = new List<InvGameItem>();

    public InvGameItem GetItem(int slot)
    {
        return (slot >= 0 && slot < mItems.Count) ? mItems[slot] : null;
    }

    /// <summary>
    /// Puts the item at the index and returns the item that was there; an index outside the storage
    /// refuses the item and hands it back.
    /// </summary>
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0 || slot >= maxItemCount) return item;
        while (mItems.Count <= slot) mItems.Add(null);
        InvGameItem prev = mItems[slot];
        mItems[slot] = item;
        return prev;
    }

    void Start()
    {
        if (template == null) return;
        int count = 0;
        for (int y = 0; y < maxRows && count < maxItemCount; ++y)
        {
            for (int x = 0; x < maxColumns && count < maxItemCount; ++x)
            {
                GameObject go = Instantiate(template) as GameObject;
                Transform t = go.transform;
                t.parent = transform;
                t.localPosition = new Vector3(padding + (x + 0.5f) * spacing, -padding - (y + 0.5f) * spacing, 0f);
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;

                UIStorageSlot slot = go.GetComponent<UIStorageSlot>();
                if (slot != null)
                {
                    slot.storage = this;
                    slot.slot = count;
                }
                ++count;
            }
        }
    }
}
