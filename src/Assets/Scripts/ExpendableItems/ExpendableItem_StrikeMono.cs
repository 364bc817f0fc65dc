/*
 * Runs an air strike: Deploy marks the player's position with a floor target, plays the strike
 * sound and starts a coroutine that fires sixteen jittered shots from this object toward that
 * marker, then removes both objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpendableItem_StrikeMono : MonoBehaviour
{
	private const float STARTPOS_VARIANCE = 2.0f;
	private const float ENDPOS_VARIANCE = 4.0f;
	private const float SPEED_VARIANCE = 4.0f;

	public GameObject floorTargetPrefab;
	public AudioAndVolume airstrikeSound;
	
	public void Deploy( Actor playerActor )
	{
		GameObject floorTargetInstance = PrefabSpawner.Spawn( floorTargetPrefab, playerActor.transform.position, Quaternion.identity );
		if (airstrikeSound.soundEffect != null)
		{
			Facades<AudioFacade>.Instance.playSFX( airstrikeSound, gameObject.audio );
		}
		// The floor target is passed on as the aim target, and the coroutine destroys it at the
		// end.
		StartCoroutine( DeployCR( playerActor, floorTargetInstance.transform ) );
	}
	
	private System.Collections.IEnumerator DeployCR( Actor playerActor, Transform aimTarget )
	{
		Vector3 baseTargetPosition = aimTarget.position;
		Vector3 baseStrikePos = transform.position;
		Weapon weaponScript = GetComponent<Weapon>();
		float baseSpeed = weaponScript.rangedAttack.projectileSpeed;

		// Timing: 0.5 s lead-in, 0.5 s before each volley of four (at i = 0, 4, 8, 12) and 1.5 s
		// after the last shot, about 4 s in all.
		yield return new WaitForSeconds( 0.5f );
		
		for (int i = 0; i < 16;i++)
		{
			if (i % 4 == 0)
			{
				yield return new WaitForSeconds( 0.5f );
			}
			
			Vector3 targetPosition = baseTargetPosition + new Vector3( Random.Range( -ENDPOS_VARIANCE, ENDPOS_VARIANCE ), 0.0f, Random.Range( -ENDPOS_VARIANCE, ENDPOS_VARIANCE ) );
			// The speed change is written to the weapon's own attack before cloning, so each clone
			// carries it; e.g. a base speed of 30 gives 26 to 34.
			weaponScript.rangedAttack.projectileSpeed = baseSpeed + Random.Range( -SPEED_VARIANCE, SPEED_VARIANCE );

			// Each shot starts within 2 units of the spawn point on x and z and lands within 4
			// units of the marker.
			transform.position = baseStrikePos + new Vector3( Random.Range( -STARTPOS_VARIANCE, STARTPOS_VARIANCE ), 0.0f, Random.Range( -STARTPOS_VARIANCE, STARTPOS_VARIANCE ) );
			transform.LookAt( targetPosition );
			
			RangedAttack rangedAttack = weaponScript.rangedAttack.GetClone();
			rangedAttack.targetTags = playerActor.firingTargetTags;
			Weapon.FireRangedAttack( weaponScript, rangedAttack, aimTarget, targetPosition );
		}
		
		yield return new WaitForSeconds( 1.5f );
		
		PrefabSpawner.Destroy( gameObject );
		PrefabSpawner.Destroy( aimTarget.gameObject );
	}
}
