/*
 * Scrolls a group of bonus items left at BonusStageController's speed while the group is active.
 * When the group passes 0.7 screen widths to the left, or when CollectAll collects its items, it
 * deactivates and hands itself back to the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusGroupManager : MonoBehaviour {

	private bool isActive;

	List<ItemBonusStageScript> itemsList = new List<ItemBonusStageScript>();
	
	public void Active(){
		SetupItemsList();
		foreach (ItemBonusStageScript item in itemsList) {
			item.ResetToNormal();
		}
		isActive = true;
	}

	void Start () {
	}
	
	void FixedUpdate () {
		if(PauseController.Instance.isPause)
			return;
		if(isActive){
			transform.localPosition += Vector3.left * BonusStageController.Instance.bonusGroupSpeed;
			// On a 1280-pixel-wide screen, the group deactivates once its local x drops below
			// -896.
			if(transform.localPosition.x < (-0.7f * Screen.width)){
				InActive();
			}
		}
	}

	public void InActive(){
		isActive = false;
		BonusStageController.Instance.InActiveBonusGroup(this);
	}

	public void CollectAll(){
		foreach (ItemBonusStageScript item in itemsList) {
			item.Collect();
		}
		InActive();
	}

	private void SetupItemsList(){
		// Child items are cached on the first Active only; later calls reuse that list.
		if(itemsList.Count > 0)
			return;
		foreach (ItemBonusStageScript item in gameObject.GetComponentsInChildren<ItemBonusStageScript>()) {
			itemsList.Add(item);
		}
	}
}
