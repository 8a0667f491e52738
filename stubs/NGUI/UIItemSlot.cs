// Stands in for UIItemSlot of NGUI's inventory example: the base of a slot that shows one item and
// lets the player pick it up (click or drag) and put it, or swap it, into another slot (click or drop).
// The item being carried is shared by all slots.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
    public UISprite icon;
    public UIWidget background;
    public UILabel label;

    static InvGameItem mDraggedItem;

    InvGameItem mItem;
    string mText;

    /// <summary>
    /// The item this slot shows.
    /// </summary>
    protected abstract InvGameItem observedItem { get; }

    /// <summary>
    /// Puts the item into the slot and returns the item that was there (or the item itself when it is
    /// refused).
    /// </summary>
    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick()
    {
        if (mDraggedItem != null)
        {
            OnDrop(null);
        }
        else if (observedItem != null)
        {
            mDraggedItem = Replace(null);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (mDraggedItem == null && observedItem != null)
        {
            mDraggedItem = Replace(null);
        }
    }

    /// <summary>
    /// The carried item goes into this slot; whatever comes back (the old item, or the carried one when
    /// refused) is carried on.
    /// </summary>
    void OnDrop(GameObject go)
    {
        mDraggedItem = Replace(mDraggedItem);
    }

    /// <summary>
    /// Shows the observed item when it changes: its name on the label (the label's own text when
    /// empty), its icon, and its tint on the background.
    /// </summary>
    void Update()
    {
        InvGameItem item = observedItem;
        if (mItem == item) return;
        mItem = item;
        InvBaseItem baseItem = (item != null) ? item.baseItem : null;

        if (label != null)
        {
            if (mText == null) mText = label.text;
            label.text = (item != null) ? item.name : mText;
        }
        if (icon != null)
        {
            icon.enabled = baseItem != null;
            if (baseItem != null) icon.spriteName = baseItem.iconName;
        }
        if (background != null)
        {
            background.color = (baseItem != null) ? baseItem.color : Color.white;
        }
    }
}
