/*
 * Enables the teleport button and shows its renderers only while GameManager has a current company
 * area, checking every frame. The button and the child renderers are fetched in OnEnable, so
 * children added later are picked up on the next enable.
 */
using UnityEngine;

public class TelePorToDestinationEnabler : MonoBehaviour
{

    tk2dUIItem teleportButton;
    MeshRenderer[] spriteMeshrenderer;

    void OnEnable()
    {
        teleportButton = GetComponent<tk2dUIItem>();
        spriteMeshrenderer = GetComponentsInChildren<MeshRenderer>();
    }
	
	void Update () 
    {
        if ( GameManager.Instance.CurrentCompanyArea != null)
        {
            UpdateButton(true);
        }
        else
        {
            UpdateButton(false);
        }
    }

    void UpdateButton(bool enabled)
    {
        teleportButton.enabled = enabled;
        // Renderers are switched together with the input so a disabled button is also invisible.
        for (int i = 0; i < spriteMeshrenderer.Length; i++) 
        {
            spriteMeshrenderer[i].enabled = enabled;
        }
    }
}
