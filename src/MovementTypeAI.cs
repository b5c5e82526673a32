/*
 * Supplies the offset that EnemyController adds to the path position. "M1" bobs along a sine with
 * amplitude 0.05, "M2" gives none, and any other type keeps the last offset.
 */
using UnityEngine;

public class MovementTypeAI : MonoBehaviour {
	public string mType = "M2";
	public float udSpeed = 2.0f;
	public Vector3 plusPos = Vector3.zero;
	
	private float degree;
	private float offset;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetMovementType(string _mType){
		mType = _mType;
	}
	
	public Vector3 GetPlusPos(){
		if(mType == "M1"){	
			// Example: with udSpeed 2, one bob cycle takes about 3.1 seconds.
			degree += udSpeed * Time.deltaTime;
			offset = Mathf.Sin(degree);					
			plusPos.y = offset * 0.05f;
		}else if(mType == "M2"){
			plusPos = Vector3.zero;
		}
		return plusPos;
	}
}
