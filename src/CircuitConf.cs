using UnityEngine;

/// <summary>
/// One circuit of a scene: its centre line and the racing lines the AI may follow.
/// </summary>
public class CircuitConf : MonoBehaviour
{
	public Circuit circuit;
	public Circuit[] iaPaths = new Circuit[0];
}
