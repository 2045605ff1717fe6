using UnityEngine;


public class BoundingBoxButton : UIControl 
{
	public delegate void TouchHandler(BoundingBoxButton _button);
	
	public event TouchHandler onTouch = null;
		
	
	
	public AudioClip soundOnClick;
	private BoxCollider boxcollider;
	private Vector3 initialScale;
	
	void Start()
	{
		boxcollider = gameObject.GetComponent<BoxCollider>();
		// Without a collider, one is fitted to the child meshes' combined bounds, which always
		// include the local origin as they start at zero.
		if(!boxcollider)
		{
			//If boxCollider doesn't exist in the current object, 
			//artifically generate a boundingBox that should households all meshes 
			//belonging to this current object
			Bounds bounds =CalculateBoundingBox(transform);
			
			//Create boxCollider based on the artifically generated bounds
			boxcollider = gameObject.AddComponent<BoxCollider>();
			boxcollider.center = (bounds.max + bounds.min) / 2;
			boxcollider.size = bounds.max - bounds.min;
		}

		initialScale = this.transform.localScale;
		
		if(soundOnClick == null)
		{
			soundOnClick = (AudioClip)Resources.Load( "fx/buttonDefault" );
		}
		
		this.initialScale = this.transform.localScale;

	}

	public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
	{		
		Go.to(transform, 0.05f, new GoTweenConfig().scale(this.initialScale * 0.85f));
		// Grows the collider by the inverse of the 0.85 shrink so the world hit area stays put:
		// size 1 becomes about 1.18, times 0.85 is 1.
		boxcollider.size /= 0.85f;

	}

	public override void OnTouchCancelled()
	{
		SoundManager.Instance.Play2DSound(soundOnClick);
		Go.to(transform, 0.05f, new GoTweenConfig().scale(this.initialScale)).setOnCompleteHandler( (AbstractGoTween c) => {});
		// Undoes the touch-down growth; a down not matched by one up or cancel leaves the size
		// off.
		boxcollider.size *= 0.85f;
	}

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{	
		SoundManager.Instance.Play2DSound(soundOnClick);
		
		Go.to(transform, 0.05f, new GoTweenConfig().scale(this.initialScale)).setOnCompleteHandler( (AbstractGoTween c) => {
			if(this.onTouch != null)
				this.onTouch(this);
		});
		
		boxcollider.size *= 0.85f;
	}
	
	public Bounds CalculateBoundingBox(Transform _t)
	{
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter filter in filters)
		{
			// Each mesh's corners are taken into _t's space, so a child offset, turned or scaled is covered.
			Bounds meshBounds = filter.mesh.bounds;
			for(int i = 0; i < 8; i++)
				bounds.Encapsulate(_t.InverseTransformPoint(filter.transform.TransformPoint(meshBounds.min + Vector3.Scale(meshBounds.size, new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1)))));
		}
		
		return bounds;
	}
}
