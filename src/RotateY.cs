/*
 * Turns the object about its Y axis by one degree per second, however fast the frame rate.
 */
using UnityEngine;

public class RotateY : MonoBehaviour {

    Vector3 eulerAngles;
	void Start () {
	
	}
	
	void Update () {
        eulerAngles = transform.eulerAngles;
        eulerAngles.y += 1f * Time.deltaTime;
        transform.eulerAngles = eulerAngles;
	}
}
