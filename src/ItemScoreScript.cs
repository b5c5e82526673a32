/*
 * Shows or hides a drop item by moving it and its parent to the origin, or by moving it 100000
 * units up.
 */
using UnityEngine;

public class ItemScoreScript : MonoBehaviour
{
	public ItemScoreScript ()
	{
	}

	public void Active ()
	{
		transform.parent.localPosition = Vector3.zero;
		transform.localPosition = Vector3.zero;
	}

	public void Hide ()
	{
		transform.localPosition = Vector3.up * 100000f;
	}
}
