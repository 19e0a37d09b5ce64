/*
 * Shows the shadow only while the car's roll is within 20 degrees of upright, and only while the
 * shadow's parent is active.
 */
using UnityEngine;

public class CarShadowAI : MonoBehaviour
{
    private const float zAngle = 20.0f;
    public Transform carShadowTransform;

    private void Update()
    {
        if (carShadowTransform.parent.gameObject.activeSelf)
        {
            // Euler angles run from 0 to 360, so a roll of 350 counts as upright and a roll of 30
            // does not.
            carShadowTransform.gameObject.SetActive(transform.localEulerAngles.z < zAngle || transform.localEulerAngles.z > (360.0f - zAngle));
        }
    }
}
