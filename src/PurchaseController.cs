/*
 * Builds and pages the in-app purchase panel. Start creates one prefab instance per IAPConfig
 * item. Titles containing "money" in any case go to the money grid and the rest to the jewel grid,
 * each with a list for order and a GameObject map for lookup. Pages are groups of three items.
 * Arrow buttons move by centering an item through MoveToPage, while scroll drags report the
 * centered item through OnCenterFinish, and both paths keep currentPage and arrow visibility in
 * step. The open methods pick the visible grid and reset to page 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorriLix;

public class PurchaseController : MonoBehaviour
{
	public enum PurchaseType {
		Money = 0,
		Jewel
	}

	private static PurchaseController instance;

	public GameObject purchasePF;

	public GameObject purchasePanel;

	public UIScrollView purchaseScrollView;

	public UIGrid purchaseMoneyGrid;

	public UICenterOnChild moneyCenterOnChild;

	public UIGrid purchaseJewelGrid;

	public UICenterOnChild jewelCenterOnChild;

	public UIButton nextPageBT;

	public UIButton prevPageBT;

	/// <summary>
	/// Set by the open methods; MoveToPage and CheckNextPrevBT read it to choose which list and
	/// page count apply.
	/// </summary>
	private PurchaseType currentType;
	private IAPConfig iapCF;

	private List<IAPInfoScript> moneyIAPList = new List<IAPInfoScript>();

	private Dictionary<GameObject, IAPInfoScript> gameObjToMoneyInfoDic = new Dictionary<GameObject, IAPInfoScript>();

	private List<IAPInfoScript> jewelIAPList = new List<IAPInfoScript>();
	
	private Dictionary<GameObject, IAPInfoScript> gameObjToJewelInfoDic = new Dictionary<GameObject, IAPInfoScript>();

	private int maxMoneyPage;

	private int maxJewelPage;
	
	private int currentPage;

	/// <summary>
	/// Set by NextPage so that OnCenterFinish ignores the center event caused by its own
	/// MoveToPage.
	/// </summary>
	private bool isButton;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static PurchaseController Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// 當前購買類型
	/// </summary>
	public PurchaseType CurrentType {
		get {
			return currentType;
		}
	}

	/// <summary>
	/// Unity awake function
	/// </summary>
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Unity start function
	/// </summary>
	void Start()
	{
		iapCF = Local.GetConfig(typeof(IAPConfig)) as IAPConfig;
		// The panel and both grids are made visible while children are added; the panel is moved
		// far off screen at the end of Start.
		purchasePanel.transform.localPosition = Vector2.zero;
		purchaseMoneyGrid.gameObject.SetActive(true);
		purchaseJewelGrid.gameObject.SetActive(true);
		foreach (IAPItem item in iapCF.Items) {
			GameObject parent;
			List<IAPInfoScript> iapList;
			Dictionary<GameObject, IAPInfoScript> gameObjDic;
			if (item.Title.ToLower().Contains("money")) {
				parent = purchaseMoneyGrid.gameObject;
				iapList = moneyIAPList;
				gameObjDic = gameObjToMoneyInfoDic;
			} else {
				parent = purchaseJewelGrid.gameObject;
				iapList = jewelIAPList;
				gameObjDic = gameObjToJewelInfoDic;
			}
			// Each item becomes a new child of its grid, named by its title.
			GameObject iapOBJ = NGUITools.AddChild(parent, purchasePF);
			IAPInfoScript info = iapOBJ.GetComponent<IAPInfoScript>();
			iapOBJ.name = item.Title;
			iapList.Add(info);
			gameObjDic.Add(info.gameObject, info);
			info.SetInfo(item, purchaseScrollView);
		}
		// Requests a relayout of both grids for the new children.
		purchaseJewelGrid.repositionNow = true;
		purchaseMoneyGrid.repositionNow = true;
		// Pages hold 3 items: 7 items give 6/3+1 = 3 pages, 6 give 2.
		maxMoneyPage = (moneyIAPList.Count-1)/3+1;
		// An empty list gives (0-1)/3+1 = 1 page, since integer division truncates toward zero.
		maxJewelPage = (jewelIAPList.Count-1)/3+1;
		// Both scroll views report to the same handler, which tells them apart through the two
		// maps.
		moneyCenterOnChild.onCenter += OnCenterFinish;
		jewelCenterOnChild.onCenter += OnCenterFinish;
		purchasePanel.transform.localPosition = Vector2.up * 10000f;
	}
	
	/// <summary>
	/// Unity update function
	/// </summary>
	void Update()
	{
		
	}

	/// <summary>
	/// Raises the center finish event.
	/// </summary>
	/// <param name="centerObj">Center object.</param>
	private void OnCenterFinish (GameObject centerObj) {
		// Consumes the single center event expected after NextPage.
		if (isButton) {
			isButton = false;
			return;
		}
		if (centerObj == null) {
			return;
		}
		int index = 0;
		int max = 0;
		if (gameObjToMoneyInfoDic.ContainsKey(centerObj)) {
			index = moneyIAPList.IndexOf(gameObjToMoneyInfoDic[centerObj]);
			max = maxMoneyPage;
		} else if (gameObjToJewelInfoDic.ContainsKey(centerObj)) {
			index = jewelIAPList.IndexOf(gameObjToJewelInfoDic[centerObj]);
			max = maxJewelPage;
		} else {
			return;
		}
		// Index 4 gives 4/3+1 = 2; the result is clamped to the page count.
		currentPage = index/3+1;
		if (currentPage == 0) {
			currentPage = 1;
		} else if (currentPage >= max) {
			currentPage = max;
		}
		CheckNextPrevBT();
	}

	/// <summary>
	/// 打開money內購
	/// </summary>
	public void OpenMoneyInApp () {
		// Shows the panel by moving it back to its origin, then resets the scroll so the first
		// item is in view.
		purchasePanel.transform.localPosition = Vector2.zero;
		purchaseJewelGrid.gameObject.SetActive(false);
		purchaseMoneyGrid.gameObject.SetActive(true);
		purchaseScrollView.ResetPosition();
		CheckShowBTPage(maxMoneyPage);
		currentType = PurchaseType.Money;
	}

	/// <summary>
	/// 打開jewel內購
	/// </summary>
	public void OpenJewelInApp () {
		purchasePanel.transform.localPosition = Vector2.zero;
		purchaseJewelGrid.gameObject.SetActive(true);
		purchaseMoneyGrid.gameObject.SetActive(false);
		purchaseScrollView.ResetPosition();
		CheckShowBTPage(maxJewelPage);
		currentType = PurchaseType.Jewel;
	}

	/// <summary>
	/// 關閉內購
	/// </summary>
	public void CloseInApp () {
		purchasePanel.transform.localPosition = Vector2.up * 10000f;
	}

	/// <summary>
	/// 下一頁商品
	/// </summary>
	public void NextPage () {
		isButton = true;
		currentPage++;
		MoveToPage();
		CheckNextPrevBT();
	}

	/// <summary>
	/// 上一頁商品
	/// </summary>
	public void PrevPage () {
		isButton = false;
		currentPage--;
		MoveToPage();
		CheckNextPrevBT();
	}

	/// <summary>
	/// 移動到適應頁數商品
	/// </summary>
	private void MoveToPage () {
		if (currentType == PurchaseType.Money) {
			// Centers the last item of the page, index page*3-1; e.g. page 3 of 7 items would be
			// index 8, past the end, so index 6 is centered instead.
			if (currentPage * 3 -1 >= moneyIAPList.Count) {
				moneyIAPList[moneyIAPList.Count-1].center.Center();
			} else {
				moneyIAPList[currentPage * 3 -1].center.Center();
			}
		} else if (currentType == PurchaseType.Jewel) {
			if (currentPage * 3 -1 >= jewelIAPList.Count) {
				jewelIAPList[jewelIAPList.Count-1].center.Center();
			} else {
				jewelIAPList[currentPage * 3 -1].center.Center();
			}
		}
	}

	/// <summary>
	/// 判斷next和prev是否顯示
	/// </summary>
	private void CheckNextPrevBT () {
		// The first page shows only next; later pages show prev and hide next on the last page.
		if (currentPage == 1) {
			nextPageBT.gameObject.SetActive(true);
			prevPageBT.gameObject.SetActive(false);
		} else {
			prevPageBT.gameObject.SetActive(true);
			if (currentType == PurchaseType.Jewel) {
				if (currentPage == maxJewelPage) {
					nextPageBT.gameObject.SetActive(false);
				} else {
					nextPageBT.gameObject.SetActive(true);
				}
			} else if (currentType == PurchaseType.Money) {
				if (currentPage == maxMoneyPage) {
					nextPageBT.gameObject.SetActive(false);
				} else {
					nextPageBT.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Checks the show BT page.
	/// </summary>
	/// <param name="_maxPage">Max page.</param>
	private void CheckShowBTPage (int _maxPage) {
		// Opening always restarts at page 1; with a single page neither arrow shows.
		currentPage = 1;
		if (_maxPage == 1) {
			nextPageBT.gameObject.SetActive(false);
			prevPageBT.gameObject.SetActive(false);
		} else {
			nextPageBT.gameObject.SetActive(true);
			prevPageBT.gameObject.SetActive(false);
		}
	}
}
