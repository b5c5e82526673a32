/*
 * Keeps a power-up button's id and amount, shows the amount on a label, and on click opens that
 * id's detail in PowerUpController.
 */
using UnityEngine;

public class PowerUpBTInfo : MonoBehaviour {

	public UIButton bt;

	public UILabel amountLB;

	public string id;

	public int amount;

	public void SetAmount (int _amount) {
		amount = _amount;
		amountLB.text = amount + string.Empty;
	}

	void Start () {
	
	}

	void Update () {
		
	}

	public void ClickButton () {
		PowerUpController.Instance.SetShowDetail(id, bt);
	}
}
