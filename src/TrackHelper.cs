/*
 * Lays a chain of nodes along the circuit around the CarIA's TargetPoint, easing them there each
 * frame and turning each toward the next; it idles until SetTarget supplies a CarIA with a
 * circuit.
 */
using UnityEngine;

public class TrackHelper : MonoBehaviour {

    public Transform[] nodes;
    public Renderer helperRenderer;

    private Vector3[] nextPosition;
    private CarIA ia;
    private Circuit circuit;

    void Awake() {
        nextPosition = new Vector3[nodes.Length];
    }

    public void SetTarget(CarIA _ia) {

        ia = _ia;
        
        if (ia != null) {
            circuit = ia.hardCircuit;
        }

    }

    void Update() {

        if (ia == null || circuit == null) {
            return;
        }

        for (int i = 0; i < nodes.Length; i++) {
            // Node i follows circuit point TargetPoint + i - 2, so node 2 sits on the target, at
            // the car's height.
            nextPosition[i] = circuit.GetPoint(ia.TargetPoint + i - 2);
            nextPosition[i].y = ia.transform.position.y;
        }

        for (int i = 0; i < nextPosition.Length; i++) {
            nodes[i].position = Vector3.Lerp(nodes[i].position, nextPosition[i], Time.deltaTime * 5);
        }

        nodes[0].rotation = ia.transform.rotation;

        for (int i = 1; i < nodes.Length - 1; i++) {

            Vector3 _delta = nodes[i + 1].position - nodes[i].position;

            nodes[i].rotation = Quaternion.AngleAxis(Mathf.Atan2(-_delta.z, _delta.x) * Mathf.Rad2Deg, Vector3.up);
        }

        nodes[nodes.Length - 1].rotation = nodes[nodes.Length - 2].rotation;

		
	}
}
