/*
 * Shows the player's materials as a grid of cards and sells a chosen quantity of one for money.
 * Start indexes MaterialConfig by id for unit prices and builds the cards; UpdateInventory
 * reconciles the cards with the profile's list, adding one for each positive amount and destroying
 * it once the amount reaches zero or less. Selecting a card disables its button and enables the
 * sale button. The sale popup steps an amount from 1 up to the stock, priced from the config, and
 * Sale credits the money, lowers the stock, refreshes the grid and saves the profile.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLix;

public class InventoryController : MonoBehaviour
{
	private static InventoryController instance;

	public GameObject inventoryPF;

	public GameObject inventoryPanel;
	public UIScrollView scrollView;
	public UIGrid grid;

	public UIButton saleBT;

	public GameObject salePopupPanel;
	public UISprite matSpr;
	public UILabel saleAmountLB;

	public UIButton saleNextBT;
	public UIButton salePrevBT;
	public UILabel saleCostLB;

	private PlayerProfile player;
	private MaterialConfig matCF;
	/// <summary>
	/// Config material data by id; Add throws if MaterialDataList repeats an id.
	/// </summary>
	private Dictionary<string,MaterialData> idToMaterialDataDic = new Dictionary<string,MaterialData>();
	
	private List<InventoryInfoScript> inventoryList = new List<InventoryInfoScript>();
	/// <summary>
	/// At most one card per item id; inventoryList holds the same cards in creation order.
	/// </summary>
	private Dictionary<string,InventoryInfoScript> idToInventoryInfoDic = new Dictionary<string,InventoryInfoScript>();
	
	private InventoryInfoScript currentInventory;

	private int saleAmount = 1;
	private int saleCost;

	public static InventoryController Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start ()
	{
		player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
		matCF = Local.GetConfig(typeof(MaterialConfig)) as MaterialConfig;

		foreach (MaterialData data in matCF.MaterialDataList)
		{
			idToMaterialDataDic.Add(data.Id,data);
		}

		UpdateInventory();
	}
	
	void Update ()
	{	
	}

	void UpdateInventory()
	{
		foreach (InventoryItemData data in player.InventoryMatList)
		{
			if (data.Amount > 0)
			{
				// Existing cards are not set up again here; their count label is refreshed by
				// InventoryInfoScript.UpdateInventory.
				if (!idToInventoryInfoDic.ContainsKey(data.Id))
				{
					InventoryInfoScript inv = NGUITools.AddChild(grid.gameObject,inventoryPF).GetComponent<InventoryInfoScript>();
					inv.SetupInfo(data,scrollView);
					inventoryList.Add(inv);
					idToInventoryInfoDic.Add(data.Id,inv);
				}
			}
			else if (idToInventoryInfoDic.ContainsKey(data.Id))
			{
				InventoryInfoScript inv = idToInventoryInfoDic[data.Id];
				inventoryList.Remove(inv);
				idToInventoryInfoDic.Remove(data.Id);
				Destroy(inv.gameObject);
			}
		}
		grid.repositionNow = true;
	}

	public void OpenInventory()
	{
		inventoryPanel.SetActive(true);

		// Reopening clears any selection and re-enables that card's button, and selling stays
		// disabled until a card is picked.
		if (currentInventory != null)
		{
			currentInventory.bt.isEnabled = true;
			currentInventory = null;
		}
		saleBT.isEnabled = false;

		UpdateInventory();
	}

	public void SelectItem(InventoryInfoScript _inventory)
	{
		if (currentInventory != null)
		{
			currentInventory.bt.isEnabled = true;
		}

		currentInventory = _inventory;
		// The disabled button marks the chosen card; re-enabling the previous one keeps a single
		// card marked.
		_inventory.bt.isEnabled = false;
		saleBT.isEnabled = true;
	}
	
	public void OpenSalePopup()
	{
		salePopupPanel.SetActive(true);

		// Starts at 1 on every open; hiding the step buttons at each end keeps the amount from 1
		// to the stock.
		saleAmount = 1;
		saleAmountLB.text = saleAmount + string.Empty;
		matSpr.spriteName = currentInventory.matData.Id;

		CheckSaleNextPrevBT();
	}

	public void SaleNextAmount()
	{
		saleAmount++;
		saleAmountLB.text = saleAmount + string.Empty;
		CheckSaleNextPrevBT();
	}
	
	public void SalePrevAmount()
	{
		saleAmount--;
		saleAmountLB.text = saleAmount + string.Empty;
		CheckSaleNextPrevBT();
	}

	void CheckSaleNextPrevBT()
	{
		// Equality is the only stop, so with a stock of 1 both step buttons are hidden.
		if (saleAmount == currentInventory.matData.Amount)
		{
			saleNextBT.gameObject.SetActive(false);
		}
		else
		{
			saleNextBT.gameObject.SetActive(true);
		}

		if (saleAmount == 1)
		{
			salePrevBT.gameObject.SetActive(false);
		}
		else
		{
			salePrevBT.gameObject.SetActive(true);
		}

		ShowPrice();
	}

	void ShowPrice()
	{
		// Unit cost times amount: 3 units at a Cost of 20 gives 60, which Sale then credits.
		saleCost = saleAmount * idToMaterialDataDic[currentInventory.matData.Id].Cost;
		saleCostLB.text = saleCost + string.Empty;
	}

	public void Sale()
	{
		// Uses the saleCost last computed by ShowPrice.
		TopUIController.Instance.AddMoney(saleCost);
		currentInventory.matData.Amount -= saleAmount;
		currentInventory.UpdateInventory();
		if (currentInventory.matData.Amount <= 0)
		{
			// The card goes with its last unit: nothing is chosen, as when the inventory opens.
			currentInventory = null;
			saleBT.isEnabled = false;
		}
		// Runs after the stock change so a card whose listed amount is now zero or less is
		// destroyed.
		UpdateInventory();
		CloseSalePopup();

		Cloud.SaveProfile();
	}

	public void CloseSalePopup()
	{
		salePopupPanel.SetActive(false);
	}

	public void CloseInventory()
	{
		inventoryPanel.SetActive(false);
	}
}
