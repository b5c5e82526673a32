/*
 * One inventory card: SetupInfo attaches it to the shared scroll view and shows the sprite named
 * by the item id with an "x" count, clicks report to InventoryController, and UpdateInventory
 * redraws the count.
 */
using UnityEngine;
using NorriLix;
public class InventoryInfoScript : MonoBehaviour
{
	public UIDragScrollView dragScrollView;
	public UIButton bt;
	public UISprite matSpr;
	public UILabel amountLB;

	public InventoryItemData matData;

	public void SetupInfo(InventoryItemData _matData,UIScrollView _scrollView)
	{
		dragScrollView.scrollView = _scrollView;
		matData = _matData;
		matSpr.spriteName = matData.Id;
		amountLB.text = "x" + matData.Amount;
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{	
	}

	public void SelectInventory()
	{
		InventoryController.Instance.SelectItem(this);
	}

	public void UpdateInventory()
	{
		amountLB.text = "x" + matData.Amount;
	}
}
