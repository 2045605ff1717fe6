/*
 * Moves an object along a spline at a fixed speed toward a fractional destination and eases the
 * resulting progress. Each frame it snaps the object onto the collider beneath it and turns it to
 * face along the path.
 */
using UnityEngine;

public class PathFollower : MonoBehaviour 
{
    public UniSplineComponent spline;
    public float speed = 1.0f;
    public float dest = 1.0f;
    public Ease.Easing easing;
    public float position;
    
    private BaseSpline.SplineIterator iter;
    
    private void Start()
    {
        if (spline != null)
        {
            SetSpline(spline);
        }
    }
    
    /// <summary>
    /// Must run, from Start or from a caller, before the first Update, which uses spline and iter
    /// without checks.
    /// </summary>
    public void SetSpline(UniSplineComponent _spline)
    {
        spline = _spline;
        iter = spline.Spline.GetIterator();
        iter.SetTransform(spline.transform);
    }
    
    public Vector3 GetDestPos()
    {
        // A separate iterator, so querying the destination leaves the follower's own iter
        // untouched.
        BaseSpline.SplineIterator tmpIter = spline.Spline.GetIterator();
        tmpIter.SetTransform(spline.transform);
        tmpIter.SetOffset(Ease.EaseByType(easing, 0.0f, spline.Spline.Length, dest));
        return tmpIter.GetPosition();
    }
    
    void Update()
    {
        // position is a distance along the spline. With Length 20, dest 0.5 and speed 2 it climbs
        // to 10 in 5 seconds, and the next line turns it back into a 0 to 1 fraction for the
        // easing.
        position = Mathf.MoveTowards(position, spline.Spline.Length * dest, speed * Time.deltaTime);
        iter.SetOffset(Ease.EaseByType(easing, 0.0f, spline.Spline.Length, position / spline.Spline.Length));
        transform.position = iter.GetPosition();
        // Starts 1000 units above and casts straight down, so the ground is found whether the
        // spline lies above or below it.
        Ray ray = new Ray(transform.position + Vector3.up * 1000.0f, -Vector3.up * 2000.0f);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            transform.position = hit.point;
        }
        // If the raycast misses, the world up is used.
        transform.rotation = Quaternion.LookRotation(iter.GetTangent(), hit.collider != null ? hit.normal : Vector3.up);
    }
}
