/*
 * Binds the generic item slot to one slot of an InvEquipment, reading the item held there and
 * swapping items through it.
 */
using UnityEngine;

/// <summary>
/// Inventory system's Equipment Slot.
/// Inherit this script to implement custom equipment slot logic, such as preventing the item from being equipped if it's not of the right type.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Database items don't get modified. This property returns the item with its modifications (item level and quality).
	/// </summary>

	override protected InvGameItem observedItem
	{
		get
		{
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	/// <summary>
	/// Replace the current inventory item with the specified item. Returns the item that was replaced (or null).
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the offered item is handed straight back, so nothing is stored and
		// the caller keeps it.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
