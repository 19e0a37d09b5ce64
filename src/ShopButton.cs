using UnityEngine;

/// <summary>
/// Add this to an object with a tk2dButton to be shown by the ShopMenuIAP to set the underlying IAP ID in its collider
/// </summary>
public class ShopButton : MonoBehaviour 
{
	public IAPDB.IIDs ShopID;
}
