// Stand-in for ex2D's exAtlas: the named elements of a sprite atlas (names only, no texture).
using System.Collections.Generic;

public class exAtlas : UnityEngine.Object
{
	public List<string> names = new List<string>();

	public exAtlas(params string[] _names) { names.AddRange(_names); }

	public int GetIndexByName(string _name) { return names.IndexOf(_name); }
}
