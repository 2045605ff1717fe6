using UnityEngine;
using Xunit;

public class ButtonTests
{
	[Fact]
	public void ButtonShrinksOnTouchAndFiresOnceItsTweenCompletes()
	{
		TestHost.Reset();
		GameObject go = new GameObject("button");
		BoxCollider box = go.AddComponent<BoxCollider>();
		BoundingBoxButton button = go.AddComponent<BoundingBoxButton>();
		int touches = 0;
		button.onTouch += (BoundingBoxButton _b) => ++touches;
		Engine.Frame();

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
		TestHost.Reset();
		GameObject go = new GameObject("button");
		BoxCollider box = go.AddComponent<BoxCollider>();
		BoundingBoxButton button = go.AddComponent<BoundingBoxButton>();
		int touches = 0;
		button.onTouch += (BoundingBoxButton _b) => ++touches;
		Engine.Frame();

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
