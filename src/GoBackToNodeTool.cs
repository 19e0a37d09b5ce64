/*
 * Adds a GoBackToNodeTool to the given object and fills its target and frame delay in one call,
 * returning the new component.
 */
using UnityEngine;

public class GoBackToNodeTool : MonoBehaviour {

	public GameObject target;
	public int frameDelay;

	public static GoBackToNodeTool AttachScript(GameObject _go, GameObject _target, int _frameDelay){
		GoBackToNodeTool _tool = _go.AddComponent<GoBackToNodeTool> ();
		_tool.target = _target;
		_tool.frameDelay = _frameDelay;
		return _tool;
	}
}
