/*
 * Shows per-colour bullet counts and points in a panel that slides into view when a count changes
 * and slides back down after a pause.
 */
using UnityEngine;

public class ShowBulletManager : MonoBehaviour {
	private static ShowBulletManager instance;
	public UILabel redAmountLB;
	public UILabel yellowAmountLB;
	public UILabel blueAmountLB;

	public UILabel redPointLB;
	public UILabel yellowPointLB;
	public UILabel bluePointLB;

	public static ShowBulletManager Instance {
		get{ return instance; }
	}

	private void Awake () {
		instance = this;
	}
	
	/// <summary>
	/// Cancelling the pending MoveOut first means repeated counts keep the panel shown; it tweens
	/// in over 0.25 s and leaves 5.25 s after the latest call, 5 s after the tween finishes.
	/// </summary>
	public void ShowAmount(int _amount, EnemyColor _color){
		if(IsInvoking("MoveOut")){
			CancelInvoke("MoveOut");
		}
		if(_color == EnemyColor.blue){
			this.blueAmountLB.text = _amount + "x";
		} else if(_color == EnemyColor.red){
			this.redAmountLB.text = _amount + "x";
		} else if(_color == EnemyColor.yellow){
			this.yellowAmountLB.text = _amount + "x";
		}

		TweenPosition.Begin(this.gameObject, 0.25f, Vector3.zero);
		//WAIT for 5sec
		Invoke("MoveOut", 5.25f);
	}

	private void MoveOut(){
		// Hides by sliding the panel 100 units below its shown position.
		TweenPosition.Begin(this.gameObject, 0.25f, Vector3.down * 100);
	}

	public void ShowPoint(int _rP, int _yP, int _bP){
		this.redPointLB.text = _rP + string.Empty;
		this.yellowPointLB.text = _yP + string.Empty;
		this.bluePointLB.text = _bP + string.Empty;
	}


}
