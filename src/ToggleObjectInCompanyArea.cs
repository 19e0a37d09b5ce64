/*
 * Hides this object while the truck is inside the enclosing CompanyArea and shows it again when
 * the truck leaves.
 */
using UnityEngine;

public class ToggleObjectInCompanyArea : MonoBehaviour {
	
	CompanyArea companyArea;
	
	void OnEnable()
	{
		companyArea = GetComponentInParent<CompanyArea>();
		
		// There is no unsubscribe on disable. That is why Activate can still reach this object
		// after Deactivate has disabled it.
		if(companyArea != null) {
			companyArea.OnTruckEnter -= Deactivate;
			companyArea.OnTruckLeave -= Activate;
			companyArea.OnTruckEnter += Deactivate;
			companyArea.OnTruckLeave += Activate;
		}
	}
	
	void OnDestroy()
	{
		if(companyArea != null) {
			companyArea.OnTruckEnter -= Deactivate;
			companyArea.OnTruckLeave -= Activate;
		}
	}
	
	void Activate(CompanyArea companyArea) {
		gameObject.SetActive(true);
	}
	
	void Deactivate(CompanyArea companyArea) {
		gameObject.SetActive(false);
	}
}
