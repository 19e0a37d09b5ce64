/*
 * Holds inspector references to a truck's cockpit model and truck model objects.
 */
using UnityEngine;

public class TruckParts : MonoBehaviour
{
    public GameObject CockpitModel;
    public GameObject TruckModel;
}
