using UnityEngine;

/// <summary>
/// Describes how a HUD screen slides: each item comes in from hiddenOffset (local) to where it
/// stands, one after another every gap seconds. TRN2Utils.CreateHUDGuideAnims builds the flows.
/// Without items, the object's direct children slide.
/// </summary>
public class HUDGuide : MonoBehaviour
{
	public Transform[] items = new Transform[0];
	public Vector3 hiddenOffset = new Vector3(0f, -20f, 0f);
	public float duration = 0.3f;
	public float gap = 0.05f;

	public Transform[] GetItems()
	{
		if(items.Length > 0)
		{
			return items;
		}
		Transform[] children = new Transform[transform.childCount];
		for(int i = 0; i < children.Length; i++)
		{
			children[i] = transform.GetChild(i);
		}
		return children;
	}
}
