/*
 * Scrolls a two-tile background loop and a two-tile foreground loop each frame, and manages a pool
 * of midground decorations. Start picks one random BGList index and uses it for both layers, so
 * FGList needs at least as many entries. The midground group stays active only for index 0.
 * ResetMg moves a decoration from the active list back to the pool. The bonus stage makes the
 * background four times as fast.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenRobotChickenController : MonoBehaviour
{

	static ScreenRobotChickenController instance;
	
	public static ScreenRobotChickenController Instance {
		get {
			return instance;
		}
	}

	public GameObject snowflakeObj;

	public List<Texture> BGList;
	public List<Texture> FGList;

	public GameObject bg1Obj;
	public GameObject bg2Obj;
	public GameObject fg1Obj;
	public GameObject fg2Obj;

	public GameObject mgGroup;
	public GameObject mgSpawnObj;
	private Vector3 mgSpawnPos;
	public GameObject birdMgSpawnObj;
	private Vector3 birdMgSpawnPos;

	GameObject lastMgObj;

	float normalBGSpeed;
	public float bgSpeed = 0.5f;
	public float fgSpeed = 6f;
	public float mgRandomTime = 3f;
	
	List<GameObject> mgList = new List<GameObject> ();
	List<GameObject> activeMgList = new List<GameObject> ();
	
	void Awake ()
	{
		instance = this;
		normalBGSpeed = bgSpeed;
	}

	void Start ()
	{
		mgSpawnPos = mgSpawnObj.transform.localPosition;
		birdMgSpawnPos = birdMgSpawnObj.transform.localPosition;

		// Integer Random.Range(0, Count) gives a valid index from 0 to Count - 1.
		int r = Random.Range (0, BGList.Count);
		bg1Obj.GetComponent<UITexture> ().mainTexture = BGList [r];
		bg2Obj.GetComponent<UITexture> ().mainTexture = BGList [r];
		fg1Obj.GetComponent<UITexture> ().mainTexture = FGList [r];
		fg2Obj.GetComponent<UITexture> ().mainTexture = FGList [r];

		if (r != 0) {
			mgGroup.SetActive (false);
		}
	}
	
	void LateUpdate ()
	{
		if (PauseController.Instance.isPause)
			return;

		// Movement is per frame, not scaled by deltaTime.
		bg1Obj.transform.localPosition += Vector3.left * bgSpeed;
		bg2Obj.transform.localPosition += Vector3.left * bgSpeed;

		// Leapfrog wrap: a tile past -1700 is placed 1699 to the right of its partner. For
		// example, with bg2 at -0.5, bg1 moves to 1698.5.
		if (bg1Obj.transform.localPosition.x <= -1700) {
			bg1Obj.transform.localPosition = bg2Obj.transform.localPosition + Vector3.right * 1699;
		}
		
		if (bg2Obj.transform.localPosition.x <= -1700) {
			bg2Obj.transform.localPosition = bg1Obj.transform.localPosition + Vector3.right * 1699;
		}

		fg1Obj.transform.localPosition += Vector3.left * fgSpeed;
		fg2Obj.transform.localPosition += Vector3.left * fgSpeed;
		
		if (fg1Obj.transform.localPosition.x <= -1700) {
			fg1Obj.transform.localPosition = fg2Obj.transform.localPosition + Vector3.right * 1699;
		}
		
		if (fg2Obj.transform.localPosition.x <= -1700) {
			fg2Obj.transform.localPosition = fg1Obj.transform.localPosition + Vector3.right * 1699;
		}
	}

	void ActiveMg ()
	{
		int r = Random.Range (0, mgList.Count);
		GameObject mgObj = mgList [r];

		// Redraws until the name differs from the last one, so the same decoration does not appear
		// twice in a row.
		if (lastMgObj != null) {
			while (mgObj.name == lastMgObj.name) {
				r = Random.Range (0, mgList.Count);
				mgObj = mgList [r];
			}
		}
		lastMgObj = mgObj;

		mgList.Remove (mgObj);
		activeMgList.Add (mgObj);
		// Names containing mg1PF use the bird spawn point. Each branch picks a random whole y from
		// 0 up to, but not including, that spawn object's y.
		if (mgObj.name.Contains ("mg1PF")) {
			birdMgSpawnPos.y = Random.Range (0, (int)birdMgSpawnObj.transform.localPosition.y);
			mgObj.transform.localPosition = birdMgSpawnPos;
		} else {
			mgSpawnPos.y = Random.Range (0, (int)mgSpawnObj.transform.localPosition.y);
			mgObj.transform.localPosition = mgSpawnPos;
		}
		mgObj.SetActive (true);
	}

	public void ResetMg (GameObject mgObj)
	{
		activeMgList.Remove (mgObj);
		mgList.Add (mgObj);
		mgObj.SetActive (false);
	}

	public void StartBonusStage ()
	{
		snowflakeObj.SetActive (true);
		// Only the background speeds up; the foreground keeps fgSpeed. StopBonusStage restores the
		// speed saved in Awake.
		bgSpeed = normalBGSpeed * 4;
	}

	public void StopBonusStage ()
	{
		snowflakeObj.SetActive (false);
		bgSpeed = normalBGSpeed;
	}
}
