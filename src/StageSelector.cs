using UnityEngine;

/// <summary>
/// A track select slot: shows a stage's name and saved state and keeps the index of the stage it
/// starts.
/// </summary>
public class StageSelector : MonoBehaviour
{
	public BravoText nameText;
	public GameObject lockedNode;
	public GameObject completedNode;

	[HideInInspector]
	public int stageIdx;
	[HideInInspector]
	public Blackboard.StageState state;

	public void Set(StagesDef.Stage _stage, Blackboard.StageState _state)
	{
		state = _state;
		nameText.SetKey(_stage.name);
		lockedNode.SetActive(_state == Blackboard.StageState.Locked);
		completedNode.SetActive(_state == Blackboard.StageState.Completed);
	}
}
