/*
 * One shop entry: SetInfo fills the labels and picks a sprite from the item title, and Buy starts
 * an IAP purchase behind the loading overlay. The purchase callback credits jewels or money,
 * taking the amount from the item description, then saves the profile.
 */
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

		// The title check ignores case and tests "money" first; a title matching neither keeps the
		// prefab's sprite.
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
		// Offline, Buy does nothing and shows no message.
		if (!CloudControl.IsConnectingInternet)
		{
			return;
		}
		LoadingScript.Instance.Show();
		IAP.Purchase(iapItem.Id, PurchaseCallback);
	}

	void PurchaseCallback(bool success,string id)
	{
		LoadingScript.Instance.Hide();
		// The shop also opens in the run (a hire short of jewels), which has no lobby popup or top bar.
		bool inLobby = LobbyController.Instance;
		PlayerProfile player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;

		if (success)
		{
			if (inLobby)
			{
				LobbyController.Instance.ShowPopup("Success");
			}

			// The amount is the description's first space-separated word, so "500 Jewels" credits
			// 500; a non-numeric first word makes int.Parse throw.
			string[] str = iapItem.Description.Split(' ');

			// The currency comes from PurchaseController's current type, not from the item itself.
			if (PurchaseController.Instance.CurrentType == PurchaseController.PurchaseType.Jewel)
			{
				// The history gets the jewel total from before this purchase is added.
				CloudControl.Instance.SavePurchasedHistory(player.Jewel,int.Parse(str[0]),null);
				if (inLobby)
				{
					TopUIController.Instance.AddJewel(int.Parse(str[0]));
				}
				else
				{
					player.Jewel += int.Parse(str[0]);
				}
			}
			else
			{
				if (inLobby)
				{
					TopUIController.Instance.AddMoney(int.Parse(str[0]));
				}
				else
				{
					player.Money += int.Parse(str[0]);
				}
			}
			

			Cloud.SaveProfile();
		}
		else if (inLobby)
		{
			LobbyController.Instance.ShowPopup("Can't Buy Item");
		}
	}
}
