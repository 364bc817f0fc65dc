/*
 * Draws a continuous beam that follows its spawn transform. Each frame it raycasts forward up to
 * rangedAttack.range and ends the line at the hit point or at full range. It moves one impact
 * effect instance to the hit point and shows it only while something is hit. Damage is limited to
 * one hit per rateOfFire interval. The beam and its impact instance are destroyed when the spawn
 * transform is gone or inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lazer : Projectile
{
	public Transform lazerStartpoint;
	public Transform lazerEndPoint;
	
	public LineRenderer[] lineRenderers;
	
	private GameObject impactPrefabInstance;
	
	private float currentLazerTime;
	private bool canDamage;
	private bool areLineRenederersEnabled = true;
	
	public override void init( Transform spawnTransform, Vector3 targetLocation, RangedAttack rangedAttack, List<GameObject> previousChainTargets, string[] targetTags )
	{
		this.previousChainTargets = previousChainTargets;
		
		this.spawnTransform = spawnTransform;
		
		this.rangedAttack = rangedAttack;
		
		if( lineRenderers != null )
		{
			foreach( LineRenderer lineRenderer in lineRenderers )
			{
				lineRenderer.enabled = false;
			}
			areLineRenederersEnabled = false;
		}
		
		if( rangedAttack.impactPrefab != null )
		{
			impactPrefabInstance = PrefabSpawner.Spawn(rangedAttack.impactPrefab, transform.position, transform.rotation);
		}
	}
	
	void Update()
	{
		// The beam ends as soon as its source is destroyed or deactivated.
		if( spawnTransform == null || !spawnTransform.gameObject.active )
		{
			OnHitGameObject(null, Vector3.zero);
			return;
		}
		
		lazerStartpoint.position = spawnTransform.position;
		
		RaycastHit hit = new RaycastHit();
		bool didHit =
			Physics.Raycast(
				lazerStartpoint.position, 
				spawnTransform.forward.normalized, 
				out hit, 
				rangedAttack.range, 
				Weapon.GetLayerMaskFromLayerForTargetingRaycast( gameObject.layer ) );
		if( didHit )
		{
			lazerEndPoint.position = hit.point;
			// canDamage is cleared after each hit, so at most one hit lands per interval.
			if( canDamage )
			{
				Weapon.rangedAttackHit(true, hit.collider.gameObject, rangedAttack, spawnTransform.forward.normalized);
				
				canDamage = false;
			}
		}
		else
		{
			lazerEndPoint.position = spawnTransform.position + (spawnTransform.forward * rangedAttack.range);
		}
		
		if( impactPrefabInstance != null)
		{
			// SetActive is called only when the visibility needs to change.
			if( impactPrefabInstance.activeInHierarchy != didHit )
			{
				impactPrefabInstance.SetActive( didHit );
			}
			
			if( didHit )
			{
				impactPrefabInstance.transform.position = lazerEndPoint.position;
				// The effect faces back along the beam, toward its start.
				impactPrefabInstance.transform.LookAt(lazerStartpoint.position);
			}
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
		
		currentLazerTime += Time.deltaTime;
		// canDamage starts false, so the first hit waits a full interval. With rateOfFire 0.5, a
		// target in the beam is hit after about 0.5 s and roughly every 0.5 s after that.
		if( currentLazerTime > rangedAttack.rateOfFire )
		{
			currentLazerTime = 0;
			canDamage = true;
		}
	}
	
	protected override void OnHitGameObject(GameObject objectHit, Vector3 collisionNormal)
	{
		PrefabSpawner.Destroy( gameObject );
		if( rangedAttack.impactPrefab != null )
		{
			PrefabSpawner.Destroy(impactPrefabInstance);
		}
	}
}
