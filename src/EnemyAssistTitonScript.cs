/*
 * Titan helper: reports itself through getSubclass and drops one poop bullet from pooPos each
 * pass, once its local y reaches -174. OnActive, hooked to onActiveEvent that StartMove raises,
 * rearms the shot.
 */
using UnityEngine;

public class EnemyAssistTitonScript : EnemyAssistScript
{
	public GameObject pooPos;

	private bool isFire;

	private int yTarget = -174;
	
	private EnemyAssistTitonScript GetThis() {
		return this;
	}
	
	protected override void Start () {
		getSubclass += GetThis;
		onActiveEvent.AddListener(OnActive);
		
		base.Start();
	}
	
	protected override void Update () {
		base.Update();
		
		if (isActive) {
			// isFire limits the helper to one shot per pass.
			if (transform.localPosition.y >= yTarget && !isFire) {
	            ActivePoop();
	        }
		}
	}
	
	// Poop
	public void ActivePoop() {
        var bullet = EnemyAssistController.Instance.GetPoop();
        bullet.transform.position = pooPos.transform.position;
        Debug.Log("ActivePoop");
        
        EnemyAssistController.Instance.ActivePoop(bullet);

		SoundController.Instance.PlayFirePoop();
		isFire = true;
    }
	
	private void OnActive() {
		isFire = false;
	}
}
