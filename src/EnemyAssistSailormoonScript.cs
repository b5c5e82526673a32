/*
 * Sailor and cow helper: reports itself to FinishRunAssist and drops a candy wherever it is shot
 * down.
 */
using UnityEngine;

public class EnemyAssistSailormoonScript : EnemyAssistScript
{
	private EnemyAssistSailormoonScript GetThis() {
		return this;
	}
	
	protected override void Start () {
		getSubclass += GetThis;
		onDieEvent.AddListener(SpawnCandy);
		
		base.Start();
	}
	
	public void SpawnCandy() {
		Debug.Log("SpawnCandy");
		EnemyAssistSpawnItemController.Instance.DropCandy(transform.position);
	}
}
