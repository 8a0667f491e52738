/*
 * Equips this GameObject once at start. Each ID in itemIDs is looked up in InvDatabase, wrapped in
 * a new InvGameItem with random quality and level, and passed to an InvEquipment component, which
 * is added if absent.
 */
using UnityEngine;

/// <summary>
/// This script shows how you can populate a player's items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equipment = GetComponent<InvEquipment>();

			if (equipment == null)
			{
				equipment = gameObject.AddComponent<InvEquipment>();
			}

			int qualityCount = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(itemID, baseItem);

					// Random.Range with ints excludes the upper bound, so quality falls between 0
					// and 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equipment.Equip(item);
				}
				else
				{
					Debug.LogWarning("Can't resolve the item ID of " + itemID);
				}
			}
		}

		// Runs on every path, so the component removes itself after one pass, even when there are
		// no IDs.
		Destroy(this);
	}
}
