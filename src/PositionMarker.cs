/*
 * Shows a child marker object only when it is both enabled by distance and made visible through
 * Show. With autoscaling on, a coroutine polls the truck distance once a second until the truck is
 * within autoscaleStartDist in GPS-scaled units. Update then scales the object from three times
 * its initial size down to its initial size as the truck closes in, and restarts polling once the
 * truck moves away. A second check in Update sets isEnabled from the unscaled distance against
 * 2500.
 */
using UnityEngine;
using System.Collections;

public class PositionMarker : MonoBehaviour {

    public bool doAutoscale = true;
    
    public GameObject marker;
    
    private Transform trans;
    private Transform truckTrans;
    
    private float autoscaleMaxScale = 3f;
    private float autoscaleStartDist = 3.5f;
    private float autoscaleEndDist = 1.5f;
    private float failSaveDistanceMeter = 2500f;
    
    public bool isVisible;
    public bool isEnabled;
    private Vector3 initialScale;
    private bool autoscaling;
    
    void OnEnable()
    {
        // The truck may not exist yet; CheckTruckDistance picks it up later if it appears.
        if (GameManager.Instance.Truck != null) {
            truckTrans = GameManager.Instance.Truck.transform;
        }
    }

    // Use this for initialization
    void Start () {

        if (marker == null)
        {
            // A child named other_sign_trailer is preferred over one named Marker; if neither is
            // found, only this component is removed.
            Transform other_sign_transform = transform.FindChildWithName("other_sign_trailer", System.StringComparison.OrdinalIgnoreCase, true);
            
            if (other_sign_transform != null)
            {
                marker = other_sign_transform.gameObject;
            }
            else
            {
                Transform marker_transform = transform.FindChildWithName("Marker", System.StringComparison.OrdinalIgnoreCase, true);
                if (marker_transform != null)
                {
                    marker = marker_transform.gameObject;
                }
                else
                {
                    Debug.LogWarning("Something is missing in the cargo zone....");
                    Destroy(this);
                    return;
                }
            }
        }

        trans = transform;
        initialScale = trans.localScale;

        if (doAutoscale) {
            // The marker starts hidden until the truck first comes within range.
            isEnabled = false;
            StartCheckDistance();
        }

        updateMarker ();
    }
    
    // Update is called once per frame
    void Update () {
        
        if (truckTrans != null)
        {
            if (autoscaling)
            {
                float distance = Vector3.Distance(truckTrans.position, trans.position) * Props.GPS_KM_FACTOR;
                // Maps distance 1.5 or less to 0 and 3.5 or more to 1; for example, a distance of
                // 2.5 gives (2.5 - 1.5) / 2 = 0.5, so the scale factor is Lerp(1, 3, 0.5) = 2.
                float lerpFactor = Mathf.Clamp(Mathf.Min(distance - autoscaleEndDist, autoscaleStartDist - autoscaleEndDist) / (autoscaleStartDist - autoscaleEndDist), 0f, 1f);
                
                float scaleFactor = Mathf.Lerp(1f, autoscaleMaxScale, lerpFactor);
                
                // Past the start distance, scaling stops, the marker is disabled and polling
                // starts again, with the scale left at its maximum.
                if (distance > autoscaleStartDist)
                {
                    scaleFactor = autoscaleMaxScale;
                    autoscaling = false;
                    isEnabled = false;
                    updateMarker();
                    
                    StartCheckDistance(); // wait for disable condition
                }
                
                trans.localScale = initialScale * scaleFactor;
            }
            
            CheckFailSafeDistance();
        }
    }
    
    public void StartCheckDistance()
    {
        StartCoroutine(CheckTruckDistance());
    }
    
    private IEnumerator CheckTruckDistance()
    {
        float dist = float.PositiveInfinity;
        
        do
        {
            if (GameManager.Instance.Truck != null && truckTrans == null) {
                truckTrans = GameManager.Instance.Truck.transform;
            }
            
            if (truckTrans != null)
            {
                dist = Vector3.Distance(truckTrans.position, trans.position) * Props.GPS_KM_FACTOR;
            }

            // It waits only while the truck is out of range, so a truck already in range ends the
            // coroutine in the same frame it starts.
            if (dist > autoscaleStartDist)
            {
                yield return new WaitForSeconds(1f);
            }
            
        } while (dist > autoscaleStartDist);
        
        autoscaling = true;
        isEnabled = true;
        updateMarker();
    }

    public void Show()
    {
        Debug.Log("PositionMarker enabled");
        isVisible = true;
        updateMarker();
    }
    
    public void Hide()
    {
        Debug.Log("PositionMarker disabled");
        isVisible = false;
        updateMarker();
    }

    void updateMarker () {
        
        if (marker != null && marker.gameObject != null) {
            marker.gameObject.SetActive(isEnabled && isVisible);
        }
    }

    private void CheckFailSafeDistance()
    {
        // Unlike the autoscale checks, this distance is not multiplied by GPS_KM_FACTOR.
        float distance = Vector3.Distance(truckTrans.position, trans.position);
        
        // The flags change only when they disagree with the marker's current active state; because
        // activation also needs isVisible, a hidden marker within range sets isEnabled again every
        // frame.
        if (distance <= failSaveDistanceMeter && !marker.activeInHierarchy)
        {
            isEnabled = true;
            autoscaling = true;
            updateMarker();
        }
        else if (distance > failSaveDistanceMeter && marker.activeInHierarchy)
        {
            isEnabled = false;
            autoscaling = false;
            updateMarker();
        }
    }
}
