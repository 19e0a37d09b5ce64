/********************************
/
/	Sound Management - Version 002
/
/	How 2 Use:
/
/	Init Sounds:
/	
/	SoundManager.AddSound(gameObject, SoundManager.Sounds.Level_Up, SoundManager.CHANNEL_SFX);
/	
/	Play Sound:
/	
/	SoundManager.PlaySound(gameObject.GetComponent<AudioSource>());
/
/
/*******************************/

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SoundManager : MonoBehaviour {
	public const string SOUNDS_FOLDER_NAME = "Sounds";

	public const string CHANNEL_GENERAL = "channel_general";
	public const string CHANNEL_SFX = "channel_sfx";
	
	/// <summary>
	/// Set by Init, which every public static method calls first, so the first call finds or
	/// creates the manager.
	/// </summary>
	public static SoundManager Instance;
	public static GameObject InstanceGameObject;
	
	// This is for assigning channels
	public class AudioAllocation {
		public AudioSource audio;

		private float _volume = 1.0f;
		
		// Used to assign third reference point for dynamic clip loading
		public string clipName = "";
		public string channel;

		/// <summary>
		/// With changedChannelVolume true, newVolume is ignored and the stored base is applied
		/// again; ChangedChannelVolume refreshes all sources this way. A base of 0.5 on the SFX
		/// channel with volumeFX at 0.8 gives 0.4. Unknown channels use the base alone.
		/// </summary>
		public void SetVolume(bool changedChannelVolume = false, float newVolume = 1.0f) {
			float newV = newVolume;
			if(changedChannelVolume) {
				newV = _volume;
			}
			_volume = newV;

			switch(channel) {
			case SoundManager.CHANNEL_GENERAL:
				this.audio.volume = newV * DataManager.Instance.settings.volume;
				break;
			case SoundManager.CHANNEL_SFX:
				this.audio.volume = newV * DataManager.Instance.settings.volumeFX;
				break;
			default:	
				this.audio.volume = newV;
				break;
			}
		}
	}
	
	public enum Sounds
	{
		Engine_Tractor = 0,				// 0		pitch
		Engine_Default = 1,				// 1		pitch
		NOT_IN_USE_0 = 2,
		NOT_IN_USE_1 = 3,
		NOT_IN_USE_2 = 4,
		NOT_IN_USE_3 = 5,
		Background_City = 6,			// 30 sec City
		Background_Industrial = 7,		// 30 sec Industrial
		Background_Farmland = 8,		// 30 sec Farmland
		NOT_IN_USE_4 = 9,
		Background_Loop_2 = 10,			// 42 sec Music
		Background_River = 11,			// 60 sec River
		NOT_IN_USE_5 = 12,
		NOT_IN_USE_6 = 13,
		Chicken = 14,					// 26 sec Farmland
		NOT_IN_USE_7 = 15,
		Nightingale = 16,				// 14 sec Farmland
		Seagulls = 17,					// 22 sec Farmland
		NOT_IN_USE_8 = 18,
		NOT_IN_USE_9 = 19,
		Car_Backwards_Beep = 20,
		Car_Attach_Trailer = 21,
		Windmill = 22,					// 18 sec
		Village = 23,					// only 1 sec
		Wind = 24,						// 10 sec
		Car_Horn_BMW = 25,				// 0.5sec
		Car_Horn_Clio = 26,				// 0.4sec
		Car_Horn_Deliver = 27,			// 1sec
		Car_Horn_Swift = 28,			// 0.4sec
		Car_Crash_Debirs = 29,
		Car_Crash_Light = 30,
		Level_Up = 31,					// 3.45sec
		Truck_Horn = 32,
		Gates_1 = 33,
		Gates_2 = 34,
		Cam_Flash = 35
	};
	
	/// <summary>
	/// Indexed by the Sounds value, so its order must match the enum. Paths are relative to
	/// Resources/Sounds, and dummy_file entries make AddSound return without a clip.
	/// </summary>
	public static string[] soundFileNames = {
		"Truck/Engine/engine_tractor",						// 0		pitch
		"Car/Engine/engine_default",						// 1		pitch
		"dummy_file",
		"dummy_file",
		"dummy_file",
		"dummy_file",
		"Ambient/background_city_short",					// 30 sec City
		"Ambient/background_industrial_short",				// 30 sec Industrial
		"Ambient/background_farmland_short",				// 30 sec Farmland
		"dummy_file",
		"Music/background_loop_2",							// 42 sec Music
		"Ambient/background_river_short",					// 60 sec River
		"dummy_file",
		"dummy_file",
		"Ambient/chicken",									// 26 sec Farmland
		"dummy_file",
		"Ambient/nightingale_short",						// 14 sec Farmland
		"Ambient/seagulls",									// 22 sec Farmland
		"dummy_file",
		"dummy_file",
		"Truck/backwards_beep",
		"Truck/attach_trailer",
		"Ambient/church_bell",								// 18 sec
		"Ambient/church_bell",								// only 1 sec
		"Ambient/church_bell",								// 10 sec
		"Car/Horn/car_horn_bmw",							// BMW
		"Car/Horn/car_horn_clio",							// Clio
		"Car/Horn/car_horn_deliver",						// Deliver
		"Car/Horn/car_horn_swift",							// Swift
		"Car/Crash/car_crash_debris",						// car_crash_debrirs
		"Car/Crash/car_crash_light",						// car_crash_light
		"UI/Player/level_up",								// Level Up
		"Truck/Horn/kenworth_1",							// Truck Horn
		"MISC/gate_1",										// Gates_1
		"MISC/gate_2",										// Gates_2
		"MISC/camera_flash"									// Cam_Flash
	};

	public List<AudioAllocation> audios;
	[HideInInspector]
	public List<AudioClip> clips;
	
	/// <summary>
	/// Init takes the setup branch whenever this is true, even when Instance exists.
	/// </summary>
	public static bool soundFlag = false;
	
	/// <summary>
	/// After setup, calls only prune allocations whose source has been destroyed, which Unity
	/// reports as null. A single rebuild removes every such allocation, so the loop stops after the
	/// first one it finds.
	/// </summary>
	public static void Init() {
		
		if(Instance != null && !soundFlag) {
			// Instance cleaner
			foreach(AudioAllocation alloc in Instance.audios) {
				if(alloc.audio == null) {
					List<AudioAllocation> newArray = new List<AudioAllocation>();
					foreach(AudioAllocation currAlloc in Instance.audios) {
						if(currAlloc.audio != null) {
							newArray.Add(currAlloc);
						}
					}
					Instance.audios = newArray;
					break;
				}
			}
		} else {
			
			// Keeps the first manager found and destroys the game objects of any others; if none
			// is found, it builds a new game object for the manager.
			SoundManager[] ourInstance = (SoundManager[]) FindObjectsOfType(typeof(SoundManager));

			if(ourInstance == null || ourInstance.Length == 0) {
				InstanceGameObject = new GameObject("SoundManager");
				Instance = InstanceGameObject.AddComponent<SoundManager>();
			} else {
				Instance = ourInstance[0];
				InstanceGameObject = Instance.gameObject;
				
				if(ourInstance.Length > 1) {
					for(int i = 1; i < ourInstance.Length; i++) {
						Destroy(ourInstance[i].gameObject);
					}
				}
			}
			
			// Starts with empty lists, so earlier allocations and cached clips are dropped.
			Instance.audios = new List<AudioAllocation>();
			Instance.clips = new List<AudioClip>();
			
			Instance.StartClipCleaner();
		}
	}
	
	// This adds the attached AudioSource component
	public static AudioSource AddSound(GameObject target, SoundManager.Sounds soundfile, string myChannel, Props.AUDIO_PRIORITIES prio = Props.AUDIO_PRIORITIES.DEFAULT) {
		Init();
		
		AudioSource source = target.GetComponent<AudioSource>();
		AudioAllocation alloc = GetAlloc(source);

		if(SoundManager.soundFileNames[(int)soundfile] == "dummy_file") {
			return source;
		}
		
		if(source == null) {
			source = target.AddComponent<AudioSource>() as AudioSource;
			alloc = new AudioAllocation() {
				audio = source
			};
			Instance.audios.Add(alloc);
		} // else it already exists
		
		if(alloc == null) {
			alloc = new AudioAllocation() {
				audio = source
			};
			Instance.audios.Add(alloc);
		}
		
		alloc.channel = myChannel;
		
		// Falls back to the first file name when the value is past the end of the table.
		string soundName = soundFileNames[0];
		if((int)soundfile < soundFileNames.Length) {
			soundName = soundFileNames[(int)soundfile];
		}
		
		source.clip = GetAddClip(soundName);
		
		// Unity priorities run from 0 to 256, and lower values win. DEFAULT maps to 175; other
		// values are used as their number.
		if(prio == Props.AUDIO_PRIORITIES.DEFAULT) source.priority = 175;
		else source.priority = (int)prio;

		source.playOnAwake = false;
		
		alloc.clipName = soundName;
		
		return source;
	}
	
	/// <summary>
	/// Unregistered sources without a clip, such as dummy ones, come back untouched, and other
	/// sources never registered through AddSound give null. A registered source whose clip the
	/// cleaner dropped loads it again. The volume is set on every call, but a source that is
	/// already playing is not restarted, so delay only matters when it starts.
	/// </summary>
	public static AudioSource PlaySound(AudioSource target, float volume = 1.0f, bool repeat = false, float delay = 0.0f) {
		// Ignore dummys
		if(target.clip == null && GetAlloc(target) == null) return target;

		Init();

		AudioAllocation alloc = GetAlloc(target);
		
		if(alloc == null) {
			return null;
		}
		
		
		alloc.SetVolume(false, volume);
		target.loop = repeat;
		
		if(alloc.audio.clip == null) {
			alloc.audio.clip = GetAddClip(alloc.clipName);
		}
		
		if(!alloc.audio.isPlaying) {
			alloc.audio.PlayDelayed(delay);
		}
		
		return target;
	}
	
	public static void SetNewVolume(AudioSource target, float newVolume) {
		Init();

		AudioAllocation alloc = GetAlloc(target);
		if(alloc != null) {
			alloc.SetVolume(false, newVolume);
		}
	}
	
	/// <summary>
	/// Works on any source, registered or not.
	/// </summary>
	public static void PauseSound(AudioSource target) {
		Init();
		
		if(target != null && target.isPlaying) {
			target.Pause();
		}
	}
	
	/// <summary>
	/// Drops the allocation and destroys the AudioSource component at once, leaving its game object
	/// in place.
	/// </summary>
	public static void RemoveSound(AudioSource target) {
		Init();

		Instance.audios.Remove(GetAlloc(target));
		DestroyImmediate(target);
	}
	
	public static void ChangedChannelVolume() {
		Init();
		
		foreach(AudioAllocation alloc in Instance.audios) {
			alloc.SetVolume(true);
		}
	}
	
	/// <summary>
	/// Linear search by reference; returns null for a null or unregistered source.
	/// </summary>
	public static AudioAllocation GetAlloc(AudioSource value) {
		Init();
		
		if(value != null) {
			foreach(AudioAllocation alloc in Instance.audios) {
				if(alloc.audio == value) {
					return alloc;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns a cached clip whose name matches, or else loads Resources/Sounds/name and caches it.
	/// A missing file logs a warning and returns null without caching anything.
	/// </summary>
	public static AudioClip GetAddClip(string name) {
		Init();
		// Respect storage of clips
		string clipName = name.Substring(name.LastIndexOf('/') + 1);
		foreach(AudioClip clip in Instance.clips) {
			if(clip != null && clip.name == clipName) {
				return clip;
			}
		}

		AudioClip newClip = Resources.Load<AudioClip>(SoundManager.SOUNDS_FOLDER_NAME + "/" + name);

		if(newClip == null) {
			Debug.LogWarning("Sound not found: " + SoundManager.SOUNDS_FOLDER_NAME + "/" + name);
		} else {
			Instance.clips.Add(newClip);
		}
		
		return newClip;
	}
	
	public void StartClipCleaner() {
		StartCoroutine(CClipCleaner());
	}
	
	/// <summary>
	/// Every three seconds, for each stopped source that holds a clip, it checks whether any source
	/// is playing a clip of that name. If none is, the clip leaves the cache and is cleared from
	/// every source holding it. A pass stops at the first null or destroyed allocation.
	/// </summary>
	IEnumerator CClipCleaner() {
		while(true) {
			// Works on a snapshot of the list taken at the start of each pass.
			AudioAllocation[] myAllocs = audios.ToArray().Clone() as AudioAllocation[];
			
			foreach(AudioAllocation alloc in myAllocs) {
				if(alloc == null || alloc.audio == null) {
					break;
				}
				
				if(alloc.audio.clip != null && !alloc.audio.isPlaying) {
					// Respect other audio sources which share the clip and can reuse them after it restarts
					bool deleteClip = true;
					string clipName = alloc.audio.clip.name;
					
					foreach(AudioAllocation cmpAlloc in myAllocs) {
						if(cmpAlloc == null || cmpAlloc.audio == null) {
							deleteClip = false;	// prevent delete if the array isnt updated - better relic than cry
							break;
						} else if(cmpAlloc.audio.clip != null && cmpAlloc.audio.clip.name == clipName && cmpAlloc.audio.isPlaying) {
							deleteClip = false;
						}
					}
					
					if(deleteClip) {
						AudioClip clip = clips.Contains(alloc.audio.clip) ? alloc.audio.clip : null;
						
						// It will never delete a clip, if it still references it
						// Only Memory in unused audiosources will get cleaned up
						if(clip != null) {
							// Removes only the first cached entry equal to the clip.
							clips.RemoveRange(clips.IndexOf(clip), 1);
						}
						
						// Clean sources
						foreach(AudioAllocation cmpAlloc in myAllocs) {
							// Every source with a clip of that name loses it, stopped ones
							// included, since none of them is playing.
							if(cmpAlloc.audio.clip != null && cmpAlloc.audio.clip.name == clipName) {
								cmpAlloc.audio.clip = null;
							}
						}
					}
				}
			}
			yield return new WaitForSeconds(3);
		}
	}
}
