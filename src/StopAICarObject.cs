/*
 * Reports AI cars entering and leaving this trigger. The AI controller is looked up on the parent
 * of the entering collider, and this object's own collider is added to that controller on enter
 * and removed on exit.
 */
using UnityEngine;

public class StopAICarObject : MonoBehaviour 
{

	void OnTriggerEnter(Collider _col)
	{
        if (_col.transform.parent != null)
        {
            SplineCarAIController aiController = _col.transform.parent.GetComponent<SplineCarAIController>();

            if (aiController != null)
            {
                aiController.AddColliderDetected (this.collider);
            }
        }
	}

	void OnTriggerExit(Collider _col)
	{
        if (_col.transform.parent != null)
        {
            SplineCarAIController aiController = _col.transform.parent.GetComponent<SplineCarAIController>();

            if (aiController != null)
            {
                aiController.RemoveColliderDetected(this.collider);
            }
        }
	}
}
