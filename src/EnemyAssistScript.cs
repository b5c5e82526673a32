/*
 * Base for pooled helpers that follow a list of path points. StartMove sets HP and places the
 * helper at the first point, Update interpolates toward each next point, and after the last point
 * InActive parks it and reports to EnemyAssistController. OnDamage lowers HP, shows hit feedback
 * and a scale tween, and kills the helper at zero. The Dok type adds a small vertical bob.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EnemyAssistType {
	Sailormoon,
	Dok
}

public class EnemyAssistScript : MonoBehaviour
{
	public List<GameObject> pointList = new List<GameObject>();
	public EnemyAssistType type;

	// Dok
	public float udSpeed = 2f;
	public Vector3 plusPos = Vector3.zero;

	private int index;
	public float speed = 2f;
	private float degree;
	private float offset;
	
	public float movingTime;
	
	public Vector3 fromPosition;
	public Vector3 plusPosition;
	
	public GameObject nextPathObj;
	
	public delegate object GetSubclassHandle();
	/// <summary>
	/// Subclasses add a handler that returns the instance so FinishRunAssist can cast it. Without
	/// one, InActive reports nothing.
	/// </summary>
	protected GetSubclassHandle getSubclass;

	public TweenScale tweenScale;
	
	public UnityEngine.Events.UnityEvent onDieEvent;
	public UnityEngine.Events.UnityEvent onActiveEvent;
	
	protected int hp;
	protected bool isActive;
	
	protected virtual void Start () {
		
	}

	protected virtual void Update () {
		if (nextPathObj != null) {
			// The segment fraction rises by speed × 0.1 per second. Example: speed 2 gives 0.2 per
			// second, so each segment takes 5 s whatever its length.
			movingTime += (speed *0.1f ) * Time.deltaTime;
			plusPosition = GetPlusPos();
			transform.position = Vector3.Lerp(fromPosition, nextPathObj.transform.position, movingTime) + plusPosition;
		
			if (movingTime >= 1) {
				GetNextPath();
				movingTime = 0;
			}
		}
	}
	
	/// <summary>
	/// The path needs at least two points: the start and the first target.
	/// </summary>
	public void StartMove(List<GameObject> _pointList, int _maxHp) {
		pointList = _pointList;
		hp = _maxHp;
		
		fromPosition = pointList[0].transform.position;

		index = 1;
		nextPathObj = pointList[index];

		movingTime = 0;
		
		isActive = true;
		
		if (onActiveEvent != null) {
			onActiveEvent.Invoke();
		}
	}
	
	/// <summary>
	/// Past the last point the helper becomes inactive; otherwise it heads for the next point.
	/// </summary>
	public void GetNextPath() {
		fromPosition = pointList[index].transform.position;
		
		index++;
		if (index >= pointList.Count) {
			InActive();
		}
		else {
			nextPathObj = pointList[index];
		}
	}
	
	public void InActive() {
		isActive = false;
		nextPathObj = null;
		transform.localPosition = Vector2.up * 10000;
		
		if (getSubclass != null) {
			EnemyAssistController.Instance.FinishRunAssist(getSubclass());
		}
	}
	
	public Vector3 GetPlusPos() {
		if (type == EnemyAssistType.Dok) {
	    		// Vertical bob with amplitude 0.05, following a sine of the accumulated phase.
	    		degree += udSpeed * Time.deltaTime;
				offset = Mathf.Sin(degree);
				plusPos.y = offset * 0.05f;
		}
		else {
			plusPos = Vector3.zero;
		}
		
		return plusPos;
	}

	/// <summary>
	/// Parks the helper and resets its scale without reporting to the controller, unlike InActive.
	/// </summary>
	public void Stop() {
		isActive = false;
		nextPathObj = null;
		transform.localPosition = Vector2.up * 10000;
		
		if (IsInvoking("StopBump")) {
			CancelInvoke("StopBump");
		}

		StopBump();
	}

	public void OnDamage(int dmg) {
		// A helper already shot down takes no more hits, so it dies once.
		if (hp <= 0) {
			return;
		}
		// Each hit restarts the scale tween. The scale resets 1 s after the last hit.
		if (IsInvoking("StopBump")) {
			CancelInvoke("StopBump");
		}
		SoundController.Instance.PlayEnemyAssistSfx(type, EnemySoundType.hit);
		
		hp -= dmg;
		if (hp <= 0) {
			ParticleController.Instance.ShowParticle(ParticleType.MiniDie, gameObject);
			ParticleController.Instance.ShowParticle(ParticleType.PickUpOrMiniDie, gameObject);
			
			hp = 0;
			if (onDieEvent != null) {
				onDieEvent.Invoke();
			}
			
			InActive();
		}
		Invoke("StopBump", 1);
		
		ParticleController.Instance.ShowParticle(ParticleType.MiniHurt, gameObject);

		tweenScale.enabled = true;
		tweenScale.ResetToBeginning();
	}
	
	private void StopBump() {
		Debug.Log("StopBump");
		tweenScale.enabled = false;
		transform.localScale = Vector3.one;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			PlayerController.Instance.OnDamage(SpawnController.Instance.CurrentEnemyData.Bump, gameObject);
		}
	}
}
