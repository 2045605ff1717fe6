/*
 * Places a shadow on the car's floor hit, tilted to the floor and turned to the parent's heading,
 * shrinking with height.
 */
using UnityEngine;

public class SimpleCarRaycastShadow : MonoBehaviour {

    public float maxDist;
    public float offset;
    public SimpleCar car;
    public Vector3 originalScale;

    void Start() {
        originalScale = transform.localScale;


    }
    void LateUpdate() {
        if (car.floorHit.distance < maxDist) {

            transform.position = car.floorHit.point + car.floorHit.normal * offset;
            // With maxDist 4, a parent 1 unit above the shadow gives 0.75 of originalScale; out of
            // range, the scale drops to zero.
            transform.localScale = originalScale * (1 - (transform.parent.position.y - transform.position.y) / maxDist);

            Vector3 _forwardNormalized = BravoMaths.VectorProjectionOverPlane(transform.parent.forward, car.floorHit.normal);
            if (_forwardNormalized != Vector3.zero) {
                transform.rotation = Quaternion.LookRotation(_forwardNormalized);
            }

        }
        else {
            transform.localScale = Vector3.zero;
        }
    }
}
