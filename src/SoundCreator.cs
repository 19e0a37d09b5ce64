/*
 * Creates and plays one sound on this object when clickHereForInit is set, and Start forces it on,
 * so playback begins on the first Update. Setting the flag again in the Inspector creates another
 * sound.
 */
using System;
using UnityEngine;

public class SoundCreator : MonoBehaviour
{
    public SoundManager.Sounds createThis;
    public bool useUserSettings = false;
    //OPTIONS HAVE TO BE SET AS WELL:
    public bool clickHereForInit = true;
    public float volume = 1.0f;
    public bool isSFX = false;
    public bool isLoop = false;
    public Props.AUDIO_PRIORITIES audioPriority = Props.AUDIO_PRIORITIES.DEFAULT;

    [HideInInspector]
    public AudioSource myAudio;


    void Start()
    {
        clickHereForInit = true;
        // Compares against the enum's member count plus one, e.g. 21 for twenty members, and
        // substitutes Background_Farmland for that value.
        if (createThis == (SoundManager.Sounds)(System.Enum.GetValues(typeof(SoundManager.Sounds)).Length + 1))
        {
            Debug.LogError("A tile ambient SFX is broken [node->deco]::" + createThis);
            createThis = SoundManager.Sounds.Background_Farmland;
        }
    }

    void Update()
    {
        if (clickHereForInit)
        {
            clickHereForInit = false;
            string channel = "channel_general";
            if (isSFX)
            {
                channel = "channel_sfx";
            }

            if (useUserSettings)
            {
                myAudio = SoundManager.AddSound(gameObject, createThis, channel, audioPriority);
                SoundManager.PlaySound(myAudio, volume, isLoop);
            }
            else
            {
                // isSFX is recomputed from the file name only after the channel was chosen, so it
                // affects later runs, not this one.
                isSFX = SoundManager.soundFileNames[(int)createThis].Contains("background");
                myAudio = SoundManager.AddSound(gameObject, createThis, channel, audioPriority);
                SoundManager.PlaySound(myAudio, volume, isLoop);            
            }
        }
    }
}
