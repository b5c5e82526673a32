/*
 * Shows and hides a loading overlay by moving its transform between the origin and a far upward
 * offset, reached through a static instance set in Awake.
 */
using UnityEngine;

public class LoadingScript : MonoBehaviour
{
	private static LoadingScript instance;
	public Transform trf;

	public static LoadingScript Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
		trf.localPosition = Vector3.up * 100000;
	}
	
	public void Show()
	{
		trf.localPosition = Vector3.zero;
	}
	public void Hide()
	{
		trf.localPosition = Vector3.up * 100000;
	}
}
