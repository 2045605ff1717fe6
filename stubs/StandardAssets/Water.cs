// Stand-in for Unity's standard-assets Water script (reflective/refractive water on a mesh); it only marks the object.
using UnityEngine;

public class Water : MonoBehaviour
{
}
