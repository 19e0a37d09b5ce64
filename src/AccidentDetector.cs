/*
 * Turns a collision with enough impact along the contact normal into an accident. Every such
 * accident updates the accident achievements and, when the meter exists, the meter. A harder hit
 * after the tutorial also triggers a fine, which is cargo damage during a started job and a crash
 * otherwise.
 */
using UnityEngine;

public class AccidentDetector : MonoBehaviour 
{
	private FineController _mFineController;

	public float accidentTriggerThreshold = 2.0f;
	public float heavyAccidentTriggerThreshold = 3.0f;

	private FineController mFineController
	{
		get
		{
			// The lookup is cached, but while no FineController exists the scene is searched again
			// on each access.
			if( _mFineController == null )
			{
				_mFineController = GameObject.FindObjectOfType<FineController>();
			}
			return _mFineController;
		}
	}

	public void OnCollisionEnter( Collision value )
	{
		if (value.contacts.Length > 0)
		{
			// The first contact stands for the whole collision.
			Vector3 velocity = value.relativeVelocity;
			
			//Ignore velocity in upwards direction
			velocity *= (1.0f - Mathf.Abs(Vector3.Dot(transform.up, value.contacts[0].normal)));
			
			//Only count velocity towards the normal
			float mag = Mathf.Abs(Vector3.Dot(value.contacts[0].normal, velocity.normalized));

			// A relative velocity of 4 along a sideways normal keeps a factor of 1 and a mag of 1,
			// so 4 passes both thresholds (2 and 3). A floor contact, whose normal equals
			// transform.up, scales the velocity to 0.
			if( (velocity.magnitude*mag) >= this.accidentTriggerThreshold)
			{
				if(
					DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE 
					&& (velocity.magnitude*mag) >= this.heavyAccidentTriggerThreshold)
				{
					if(DataManager.Instance.playerData.currentJob != null && DataManager.Instance.playerData.currentJob.jobState == JobData.JobState.STARTED)
					{
						if(mFineController != null)
							mFineController.TriggerFine( FineController.FINE_TYPE.CARGODAMAGED );
					}
					else
					{
						if(mFineController != null)
							mFineController.TriggerFine( FineController.FINE_TYPE.CRASH );
					}
				}
			
				DataManager.Instance.achievements.CheckAccidents();
				// The != null test uses Unity's destroyed-object check, and ReferenceEquals tests
				// for a true null reference.
				if(AccidentMeter.Instance != null && ReferenceEquals(AccidentMeter.Instance, null) == false)
				{
					DataManager.Instance.achievements.CheckDrivenKilometers(DataManager.Instance.playerData.DrivenKilometers);
					AccidentMeter.Instance.Accident();
				}
			}
		}
	}
}
