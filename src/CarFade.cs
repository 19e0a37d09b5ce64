/*
 * Fades a car by swapping its solid model for a transparent one. StartFade hides solid, shows
 * transparent, caches the transparent object's child renderers and sets the direction and starting
 * alpha. ApplyAlpha writes a value into each cached material's _Alpha property, and RestoreFade
 * switches back and clears the state.
 */
using UnityEngine;

public class CarFade : MonoBehaviour
{
    public const float FADE_DURATION = 1f;

    public GameObject solid;
    public GameObject transparent;

    Renderer[] renderers;

    enum Fading
    {
        NONE,
        IN,
        OUT,
    }
    Fading fading = Fading.NONE;

    float alpha = 1f;

    public bool IsFading { get { return fading != Fading.NONE; } }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Only valid between StartFade and RestoreFade, because renderers is null before the first and
    /// after the second.
    /// </summary>
    public void ApplyAlpha(float alpha)
    {
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].material.SetFloat("_Alpha", alpha);
        }
    }

    public void StartFade(bool fadingOut = true)
    {
        solid.SetActive(false);
        transparent.SetActive(true);
        renderers = transparent.GetComponentsInChildren<Renderer>();
        if (fadingOut)
        {
            fading = Fading.OUT;
            alpha = 1f;
        }
        else
        {
            fading = Fading.IN;
            alpha = 0f;
        }
    }

    public void RestoreFade()
    {
        solid.SetActive(true);
        transparent.SetActive(false);
        fading = Fading.NONE;
        renderers = null;
    }
}
