using UnityEngine;

/// <summary>
/// A tutorial hint (e.g. a pointing hand) placed under the object it points at. Enable and Disable
/// show or hide every hint under a transform.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public GameObject hint;

	public static void Enable(Transform _root)
	{
		Set(_root, true);
	}

	public static void Disable(Transform _root)
	{
		Set(_root, false);
	}

	static void Set(Transform _root, bool _on)
	{
		foreach(Tutorial t in _root.GetComponentsInChildren<Tutorial>(true))
		{
			t.enabled = _on;
			if(t.hint != null)
			{
				t.hint.SetActive(_on);
			}
		}
	}
}
