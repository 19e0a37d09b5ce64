using UnityEngine;

public class CargoMarker : MonoBehaviour {
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
    }
}
