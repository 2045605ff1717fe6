using UnityEngine;

/// <summary>
/// An arrow over the car that points along the AI's best direction while active.
/// </summary>
public class DirectionArrow : MonoBehaviour
{
	public GameObject arrow;
	public bool active;
	
	public void ActivateDirectionArrow(bool _active)
	{
		active = _active;
		if(arrow != null)
		{
			arrow.SetActive(_active);
		}
	}
	
	void Update()
	{
		if(!active || arrow == null)
		{
			return;
		}
		CarIA ia = GetComponent<CarIA>();
		if(ia != null)
		{
			Vector3 dir = ia.GetBestDir();
			if(dir != Vector3.zero)
			{
				arrow.transform.rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
