/*
 * Trigger on a truck's hitch that tells a nearby AttachableTrailer when it may be coupled and when
 * it no longer may. Entering the trigger marks the trailer attachable only if every check passes,
 * and leaving clears that mark. Both events do nothing while the controller already has a trailer
 * attached.
 */
using UnityEngine;

public class TrailerHitch : MonoBehaviour
{
	/// <summary>
	/// Found once in Start through GetComponentInParents; while it is null, every trigger event is
	/// ignored.
	/// </summary>
	TrailerController trailerController;

	void Start ()
	{
		// get the trailer controller
		trailerController = transform.GetComponentInParents<TrailerController>();
	}

	void OnTriggerEnter (Collider other)
	{
		// if we don't find the TrailerController or a trailer is already attached, we just return
		if (trailerController == null || trailerController.trailerAttached)
			return;

		// get the attachable trailer of the other collider
		AttachableTrailer attachableTrailer = other.transform.GetComponentInParents<AttachableTrailer>();

		if (attachableTrailer != null     // if other is not an attachableTrailer, there is nothing to do
			&& !attachableTrailer.isAttached // not already attach to an other hitch
			&& attachableTrailer.canAttach  // the trailer is correctly tunned
			&& trailerController.canAttach(attachableTrailer.hitch) 
			)
		{
			// we can attached the trailer to the trailer controller
			attachableTrailer.CanAttach ();
		}
	}

	void OnTriggerExit (Collider other)
	{
		// if we don't find the TrailerController or a trailer is already attached, we just return
		if (trailerController == null || trailerController.trailerAttached)
			return;
		
		// get the attachable trailer of the other collider
		AttachableTrailer attachableTrailer = other.transform.GetComponentInParents<AttachableTrailer>();
		
		// Unlike entry, exit skips the controller's canAttach check, so the mark set on entry is
		// cleared without asking the controller again.
		if (attachableTrailer != null     // if other is not an attachableTrailer, there is nothing to do
		    && !attachableTrailer.isAttached // not already attach to an other hitch
		    && attachableTrailer.canAttach  // the trailer is correctly tunned
		    )
		{
			// the trailer can no longer be attached to the trailer controller
			attachableTrailer.CanNotAttach ();
		}
	}

}
