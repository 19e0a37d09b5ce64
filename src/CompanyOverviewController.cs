/*
 * An empty MenuBase subclass whose constructor adds nothing.
 */
using UnityEngine;


public class CompanyOverviewController : MenuBase {
	
	public CompanyOverviewController()
	{
	}

}
