/*
 * Deactivates its GameObject waitingTime seconds after each enable. A time of zero or less
 * schedules nothing, and disabling early cancels the pending call.
 */
using UnityEngine;

public class DisableOnTimeScript : MonoBehaviour {
	public float waitingTime;

	void Start () {
	
	}
	
	void Update () {
	
	}

	
	void OnEnable(){
		if (waitingTime > 0)
			Invoke ("DisableObject", waitingTime);
			
	}
	
	void DisableObject(){
		gameObject.SetActive (false);
	}
	
	void OnDisable(){
		if (IsInvoking ("DisableObject"))
			CancelInvoke ("DisableObject");
	}
}
