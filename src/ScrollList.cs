/*
 * A vertical scroll list whose items hang below a generated pivot child, each placed under the
 * previous one by its collider height. Dragging moves the pivot directly and records the last
 * per-frame movement as speed. After release, Update glides on that speed as it decays and springs
 * the pivot back when the content is pulled past the top or the bottom.
 */
using UnityEngine;

public class ScrollList : UIControl
{
    public Transform bottom;

    private Transform pivot;
    private Vector3 pivotOffset;

    /// <summary>
    /// Total height of the items added so far, which is also where the next item is placed.
    /// </summary>
    private float height;
    private bool moving;
    private float speed;
    
    private void Awake()
    {
        // create pivot
        pivot = new GameObject("pivot").transform;
        pivot.transform.parent = transform;
        pivot.transform.position = transform.position;
        pivot.transform.rotation = transform.rotation;
        
        moving = false;
    }

    //------------------------------------------------------------------------/
    // Public Functions
    //------------------------------------------------------------------------/
    public void AddItem(Transform _item)
    {
        _item.parent = pivot;
        _item.position = pivot.position + Vector3.down * height;
        _item.rotation = pivot.rotation;
        // Each item needs a collider; its bounds height sets the spacing.
        height += _item.collider.bounds.size.y;
    }
    
    public void Clear()
    {
        foreach (Transform child in pivot.transform)
        {
            // Destroy takes effect at the end of the frame, so destroying inside the loop does not
            // change the children being iterated.
            Destroy(child.gameObject);
        }
        height = 0.0f;
    }
    
    //------------------------------------------------------------------------/
    // Update
    //------------------------------------------------------------------------/
    public void Update()
    {
        if (!moving)
        {
            // align top
            if (pivot.position.y < transform.position.y)
            {
                speed = 0.0f;
                Vector3 pos = pivot.position;
                pos.y = Mathf.Lerp(pos.y, transform.position.y, Time.deltaTime * 10.0f);
                pivot.position = pos;
            }
            
            // align bottom
            float aux = bottom.position.y + height;
            if (aux < transform.position.y)
            {
                aux = transform.position.y;
            }
            if (pivot.position.y > aux)
            {
                speed = 0.0f;
                Vector3 pos = pivot.position;
                pos.y = Mathf.Lerp(pos.y, aux, Time.deltaTime * 15.0f);
                pivot.position = pos;
            }
            
            // move
            if (speed != 0.0f)
            {
                Vector3 pos = pivot.position;
                pos.y += speed;
                pivot.position = pos;
                speed = Mathf.Lerp(speed, 0.0f, Time.deltaTime * 3.0f);   
            }
        }
    }
    
    //------------------------------------------------------------------------/
    // Input
    //------------------------------------------------------------------------/
    public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
    {
        // Stores the pivot's offset from the list so the content keeps its position relative to
        // the finger while dragging.
        pivotOffset = pivot.position - transform.position;
        moving = true;
        speed = 0.0f;
    }
    
    public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo)
    {
        Vector3 pos = pivot.position;
        // x is kept so the list only moves vertically; this frame's y change becomes the speed
        // that Update uses as momentum after release.
        pos = (_collisionInfo.touchInfo.collPoint + _collisionInfo.touchInfo.uicontrol.relativeHitPosition) + pivotOffset;
        pos.x = pivot.position.x;
        speed = pos.y - pivot.position.y;
        pivot.position = pos;
    }
    
    public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        // Hands control back to Update's springs and momentum.
        moving = false;
    }
    
    public override void OnTouchCancelled()
    {
        moving = false;
    }
}
