/*
 * Shield subclass that adds an effect and a radius, 3 by default, used as a distance limit in
 * updateShield.
 */
using UnityEngine;

public class AuraShield : Shield {
	public SpecialEffect auraType;
	public float auraRadius = 3f;

	public override void updateShield () {
		GameObject[] checkObjects = new GameObject[0];
		foreach(GameObject check in checkObjects){
			if(Vector3.Distance(transform.position, check.transform.position) > auraRadius){
				continue;
			}
		}
	}
}
