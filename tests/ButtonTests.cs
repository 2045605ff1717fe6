using UnityEngine;
using Xunit;

public class ButtonTests
{
	/// <summary>
	/// Resets the shared world, then builds a button on a unit BoxCollider and forwards onTouch to
	/// the parameterless callback. The single Engine.Frame lets the components start before the
	/// caller touches the button.
	/// </summary>
	static BoundingBoxButton NewButton(System.Action _onTouch)
	{
		TestHost.Reset();
		GameObject go = new GameObject("button");
		go.AddComponent<BoxCollider>();
		BoundingBoxButton button = go.AddComponent<BoundingBoxButton>();
		button.onTouch += (BoundingBoxButton _b) => _onTouch();
		Engine.Frame();
		return button;
	}

	[Fact]
	public void ButtonShrinksOnTouchAndFiresOnceItsTweenCompletes()
	{
		int touches = 0;
		BoundingBoxButton button = NewButton(() => ++touches);
		GameObject go = button.gameObject;
		BoxCollider box = go.GetComponent<BoxCollider>();

		// Ten frames with the finger down are expected to bring the x scale below 0.9.
		InputManager.TouchDown(button, Vector3.zero);
		Engine.Frames(10);
		Assert.True(go.transform.localScale.x < 0.9f);
		InputManager.TouchUp(button, Vector3.zero);
		// TouchUp alone does not run the handler; the count stays 0 until the next ten frames let
		// the release finish.
		Assert.Equal(0, touches);
		Engine.Frames(10);

		Assert.Equal(1, touches);
		Assert.True(go.transform.localScale == Vector3.one);
		// The collider is checked as well as the scale, so the shrink must leave the BoxCollider's
		// size at one.
		Assert.True(box.size == Vector3.one);

		// Without a collider, one is fitted around the child meshes where they stand.
		GameObject bare = new GameObject("bare"), mesh = new GameObject("mesh");
		mesh.transform.parent = bare.transform;
		mesh.transform.localPosition = new Vector3(4, 0, 0);
		mesh.transform.localScale = Vector3.one * 2;
		mesh.AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
		bare.AddComponent<BoundingBoxButton>();
		Engine.Frame();
		// The expected box spans x 0 to 5: the unit mesh bounds scaled by 2 at x 4 cover 3 to 5,
		// and the box also reaches the button's own origin. On y and z it covers -1 to 1, which
		// gives a size of 2.
		Assert.True(bare.GetComponent<BoxCollider>().center == new Vector3(2.5f, 0, 0));
		Assert.True(bare.GetComponent<BoxCollider>().size == new Vector3(5, 2, 2));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ButtonPressedTwiceQuicklyFiresTwiceAndKeepsItsColliderSize()
	{
		int touches = 0;
		BoundingBoxButton button = NewButton(() => ++touches);
		GameObject go = button.gameObject;
		BoxCollider box = go.GetComponent<BoxCollider>();

		// Two press-release pairs only one frame apart, so the second press arrives while the
		// first release is still running.
		for(int i = 0; i < 2; i++)
		{
			InputManager.TouchDown(button, Vector3.zero);
			Engine.Frame();
			InputManager.TouchUp(button, Vector3.zero);
		}
		Engine.Frames(10);

		// Both touches must still fire and play one sound each, and the scale and collider must
		// end at one.
		Assert.Equal(2, touches);
		Assert.Equal(2, SoundManager.Instance.played.Count);
		Assert.True(go.transform.localScale == Vector3.one);
		Assert.True(box.size == Vector3.one);
		Assert.Empty(Engine.exceptions);
	}
}
