/*
 * Scrolls two background pieces left by bgSpeed units every frame, independent of frame time. When
 * a piece reaches x <= -1700 it is placed 1700 units to the right of the other, so two 1700-wide
 * pieces loop endlessly.
 */
using UnityEngine;

public class ScreenMoveController : MonoBehaviour
{
		public GameObject bg1Obj;
		public GameObject bg2Obj;
		public float bgSpeed = 0.5f;
		// Use this for initialization
		void Start ()
		{
	
		}
	
		void LateUpdate ()
		{
				bg1Obj.transform.localPosition += Vector3.left * bgSpeed;
				bg2Obj.transform.localPosition += Vector3.left * bgSpeed;

				if(bg1Obj.transform.localPosition.x <= -1700)
				{
						bg1Obj.transform.localPosition = bg2Obj.transform.localPosition + Vector3.right * 1700;
				}

				if(bg2Obj.transform.localPosition.x <= -1700)
				{
						bg2Obj.transform.localPosition = bg1Obj.transform.localPosition + Vector3.right * 1700;
				}
		}
}
