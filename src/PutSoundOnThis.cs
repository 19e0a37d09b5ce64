/*
 * An Inspector-driven sound test: picking an option in Option makes the next Update run the
 * matching SoundManager call once and reset Option. It uses this object's AudioSource or the one
 * Make_New_Sound creates.
 */
using UnityEngine;

public class PutSoundOnThis : MonoBehaviour
{
    /// <summary>
    /// Debugging sound...
    /// </summary>
    public enum DebugSoundOptions
    {
        Select_An_Option_Here,
        Make_New_Sound,
        Play_Sound,
        Set_New_Volume,
        Pause_Sound,
        Update_Channel_Volumes,
        Delete_Old_Sound,
    }
    public DebugSoundOptions Option;
    private AudioSource mySource;
    public float Volume = 0.5f;

    void Update()
    {
        if (Option == DebugSoundOptions.Select_An_Option_Here)
            return;
        // Picks up an existing AudioSource lazily; actions that need one do nothing while none is
        // found or made.
        if (mySource == null && GetComponent<AudioSource>() != null)
            mySource = GetComponent<AudioSource>();

        switch (Option)
        {
            case DebugSoundOptions.Make_New_Sound: mySource = SoundManager.AddSound(gameObject, GetRandomSound(), "channel_sfx", Props.AUDIO_PRIORITIES.DEFAULT);
                break;
            case DebugSoundOptions.Play_Sound: if (mySource != null) SoundManager.PlaySound(mySource, Volume, true);;
                break;
            case DebugSoundOptions.Set_New_Volume: if (mySource != null) SoundManager.SetNewVolume(mySource, Volume);
                break;
            case DebugSoundOptions.Pause_Sound: if (mySource != null) SoundManager.PauseSound(mySource);
                break;
            case DebugSoundOptions.Update_Channel_Volumes: SoundManager.ChangedChannelVolume();
                break;
            case DebugSoundOptions.Delete_Old_Sound: if (mySource != null) SoundManager.RemoveSound(mySource);
                break;
        }

        // Resetting makes each choice a single action rather than one per frame.
        Option = DebugSoundOptions.Select_An_Option_Here;
    }

    public SoundManager.Sounds GetRandomSound()
    {
        // Unity's integer Random.Range excludes the maximum, so this yields Sounds values 0 to 4.
        return (SoundManager.Sounds)(Random.Range(0, 5));
    }
}
