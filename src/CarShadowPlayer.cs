/*
 * Shows the player car's shadow only while its roll is within 20 degrees of upright. It also turns
 * the shadow against that roll and uses the inspector values for its x and y angles.
 */
using UnityEngine;

public class CarShadowPlayer : MonoBehaviour
{
    private const float zAngle = 20.0f;
    public Transform carShadowTransform;
    public float xAngle;
    public float yAngle;
    Wheel[] wheels;

    private void Start()
    {
        this.wheels = base.GetComponentsInChildren<Wheel>();
        // With any number of Wheel children other than four, the component disables itself, so
        // Update never runs.
        if (this.wheels.Length != 4)
        {
            base.enabled = false;
            Debug.LogError("The car does not seem to have 4 wheels?!");
            return;
        }
    }

    private void Update()
    {
        carShadowTransform.gameObject.SetActive(transform.localEulerAngles.z < zAngle || transform.localEulerAngles.z > (360.0f - zAngle));
        // Negating z cancels the car's roll: at a roll of 10 degrees the shadow gets -10.
        carShadowTransform.localEulerAngles = new Vector3(xAngle, yAngle, -transform.localEulerAngles.z);
    }
}
