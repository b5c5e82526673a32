using UnityEngine;

/// <summary>
/// One minion path: from the spawn point through the mid point (if any) to the end point.
/// </summary>
public class PathInfoScript : MonoBehaviour {

	public GameObject spawnPoint;
	public GameObject midPoint;
	public GameObject endPoint;
}
