/*
 * Moves a midground decoration sideways by a fixed whole-number step each frame, picked once in
 * Start. It hands the decoration back to ScreenRobotChickenController.ResetMg once it passes one
 * screen width past the origin.
 */
using UnityEngine;

public class MidgroundRobotChickenScript : MonoBehaviour
{
	public MoveDirection direction;
	public int speed = 2;

	public int minSpeed = 1;
	public int maxSpeed = 5;

	void Start ()
	{
		// Integer Random.Range excludes the maximum, so the defaults give 1 to 4.
		speed = Random.Range (minSpeed, maxSpeed);
	}

	void LateUpdate ()
	{
		if (PauseController.Instance.isPause)
			return;

		if (direction == MoveDirection.LEFT) {
			// The step is per frame, not scaled by deltaTime, so the speed depends on frame rate.
			gameObject.transform.localPosition += Vector3.left * speed;
			if (gameObject.transform.localPosition.x <= Screen.width * -1) {
				ScreenRobotChickenController.Instance.ResetMg (gameObject);
			}
		} else {
			gameObject.transform.localPosition += Vector3.right * speed;
			if (gameObject.transform.localPosition.x >= Screen.width) {
				ScreenRobotChickenController.Instance.ResetMg (gameObject);
			}
		}
	}
}
