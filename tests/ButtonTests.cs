using UnityEngine;
using Xunit;

public class ButtonTests
{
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

		InputManager.TouchDown(button, Vector3.zero);
		Engine.Frames(10);
		Assert.True(go.transform.localScale.x < 0.9f);
		InputManager.TouchUp(button, Vector3.zero);
		Assert.Equal(0, touches);
		Engine.Frames(10);

		Assert.Equal(1, touches);
		Assert.True(go.transform.localScale == Vector3.one);
		Assert.True(box.size == Vector3.one);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ButtonPressedTwiceQuicklyFiresTwiceAndKeepsItsColliderSize()
	{
		int touches = 0;
		BoundingBoxButton button = NewButton(() => ++touches);
		GameObject go = button.gameObject;
		BoxCollider box = go.GetComponent<BoxCollider>();

		for(int i = 0; i < 2; i++)
		{
			InputManager.TouchDown(button, Vector3.zero);
			Engine.Frame();
			InputManager.TouchUp(button, Vector3.zero);
		}
		Engine.Frames(10);

		Assert.Equal(2, touches);
		Assert.Equal(2, SoundManager.Instance.played.Count);
		Assert.True(go.transform.localScale == Vector3.one);
		Assert.True(box.size == Vector3.one);
		Assert.Empty(Engine.exceptions);
	}
}
