/*
 * Keeps a ground plane only where no terrain lies beneath it: every frame it casts a ray straight
 * down from 1000 units above and destroys its own object if the ray hits layer 9. Autoposition
 * moves the object to the nearest CompanyArea and drops it onto the layer 9 surface there.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropPlanePreventer : MonoBehaviour {
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        CheckIfNeeded();
    }
    
    private void CheckIfNeeded() {
        
        // The object is on layer 9 itself, so it is moved to layer 0 for the cast to keep the ray
        // from hitting it, then put back.
        gameObject.layer = 0;

        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position + Vector3.up * 1000f, Vector3.down), out hit, Mathf.Infinity, 1 << 9)) {
            
            Debug.Log("Terrain found, bye bye");
            
            Deactivate();
        }

        gameObject.layer = 9;
    }

    public void Autoposition() {
        
        List<CompanyArea> lst = new List<CompanyArea>(FindObjectsOfType<CompanyArea>());
        
        if (lst == null || lst.Count < 1) {

            Debug.LogError("No company area found!");
            return;
        }
        
        // Squared distances skip the square root and still pick the same nearest area.
        float shortestDistanceSqrt = float.MaxValue;
        
        CompanyArea closestArea = null;

        foreach (CompanyArea area in lst) {
            
            float distanceSqrt = (area.transform.position - transform.position).sqrMagnitude;
            if (distanceSqrt < shortestDistanceSqrt) {
                
                shortestDistanceSqrt = distanceSqrt;
                closestArea = area;
            }
        }
        
        if (closestArea != null) {
            
            transform.position = closestArea.transform.position;
            gameObject.layer = 0;
            RaycastHit hit;
            if (Physics.Raycast(transform.position + Vector3.up * 1000f, Vector3.down, out hit, Mathf.Infinity, 1 << 9)) {
                
                // The 0.005 lift keeps the plane just above the hit surface.
                transform.position = hit.point + Vector3.up * 0.005f;
            } else {
                Debug.LogError("Can't ground plane via raycast - check Layers!");
            }
            
            gameObject.layer = 9;
        }
    }
    
    public void Deactivate()
    {
        Destroy(gameObject);
    }
}
