using UnityEngine;

/// <summary>
/// Centres its object in the parent's UICenterOnChild (a hero card, a shop item).
/// </summary>
public class CenterScript : MonoBehaviour {

	public void Center () {
		transform.parent.GetComponent<UICenterOnChild>().CenterOn(transform);
	}
}
