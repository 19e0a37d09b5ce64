/*
 * Pulses a button by scaling its transform between startScale and endScale, fading its child
 * sprites' alpha in step with the scale. Start caches the original scale and each sprite's alpha,
 * and hooks a press on the child tk2dUIItem to stop pulsing. OnEnable or StartPulse starts a run,
 * and Update eases toward the current target and flips it on arrival. StopPulse, or OnDisable,
 * puts the scale back to the original and the alpha back to full.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonPulsar : MonoBehaviour
{
	Transform           trans;
	Vector3             initialScale;
    private bool        doPulse;
    private float       currentScale;
    private float       targetScale;
    public  bool        autopulse = true;
    public  bool        active = true;
    public  int         maxPulses = 6;
    private int         numPulses;
    [Range(0.3f, 1.0f)]
    public float        startScale = 0.5f;
    [Range(0.5f, 5.0f)]
    public float        endScale = 1.0f;
    private tk2dUIItem  uiitem;
    /// <summary>
    /// Parallel to sprites: entry i is the alpha sprite i had in Start, used as that sprite's
    /// maximum.
    /// </summary>
    private List<float> spritesAlpha = new List<float>();
    tk2dBaseSprite[]    sprites;

    private void Start()
    {
        if (active)
        {
            trans = transform;
            initialScale = trans.localScale;

            uiitem = trans.GetComponentInChildren<tk2dUIItem>();
            if (uiitem != null) 
            {
                uiitem.OnDown += StopPulseByButton;
            } 

            sprites = trans.GetComponentsInChildren<tk2dBaseSprite>();
            foreach (tk2dBaseSprite sprite in sprites)
            {
                spritesAlpha.Add(sprite.color.a);
            }
        }
    }

    private void Update()
    {
        if (active && doPulse)
        {
            // Shrinking toward startScale uses a factor of 12 and growing uses 6, so the
            // contraction runs about twice as fast as the expansion.
            float smoothFactor = targetScale == startScale ? 12.0f : 6.0f;
            currentScale = Mathf.Lerp(currentScale, targetScale, CustomTime.Instance.deltaTime * smoothFactor);

            // Lerp only approaches the target, so the direction flips once within 0.02 of it; each
            // flip counts as one half-pulse.
            if (Mathf.Abs(currentScale - targetScale) < 0.02f)
            {
                targetScale = (targetScale == startScale) ? endScale : startScale;
                numPulses++;
            }

            // With maxPulses = 6 the run stops once numPulses reaches 14, i.e. after 14 flips.
            if (numPulses > maxPulses * 2 + 1)
            {
                StopPulse(false);
            }
            else
            {
                updateElement();
            }
        }
    }

    private void OnEnable()
    {
        if (active && autopulse)
        {
            StartPulse();
        }
    }

    private void OnDisable()
    {
        if (active)
        {
            // A multiplier of 1 restores the cached initialScale, so a disabled button is not left
            // mid-pulse or half-faded.
            currentScale = 1.0f;
            updateElement(true);
        }
    }

    public void StartPulse()
    {
        currentScale = endScale;
        targetScale = startScale;
        doPulse = true;
        numPulses = 0;
        gameObject.SetActive(true);
    }

    private void StopPulseByButton()
    {
        // Passes the current autopulse value so a press keeps that setting, whereas StopPulse's
        // default clears it.
        StopPulse( autopulse);
    }

    public void StopPulse( bool doAutopulse = false)
    {
        autopulse = doAutopulse;
        doPulse = false;
        currentScale = 1.0f;
        updateElement(true);
    }
    
    void updateElement(bool fullAlpha = false)
    {
        // trans is only set in Start when active, so this does nothing before Start or on an
        // inactive pulsar.
        if (trans != null)
        {
            trans.localScale = initialScale * currentScale;

            for (int i = 0; i < sprites.Length; i++)
            {
                tk2dBaseSprite sprite = sprites[i];
                float maxAlpha = spritesAlpha[i];
                // Alpha goes from half at startScale to full at endScale; with start 0.5, end 1
                // and current 0.75 it is max/2 + max/2 * 0.5 = 0.75 of max.
                float alpha = fullAlpha ? maxAlpha 
                                        : maxAlpha / 2.0f + maxAlpha / 2.0f * (currentScale - startScale) / (endScale - startScale);

                Color color = MathUtils.SetAlpha(sprite.color, alpha);
                sprite.color = color;
            }
        }
    }
}
