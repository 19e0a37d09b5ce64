/*
 * Finds the nearest TeleporterArea on itself or an ancestor at Awake.
 */
using UnityEngine;

public class TeleporterAreaTrigger : MonoBehaviour
{
    public TeleporterArea Area { get; private set; }

    public void Awake()
    {
        Area = transform.GetComponentInParents<TeleporterArea>();
    }
}
