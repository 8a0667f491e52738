/*
 * Binds the generic item slot to one index of a UIItemStorage, reading the item held there and
 * swapping items through it.
 */
using UnityEngine;

/// <summary>
/// Inventory system's Storage Slot, showing the item held at one index of a storage container.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Database items don't get modified. This property returns the item with its modifications (item level and quality).
	/// </summary>

	override protected InvGameItem observedItem
	{
		get
		{
			// With no storage assigned, the slot reads as empty.
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Replace the current inventory item with the specified item. Returns the item that was replaced (or null).
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item)
	{
		// Returning the given item when storage is missing refuses the drop, and the item stays
		// with the caller.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
