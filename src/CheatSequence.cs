/*
 * Watches left and right button clicks (0 and 1) against a fixed pattern and, on a full match,
 * sets unlocked, plays a level-up sound and activates target. sequenceIdx is the index of the last
 * matched element, so the next expected value is sequence[sequenceIdx + 1]. A gap of more than 5
 * real-time seconds between clicks throws away any progress.
 */
using UnityEngine;

public class CheatSequence : MonoBehaviour
{
    public int[]                sequence = new int[6] { 0, 1, 0, 1, 0, 1 }; // 0 is left, 1 is right
    /// <summary>
    /// -1 means nothing matched yet, so the first click is compared with sequence[0].
    /// </summary>
    private int                 sequenceIdx = -1;
    public bool                 unlocked = false;
    public tk2dUIItem           leftButton;
    public tk2dUIItem           rightButton;
    public GameObject           target;
    private float               lastTime;


    void Start()
    {
        // Real time keeps running when time scale changes, so the timeout still holds while the
        // game is paused or slowed.
        lastTime = Time.realtimeSinceStartup;

        if (leftButton) { leftButton.OnClick += ClickedLeftButton; }
        if (rightButton) { rightButton.OnClick += ClickedRightButton; }
    }

    public void ClickedLeftButton()
    {
        AddToSequence(0);
    }

    public void ClickedRightButton()
    {
        AddToSequence(1);
    }

    public void AddToSequence( int value)
    {
        float currentTime = Time.realtimeSinceStartup;
        if ((currentTime - lastTime) > 5.0f)
        {
            // oh oh - to long to click the next button - reset
            sequenceIdx = -1;
        }

        // With the default {0,1,0,1,0,1} and idx 2, a 0 where 1 is expected matches sequence[0]
        // and gives idx 0; a 1 where 0 is expected resets to -1.
        if (sequence[sequenceIdx + 1] == value)
        {
            sequenceIdx += 1;

            // sequence complete!!
            if (sequenceIdx == sequence.Length - 1)
            {
                unlocked = true;
                // Reset so the pattern can be entered again.
                sequenceIdx = -1;
                Bingo();
            }
        }
        else if (sequence[0] == value)
        {
            // wrong value but first value, include new cycle
            sequenceIdx = 0;
        }
        else
        {
            // just start over
            sequenceIdx = -1;
        }

        Debug.Log("CheatSequence: " + sequenceIdx + "  value: " + value + "  time: " + (currentTime - lastTime));

        // Updated on every click, so the timeout measures the gap between consecutive clicks
        // rather than the whole entry.
        lastTime = currentTime;
    }

    public void Bingo()
    {
        SoundManager.PlaySound(SoundManager.AddSound(Camera.main.gameObject, SoundManager.Sounds.Level_Up, "channel_sfx", Props.AUDIO_PRIORITIES.DEFAULT), 0.88f, false);
        
        Debug.Log("CheatSequence: activate target");
        if (target != null)
        {
            target.SetActive(true);
        }
    }
}
