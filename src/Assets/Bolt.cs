/*
 * Draws an instant beam between two transforms and removes it after a short time. init puts the
 * start at the spawn transform and the end at the target, fires any cluster or chain
 * sub-projectiles from the end, and reports a hit through Weapon.rangedAttackHit when an actor
 * target is set. Update keeps both ends tracking each frame and turns the line renderers on after
 * init. Once half the attack's rateOfFire has passed, it removes the bolt through OnHitGameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bolt : Projectile
{
	public Transform boltStartpoint;
	public Transform boltEndPoint;
	
	public LineRenderer[] lineRenderers;
	
	private float currentBoltTime;
	private bool areLineRenederersEnabled = true;
	
	public override void init( Transform spawnTransform, Vector3 targetLocation, RangedAttack rangedAttack, List<GameObject> previousChainTargets, string[] targetTags )
	{
		this.previousChainTargets = previousChainTargets;
		
		this.spawnTransform = spawnTransform;
		
		this.targetLocation = targetLocation;
		// Sub-projectiles start from the bolt's end point when there is no target transform.
		projectileSpawnpoint = boltEndPoint;
		this.rangedAttack = rangedAttack;
		totalDistanceTravelled = Vector2.zero;
		currentBoltTime = 0;
		
		// The renderers stay hidden until the first Update. The flag is cleared only when the
		// array exists, so Update never loops over a null array.
		if( lineRenderers != null )
		{
			foreach( LineRenderer lineRenderer in lineRenderers )
			{
				lineRenderer.enabled = false;
			}
			areLineRenederersEnabled = false;
		}
		
		// With no spawn transform, the previous start position is kept.
		lastPosition = spawnTransform==null ? lastPosition : spawnTransform.position;
		boltStartpoint.position = lastPosition;
		// The end point prefers the actor's core transform, then targetTransform, then the
		// location passed in.
		if( targetActorScript != null )
		{
			targetLocation = targetActorScript.coreTransform.position;
		}
		else if( targetTransform != null )
		{
			targetLocation = targetTransform.position;
		}
		boltEndPoint.position = targetLocation;
		
		if( rangedAttack.numberOfSubProjectiles > 0 && rangedAttack.subProjectiles != null && rangedAttack.subProjectiles.Length>0 )
		{
			if( rangedAttack.subProjectileType == ESubProjectileType.CLUSTER || rangedAttack.subProjectileType == ESubProjectileType.CHAIN)
			{
				Weapon.FireRangedAttackSubProjectiles( this, rangedAttack, targetTransform==null ? projectileSpawnpoint : targetTransform, targetLocation, gameObject, previousChainTargets, Vector3.zero );
			}
		}
		
		if( targetActorScript != null )
		{
			// The hit direction is the normalized vector from spawnTransform to the actor's core,
			// so spawnTransform must be non-null here.
			Weapon.rangedAttackHit(true, targetActorScript.gameObject, rangedAttack, ((targetActorScript==null ? targetLocation : targetActorScript.coreTransform.position) - spawnTransform.position).normalized);
		}
	}
	
	void Update()
	{
		lastPosition = spawnTransform==null ? lastPosition : spawnTransform.position;
		boltStartpoint.position = lastPosition;
		
		if( targetActorScript != null )
		{
			targetLocation = targetActorScript.coreTransform.position;
		}
		else if( targetTransform != null )
		{
			targetLocation = targetTransform.position;
		}
		boltEndPoint.position = targetLocation;
		
		currentBoltTime += Time.deltaTime;
		// For example, a rateOfFire of 0.4 gives a bolt that lasts about 0.2 seconds.
		if( currentBoltTime > rangedAttack.rateOfFire / 2.0f )
		{
			OnHitGameObject(null, Vector3.zero);
		}
		
		if( !areLineRenederersEnabled )
		{
			foreach( LineRenderer lineRenderer in lineRenderers )
			{
				if( !lineRenderer.enabled )
				{
					lineRenderer.enabled = true;
				}
			}
			areLineRenederersEnabled = true;
		}
	}
	
	/// <summary>
	/// The impact effect spawns at the bolt's own transform. init reads both target fields, so they
	/// are cleared rather than left pointing at the old target.
	/// </summary>
	protected override void OnHitGameObject(GameObject objectHit, Vector3 collisionNormal)
	{
		if( rangedAttack.impactPrefab != null )
		{
			PrefabSpawner.Spawn(rangedAttack.impactPrefab, transform.position, transform.rotation);
		}
		targetTransform = null;
		targetActorScript = null;
		PrefabSpawner.Destroy( gameObject );
	}
}
