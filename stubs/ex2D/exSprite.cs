// Stand-in for ex2D's exSprite: a sprite that shows one element of an atlas; keeps the atlas and index it is given.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index = -1;

	public string spriteName { get { return atlas != null && index >= 0 && index < atlas.names.Count ? atlas.names[index] : null; } }

	public void SetSprite(exAtlas _atlas, int _index)
	{
		atlas = _atlas;
		index = _index;
	}
}
