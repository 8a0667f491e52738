/*
 * Keeps at most one model instantiated under this transform for its equipment slot, replacing it
 * when a different prefab arrives.
 */
using UnityEngine;

/// <summary>
/// Attachment points are required by the inventory system to have an actual anchor where the item models will get attached.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach a new item game object to this attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab again returns the existing child without re-creating it; a null
		// prefab only destroys the current one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);
			
			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = GameObject.Instantiate(mPrefab, t.position, t.rotation) as GameObject;

				// Make it a child of this object and move it into position
				Transform ct = mChild.transform;
				// Parenting the model and then zeroing its local position and rotation, with unit
				// scale, aligns it exactly to this point whatever the prefab's own transform.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
