/*
 * One gift row in the mailbox: SetupData shows the sender's name, Update fills in the picture once
 * it arrives, and GetItem or GetAllItem accept the gift through the social service. On success the
 * handler adds one energy for a "heart" payload and asks LobbyController to remove the row.
 */
using UnityEngine;
using NorriLix;
using Social = NorriLix.Social;

public class MailControl : MonoBehaviour
{
	public UIDragScrollView dragScrollView;
	public UIButton getButton;
	public UILabel nameLabel;
	public UITexture picTexture;

	private RequestInfo requestInfo;

	private bool hasPicture = false;
	private bool isGetAllItem = false;

	public void SetupData(RequestInfo _requestInfo,UIScrollView mainScrollView)
	{
		requestInfo = _requestInfo;

		dragScrollView.scrollView = mainScrollView;
		nameLabel.text = requestInfo.firstName + " " + requestInfo.lastName;
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{	
		// Polls each frame until the picture is loaded, then stops.
		if (!hasPicture && requestInfo != null && requestInfo.picture != null)
		{
			hasPicture = true;
			picTexture.mainTexture = requestInfo.picture;
		}
	}

	public void GetItem()
	{
		// A single accept shows the loading panel here and the handler hides it; bulk accepts
		// leave it to LobbyController.RemoveGift.
		isGetAllItem = false;
		Social.AcceptGift(requestInfo.requestId,AcceptGiftHandler);
		LobbyController.Instance.loadingPanel.SetActive(true);
	}

	public void GetAllItem()
	{
		Social.AcceptGift(requestInfo.requestId,AcceptGiftHandler);
		isGetAllItem = true;
	}
	
	void AcceptGiftHandler(bool succeeded)
	{
		if (succeeded)
		{
			// The payload match ignores case.
			if (requestInfo.payload.ToLower() == "heart")
			{
				EnergyController.Instance.AddEnergy(1);
			}

			LobbyController.Instance.RemoveGift(this);
		}
		else
		{
			Debug.Log("Can't Accept Gift");
		}
		
		if (!isGetAllItem)
		{
			LobbyController.Instance.loadingPanel.SetActive(false);
		}
	}
}
