/*
 * Trigger volume that reports the current trailer's cargo collider entering or leaving to the
 * CompanyArea on its parent object, which is passed itself as the argument. Other colliders are
 * ignored, and so is any contact while no trailer exists.
 */
using UnityEngine;

public class CargoZone : MonoBehaviour {

    private CompanyArea companyArea;

    // Use this for initialization
    void Start () {

        companyArea = transform.parent.GetComponent<CompanyArea>();

    }

    void OnTriggerEnter(Collider otherCollider)
    {
        AttachableTrailer tralier = GameManager.Instance.Trailer;
        if (tralier != null && tralier.cargoCollider.Equals(otherCollider))
        {
            companyArea.OnCargoEnterZone(companyArea);
        }
    }

    void OnTriggerExit(Collider otherCollider)
    {
        AttachableTrailer tralier = GameManager.Instance.Trailer;
        if (tralier != null && tralier.cargoCollider.Equals(otherCollider))
        {
            companyArea.OnCargoLeaveZone(companyArea);
        }
    }
}
