/*
 * On click, equips one random item from the first InvDatabase list with random quality and level;
 * nothing happens without an equipment target or with an empty list.
 */
using UnityEngine;

/// <summary>
/// This script shows how to equip a random item when the button is clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityCount = 12;
		int itemID = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[itemID];
		// The random list index is what is passed here as the item ID.
		InvGameItem item = new InvGameItem(itemID, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
