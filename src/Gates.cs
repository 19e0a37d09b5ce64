/*
 * Opens a pair of animated gate leaves when the player's truck enters the trigger, and plays them
 * backwards to close when it leaves. Every entry plays a gate sound. The open flag is changed only
 * when the left gate's clip is started. OnEnable uses that flag to snap both animations to their
 * fully open end.
 */
using UnityEngine;

public class Gates : MonoBehaviour {
	public string gate_1;
	public string gate_2;
	
	public Animation gateL;
	public Animation gateR;
	
	private AudioSource audioSource;

	int secretCount;
	bool open;

	// Use this for initialization
	void Awake() {
		secretCount = 0;
		// The AudioSource is added at runtime with linear rolloff, so the prefab needs no audio
		// component of its own.
		audioSource = transform.gameObject.AddComponent<AudioSource>();
		audioSource.rolloffMode = AudioRolloffMode.Linear;
	}
	
	//When gate is activated should reset to open!
	void OnEnable() {
		if(open) {
			Debug.Log("Gate is open!!!!!!!!");
			gateL[gate_1].normalizedTime = 1;
			gateR[gate_2].normalizedTime = 1;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.Equals(GameManager.Instance.Truck) == false) {
			return;
		}
		
		// Counting starts at 0 and goes up after every entry. The 46th entry finds 45 and plays
		// Gates_2, then the count restarts at 1. After that, every 45th entry plays Gates_2.
		if (secretCount == 45) {
			SoundManager.PlaySound (
				SoundManager.AddSound(transform.gameObject, SoundManager.Sounds.Gates_2, 
				"channel_sfx", Props.AUDIO_PRIORITIES.SFX_PRIORITY_NPC), 1f);
			secretCount = 0;
		} else {
			SoundManager.PlaySound (
				SoundManager.AddSound(transform.gameObject, SoundManager.Sounds.Gates_1, 
				"channel_sfx", Props.AUDIO_PRIORITIES.SFX_PRIORITY_NPC), 1f);
		}
		secretCount += 1;

		if (gateL != null) {
			// A normalizedTime of 1 means the opening clip has already finished, so it is not
			// replayed. A speed of 1 turns a clip that is still closing forward again. Play is
			// called only when nothing is playing, so a running clip reverses where it is.
			if (gateL[gate_1].normalizedTime != 1) {
				gateL[gate_1].speed = 1;
				if (!gateL.isPlaying) {
					gateL.Play(gate_1);
					open = true;
				}
			}
		}
		
		if (gateR != null) {
			if (gateR[gate_2].normalizedTime != 1) {
				gateR[gate_2].speed = 1;
				if (!gateR.isPlaying) {
					gateR.Play(gate_2);
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.gameObject.Equals(GameManager.Instance.Truck) == false) {
			return;
		}
		
		if (gateL != null) {
			// A negative speed plays the opening clip backwards. When the clip is idle, its time
			// is first set to the end so the reverse run starts from fully open.
			gateL[gate_1].speed = -1;
			if (!gateL.isPlaying) {
				gateL[gate_1].normalizedTime = 1;
				gateL.Play(gate_1);
				open = false;
			}
		}
		
		if (gateR != null) {
			gateR[gate_2].speed = -1;
			if (!gateR.isPlaying) {
				gateR[gate_2].normalizedTime = 1;
				gateR.Play(gate_2);
			}
		}
	}
}
