/*
 * Represents one truck slot in the garage and raises buy-slot, buy-truck and sell-truck callbacks
 * tagged with slotNum. ShowButton reveals a button and switches its sprite and enabled flag
 * together, so the look always matches whether the item is enabled.
 */
using UnityEngine;

public class GarageMenuSlot : MonoBehaviour
{
	public delegate void GarageMenuAction(int num);

	public GarageMenuAction OnBuySlot;

	public GarageMenuAction OnBuyTruck;

	public GarageMenuAction OnSellTruck;

	public tk2dUIItem buy;

	public tk2dUIItem buyTruck;

	public tk2dUIItem sell;

	public tk2dSprite doorSprite;

	public tk2dTextMesh buyLabel;

	public tk2dTextMesh buyLabelPrice;

	public tk2dTextMesh buyTruckLabel;

	public tk2dTextMesh buyTruckLabelPrice;

	public tk2dTextMesh sellLabel;

	public tk2dTextMesh sellLabelPrice;

	public int slotNum;

	private void Start()
	{
		buy.OnClick += ClickedBuy;
		buyTruck.OnClick += ClickedHire;
		sell.OnClick += ClickedSell;
	}

	/// <summary>
	/// Invoke has no null check, so the owner must assign each delegate before the slot's buttons
	/// can be used.
	/// </summary>
	private void ClickedBuy()
	{
		OnBuySlot.Invoke(slotNum);
	}

	/// <summary>
	/// This handler is attached to the buyTruck button and raises OnBuyTruck.
	/// </summary>
	private void ClickedHire()
	{
		OnBuyTruck.Invoke(slotNum);
	}

	private void ClickedSell()
	{
		OnSellTruck.Invoke(slotNum);
	}

	public void HideButtons()
	{
		buy.gameObject.SetActive(false);
		buyTruck.gameObject.SetActive(false);
		sell.gameObject.SetActive(false);
	}

	/// <summary>
	/// The button is always activated. The enabled flag only picks the sprite and enables or
	/// disables the tk2dUIItem component, and the button needs a tk2dSlicedSprite for that to work.
	/// </summary>
	public void ShowButton(bool enabled, tk2dUIItem button)
	{
		button.gameObject.SetActive(true);
		if (enabled)
		{
			button.GetComponent<tk2dSlicedSprite>().SetSprite("button_square_normal");
			button.enabled = true;
		}
		else
		{
			button.GetComponent<tk2dSlicedSprite>().SetSprite("button_disabled_new");
			button.enabled = false;
		}
	}
}
