using UnityEngine;

/// <summary>
/// A BravoText drawn with an ex2D sprite font, for the 2D HUD cameras.
/// </summary>
public class BravoTextEx2D : BravoText
{
}
