using UnityEngine;
using NorriLix;
using Cloud = NorriLix.Cloud;

public class IAPInfoScript : MonoBehaviour
{
	public UIDragScrollView dragScrollView;
	public CenterScript center;
	
	public UISprite spr;
	public UILabel descriptionLB;
	public UILabel costLB;

	private IAPItem iapItem;

	public void SetInfo(IAPItem _iapItem,UIScrollView _scrollView)
	{
		dragScrollView.scrollView = _scrollView;

		iapItem = _iapItem;

		descriptionLB.text = iapItem.Description;
		costLB.text = iapItem.Price + string.Empty;

		if (_iapItem.Title.ToLower().Contains("money"))
		{
			spr.spriteName = "inapp_silver";
		}
		else if (_iapItem.Title.ToLower().Contains("jewel"))
		{
			spr.spriteName = "inapp_gold";
		}
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{	
	}

	public void Buy()
	{
		if (!CloudControl.IsConnectingInternet)
		{
			return;
		}
		LobbyController.Instance.loadingPanel.SetActive(true);
		IAP.Purchase(iapItem.Id, PurchaseCallback);
	}

	void PurchaseCallback(bool success,string id)
	{
		LobbyController.Instance.loadingPanel.SetActive(false);

		if (success)
		{
			LobbyController.Instance.ShowPopup("Success");

			string[] str = iapItem.Description.Split(' ');

			if (PurchaseController.Instance.CurrentType == PurchaseController.PurchaseType.Jewel)
			{
				CloudControl.Instance.SavePurchasedHistory(TopUIController.Instance.Player.Jewel,int.Parse(str[0]),null);
				TopUIController.Instance.AddJewel(int.Parse(str[0]));
			}
			else
			{
				TopUIController.Instance.AddMoney(int.Parse(str[0]));
			}
			

			Cloud.SaveProfile();
		}
		else
		{
			LobbyController.Instance.ShowPopup("Can't Buy Item");
		}
	}
}
