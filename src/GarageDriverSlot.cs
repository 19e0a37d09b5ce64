/*
 * Represents one driver slot in the garage and turns clicks on its three buttons into callbacks
 * that carry the slot's number. The owner assigns the three GarageMenuAction delegates and then
 * shows buttons through the Activate methods. Each Activate method sets a localized label and
 * activates one button. Blink and StopBlinking start and stop the pulse animation on whichever
 * buttons are currently visible.
 */
using UnityEngine;

public class GarageDriverSlot : MonoBehaviour
{
	public delegate void GarageMenuAction(int num);

	/// <summary>
	/// Each handler below calls Invoke on its delegate without a null check, so the owner must
	/// assign all three delegates before any button can be clicked.
	/// </summary>
	public GarageMenuAction OnBuySlot;

	public GarageMenuAction OnHireDriver;

	public GarageMenuAction OnShowDriver;

	public tk2dSprite doorSprite;

	public tk2dSprite doorPlayerSprite;

	public GameObject closedDoor;

	public GUIButton buySlotButton;

	public tk2dUIItem hireDriverButton;

	public tk2dUIItem showDriverButton;

	public tk2dTextMesh buySlotButtonLabel;

	public tk2dTextMesh buySlotButtonPrice;

	public tk2dTextMesh hireDriverButtonLabel;

	public tk2dTextMesh showDriverButtonLabel;

	[HideInInspector]
	public DriverData driverData;

	public int slotNum;

	/// <summary>
	/// Subscribes in Start rather than in Init, so the click wiring exists even if Init is never
	/// called.
	/// </summary>
	private void Start()
	{
		buySlotButton.OnClick += ClickedBuy;
		hireDriverButton.OnClick += ClickedHire;
		showDriverButton.OnClick += ClickedShow;
	}

	/// <summary>
	/// Only stores the driver. ActivateShow also sets driverData, so either call leaves the slot
	/// bound to a driver.
	/// </summary>
	public void Init(DriverData driver)
	{
		driverData = driver;
	}

	private void ClickedBuy()
	{
		OnBuySlot.Invoke(slotNum);
	}

	private void ClickedHire()
	{
		OnHireDriver.Invoke(slotNum);
	}

	private void ClickedShow()
	{
		OnShowDriver.Invoke(slotNum);
	}

	/// <summary>
	/// Hides all three buttons, typically before exactly one is re-shown by an Activate method.
	/// </summary>
	public void HideButtons()
	{
		buySlotButton.gameObject.SetActive(false);
		hireDriverButton.gameObject.SetActive(false);
		showDriverButton.gameObject.SetActive(false);
	}

	public void ActivateShow(DriverData driver)
	{
		driverData = driver;
		showDriverButtonLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Garage.Button.ShowDriver");
		showDriverButton.gameObject.SetActive(true);
	}

	public void ActivateHire()
	{
		hireDriverButtonLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Garage.Button.HireDriver");
		hireDriverButton.gameObject.SetActive(true);
	}

	public void ActivateBuySlot(int price)
	{
		buySlotButtonLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Garage.Button.BuySlot");
		buySlotButtonPrice.text = SettingData.BuildCurrencyString(price);
		buySlotButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// The buy button is a GUIButton, so its tk2dUIItem is fetched with GetComponent. If that
	/// component is missing, the null check in the helper skips it.
	/// </summary>
	public void Blink()
	{
		ActivateButtonPulsar(buySlotButton.GetComponent<tk2dUIItem>());
		ActivateButtonPulsar(hireDriverButton);
		ActivateButtonPulsar(showDriverButton);
	}

	public void StopBlinking()
	{
		DectivateButtonPulsar(buySlotButton.GetComponent<tk2dUIItem>());
		DectivateButtonPulsar(hireDriverButton);
		DectivateButtonPulsar(showDriverButton);
	}

	private void ActivateButtonPulsar(tk2dUIItem uiItem)
	{
		// Only active buttons pulse, so buttons hidden by HideButtons are skipped. Each active
		// item must carry a ButtonPulsar component, otherwise GetComponent returns null and the
		// call throws.
		if (!(uiItem == null) && uiItem.gameObject.activeInHierarchy)
		{
			uiItem.GetComponent<ButtonPulsar>().StartPulse();
		}
	}

	private void DectivateButtonPulsar(tk2dUIItem uiItem)
	{
		if (!(uiItem == null) && uiItem.gameObject.activeInHierarchy)
		{
			// Passing false to StopPulse applies to every item, so all three buttons are stopped
			// in the same way.
			uiItem.GetComponent<ButtonPulsar>().StopPulse(false);
		}
	}
}
