/*
 * Toggles every child mesh renderer, including those on inactive objects, each time keyToHideOn is
 * released. HideUI writes its argument straight to enabled, so HideUI(true) turns the renderers
 * on. Hidden reports the inverse of that stored flag.
 */
using UnityEngine;

public class UIHider : MonoBehaviour 
{
    public KeyCode  keyToHideOn;
    private bool    enabledRenderers = true;

    private MeshRenderer[] uiRenderer;

    public bool Hidden
    {
        get { return !enabledRenderers; }
        private set {}
    }

    void Update()
    {
        if (Input.GetKeyUp(keyToHideOn))
        {
            HideUI(!enabledRenderers);
        }
    }

    public void HideUI(bool hide)
    {
        // Fetched on every call so renderers added since the last toggle are included.
        uiRenderer = GetComponentsInChildren<MeshRenderer>(true);

        for (int i = 0; i < uiRenderer.Length; i++)
        {
            uiRenderer[i].enabled = hide;
        }

        enabledRenderers = hide;
    }
}
