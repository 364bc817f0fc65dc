/*
 * Flies a spawned projectile along the path chosen by its RangedAttack's locomotion and resolves
 * its impact. init must run before the first Update: it stores the attack, target and tags, binds
 * the steering table and sets the launch velocity. Each Update steers, applies gravity for arcs,
 * moves, ends the flight on range or on falling past the target height, and tests tagged objects
 * within collision distance. Every ending goes through OnHitGameObject, which spawns effects,
 * deals splash and direct damage, fires sub-projectiles and despawns the projectile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : ProjectileSpawner
{
	protected delegate void UpdateProjectile();

	/// <summary>
	/// Lowest vertical launch speed allowed for LINE; init scales the whole velocity to meet it.
	/// </summary>
	private const float MAX_FALL_SPEED = -7f;

	private const float COLLISION_DISTANCE = 1f;

	private const float COLLISION_DISTANCE_SQUARED = 1f;

	public const float INVINCIBLE_TIME = 0f;

	/// <summary>
	/// Update indexes this by the integer value of rangedAttack.locomotion, so entry order must
	/// follow the enum and cover every value used.
	/// </summary>
	protected Projectile.UpdateProjectile[] updateMethods;

	protected RangedAttack rangedAttack;

	protected bool doUseGravity;

	protected bool doDestroyHomingTarget;

	/// <summary>
	/// Homing only: a child aimed at the target each frame, whose rotation is the goal the
	/// projectile eases toward.
	/// </summary>
	protected Transform targetingGyro;

	protected Transform targetTransform;

	protected float squaredRange;

	protected Vector3 startLocation;

	protected Vector3 targetLocation;

	protected Vector3 currentVelocity;

	protected Vector3 lastPosition;

	/// <summary>
	/// Sum of absolute X and Z steps, kept per axis and compared as a length against range; 3 units
	/// of X and 4 of Z give 5.
	/// </summary>
	protected Vector2 totalDistanceTravelled;

	protected float distanceTravelled;

	protected float invincibleTime;

	protected Transform spawnTransform;

	protected Actor targetActorScript;

	protected List<GameObject> previousChainTargets;

	protected List<GameObject> targetList = new List<GameObject>();

	protected string[] targetTags;

	private List<GameObjectAndDistance> targetsCollidedWith = new List<GameObjectAndDistance>();

	public AudioAndVolume[] impactSounds;

	/// <summary>
	/// Storing the transform first lets homing follow the moving target instead of a temporary
	/// point; the aim point is the Actor's aim target if there is one, else the transform's
	/// position.
	/// </summary>
	public virtual void init(Transform spawnTransform, Transform targetTransform, RangedAttack rangedAttack, List<GameObject> previousChainTargets, string[] targetTags)
	{
		this.targetTransform = targetTransform;
		this.targetActorScript = targetTransform.gameObject.GetComponent<Actor>();
		this.init(spawnTransform, (!(this.targetActorScript == null)) ? this.targetActorScript.getAimTarget(null, 1f, 5f).position : targetTransform.position, rangedAttack, previousChainTargets, targetTags);
	}

	/// <summary>
	/// Must run before the first Update, which reads rangedAttack and updateMethods; resets
	/// per-flight state and sets the launch velocity.
	/// </summary>
	public virtual void init(Transform spawnTransform, Vector3 targetLocation, RangedAttack rangedAttack, List<GameObject> previousChainTargets, string[] targetTags)
	{
		this.targetLocation = targetLocation;
		this.previousChainTargets = previousChainTargets;
		this.spawnTransform = spawnTransform;
		this.rangedAttack = rangedAttack;
		this.targetTags = targetTags;
		this.totalDistanceTravelled = Vector2.zero;
		// Update's collision test measures from here, and this projectile is the spawner for its
		// sub-projectiles.
		this.projectileSpawnpoint = base.transform;
		this.startLocation = base.transform.position;
		this.squaredRange = rangedAttack.range * rangedAttack.range;
		this.invincibleTime = Projectile.INVINCIBLE_TIME;
		this.updateMethods = new Projectile.UpdateProjectile[]
		{
			new Projectile.UpdateProjectile(this.updateLine),
			new Projectile.UpdateProjectile(this.updateArc),
			new Projectile.UpdateProjectile(this.updateLine),
			new Projectile.UpdateProjectile(this.updateHoming),
			new Projectile.UpdateProjectile(this.updateLine)
		};
		this.doUseGravity = false;
		this.doDestroyHomingTarget = false;
		this.lastPosition = base.transform.position;
		ERangedAttackLocomotion eRangedAttackLocomotion = rangedAttack.locomotion;
		if (eRangedAttackLocomotion != ERangedAttackLocomotion.LINE)
		{
			if (eRangedAttackLocomotion != ERangedAttackLocomotion.ARC)
			{
				if (eRangedAttackLocomotion != ERangedAttackLocomotion.HOMING)
				{
					if (eRangedAttackLocomotion == ERangedAttackLocomotion.RANDOM)
					{
						float yaw = base.transform.eulerAngles.y;
						// Uniform yaw offset in [-variation, +variation]: variation 10 and a
						// random value of 0.75 give 15 - 10, or +5 degrees.
						yaw += rangedAttack.degreesOrDistanceVariation * 2f * UnityEngine.Random.value - rangedAttack.degreesOrDistanceVariation;
						base.transform.eulerAngles = new Vector3(base.transform.eulerAngles.x, yaw, base.transform.eulerAngles.z);
						this.currentVelocity = base.transform.forward * rangedAttack.projectileSpeed;
					}
				}
				else
				{
					this.targetingGyro = new GameObject().transform;
					this.targetingGyro.position = base.transform.position;
					this.targetingGyro.parent = base.transform;
					if (this.targetTransform == null)
					{
						// With no transform to follow, a temporary one is placed at the target
						// location and flagged for removal when the projectile ends.
						this.targetTransform = new GameObject().transform;
						this.targetTransform.name = "tempHomingTarget";
						this.targetTransform.position = targetLocation;
						this.doDestroyHomingTarget = true;
					}
				}
			}
			else
			{
				this.doUseGravity = true;
				// Ballistic launch with flight time t = distance / speed: v = displacement / t -
				// 0.5 * gravity * t. A level target 10 away at speed 10 with gravity (0, -9.81, 0)
				// gives t = 1 and 4.905 added upward.
				float flightTime = Vector3.Distance(targetLocation, base.transform.position) / rangedAttack.projectileSpeed;
				Vector3 velocity = targetLocation - base.transform.position;
				velocity /= flightTime;
				velocity += 0.5f * -Physics.gravity * flightTime;
				this.currentVelocity = velocity;
			}
		}
		else
		{
			Vector3 velocity = base.transform.forward * rangedAttack.projectileSpeed;
			if (Projectile.MAX_FALL_SPEED > velocity.y)
			{
				// Dividing by velocity.y / -7 rescales the vector so y becomes exactly -7: a
				// straight-down launch at speed 20 gives (0, -20, 0) / 2.857, or (0, -7, 0).
				velocity /= velocity.y / Projectile.MAX_FALL_SPEED;
			}
			this.currentVelocity = velocity;
		}
	}

	private void Update()
	{
		this.updateMethods[(int)this.rangedAttack.locomotion]();
		if (this.doUseGravity)
		{
			this.currentVelocity += Time.deltaTime * Physics.gravity;
		}
		base.transform.position += Time.deltaTime * this.currentVelocity;
		if (this.rangedAttack.locomotion != ERangedAttackLocomotion.ARC)
		{
			this.totalDistanceTravelled += new Vector2(Mathf.Abs(this.lastPosition.x - base.transform.position.x), Mathf.Abs(this.lastPosition.z - base.transform.position.z));
			this.lastPosition = base.transform.position;
			if (this.totalDistanceTravelled.sqrMagnitude > this.squaredRange)
			{
				// Out of range ends the flight as a hit on nothing, so splash, sub-projectiles and
				// despawn still happen.
				this.OnCollisionEnter(null);
				return;
			}
		}
		else if (this.currentVelocity.y < 0f && base.transform.position.y < this.targetLocation.y)
		{
			// Arcs end once falling below the target's height; requiring a falling velocity keeps
			// a launch from below the target from ending at once.
			this.OnCollisionEnter(null);
			return;
		}
		this.targetsCollidedWith.Clear();
		this.targetList.Clear();
		PrefabSpawner.FindGameObjectsWithTags(this.targetTags, ref this.targetList);
		// Tagged objects within COLLISION_DISTANCE of the projectile count as hits; the first
		// entry returned is the object hit.
		this.targetsCollidedWith = SortList.GetTargetsInRange(this.targetList, this.projectileSpawnpoint.gameObject, Projectile.COLLISION_DISTANCE);
		if (this.targetsCollidedWith.Count > 0)
		{
			this.OnHitGameObject(this.targetsCollidedWith[0].objectInQuestion);
		}
	}

	private void updateLine()
	{
		base.transform.LookAt(base.transform.position + this.currentVelocity);
	}

	private void updateArc()
	{
		base.transform.LookAt(base.transform.position + this.currentVelocity);
	}

	private void updateHoming()
	{
		// Roll is zeroed so the goal rotation carries only yaw and pitch.
		this.targetingGyro.LookAt(this.targetTransform);
		Vector3 eulerAngles = this.targetingGyro.eulerAngles;
		eulerAngles.z = 0f;
		this.targetingGyro.eulerAngles = eulerAngles;
		// Turn rate is deltaTime times degreesOrDistanceVariation, or aimingAccuracy when that is
		// zero; a rate of 2 at 60 frames per second covers about 3% of the remaining turn each
		// frame.
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, this.targetingGyro.rotation, Time.deltaTime * ((this.rangedAttack.degreesOrDistanceVariation == 0f) ? this.rangedAttack.aimingAccuracy : this.rangedAttack.degreesOrDistanceVariation));
		this.currentVelocity = base.transform.forward * rangedAttack.projectileSpeed;
	}

	private void OnCollisionEnter(Collision collision)
	{
		this.OnHitGameObject((!(collision == null)) ? collision.gameObject : null);
	}

	private void OnHitGameObject(GameObject objectHit)
	{
		this.OnHitGameObject(objectHit, Vector3.zero);
	}

	protected virtual void OnHitGameObject(GameObject objectHit, Vector3 collisionNormal)
	{
		// While invincible, hits pass through except on the default or scenery layer, which
		// despawn with no damage or effects.
		if (this.invincibleTime > 0f)
		{
			if (objectHit != null && (objectHit.layer == 0 || objectHit.layer == Weapon.SCENERY_LAYER))
			{
				PrefabSpawner.Destroy(base.gameObject);
				if (this.doDestroyHomingTarget && this.targetTransform != null)
				{
					UnityEngine.Object.Destroy(this.targetTransform.gameObject);
				}
			}
		}
		else
		{
			if (this.rangedAttack.impactPrefab != null)
			{
				PrefabSpawner.Spawn(this.rangedAttack.impactPrefab, base.transform.position, Quaternion.identity);
			}
			float largestRadius = Mathf.Max(this.rangedAttack.primaryDamageRadius, this.rangedAttack.secondaryDamageRadius);
			if (largestRadius > 0f)
			{
				List<GameObject> candidates = new List<GameObject>();
				candidates.AddRange(PrefabSpawner.FindGameObjectsWithTag(this.rangedAttack.targetTags));
				for (int i = 0; i < candidates.Count; i++)
				{
					if (candidates[i] == null)
					{
						// RemoveAt shifts later items down, so i steps back to re-check the same
						// slot.
						candidates.RemoveAt(i);
						i--;
					}
					else
					{
						Actor actor = candidates[i].GetComponent<Actor>();
						if (actor == null || actor.IsDead)
						{
							candidates.RemoveAt(i);
							i--;
						}
					}
				}
				// The loop below stops at the first candidate beyond the largest radius, which
				// relies on ascending distance order.
				List<GameObjectAndDistance> sortedCandidates = SortList.SortListByDistance(candidates, base.gameObject, true);
				float squaredLargestRadius = Mathf.Pow(largestRadius, 2f);
				float squaredPrimaryRadius = Mathf.Pow(this.rangedAttack.primaryDamageRadius, 2f);
				float squaredSecondaryRadius = (this.rangedAttack.secondaryDamageRadius != 0f) ? Mathf.Pow(this.rangedAttack.secondaryDamageRadius, 2f) : 0f;
				for (int j = 0; j < sortedCandidates.Count; j++)
				{
					if (sortedCandidates[j].squareDistanceToObject >= squaredLargestRadius)
					{
						break;
					}
					if (sortedCandidates[j].squareDistanceToObject < squaredPrimaryRadius)
					{
						// Inside the primary radius: primary hit, with the direction from the
						// blast to the target.
						Weapon.rangedAttackHit(true, sortedCandidates[j].objectInQuestion, this.rangedAttack, (sortedCandidates[j].objectInQuestion.transform.position - base.transform.position).normalized);
					}
					else if (sortedCandidates[j].squareDistanceToObject < squaredSecondaryRadius && (this.rangedAttack.primaryDamageRadius > 0f || objectHit == null || objectHit != sortedCandidates[j].objectInQuestion))
					{
						// Between the radii: secondary hit. With primary 2 and secondary 5, a
						// target 3 away has squared distance 9, not under 4 but under 25. With no
						// primary radius, the object hit directly is skipped here since it takes a
						// primary hit below.
						Weapon.rangedAttackHit(false, sortedCandidates[j].objectInQuestion, this.rangedAttack, (sortedCandidates[j].objectInQuestion.transform.position - base.transform.position).normalized);
					}
				}
			}
			if (objectHit != null)
			{
				Actor hitActor = objectHit.GetComponent<Actor>();
				if (hitActor != null && !hitActor.IsDead)
				{
					if (this.doDestroyHomingTarget)
					{
						// The temporary homing target is dropped and the hit actor becomes the
						// target handed to sub-projectiles.
						UnityEngine.Object.Destroy(this.targetTransform.gameObject);
						this.doDestroyHomingTarget = false;
					}
					this.targetTransform = hitActor.gameObject.transform;
					// A direct primary hit applies only without a primary splash radius; otherwise
					// primary damage comes from the splash pass.
					if (this.rangedAttack.primaryDamageRadius <= 0f)
					{
						Weapon.rangedAttackHit(true, hitActor.gameObject, this.rangedAttack, this.currentVelocity);
					}
				}
				if (this.rangedAttack.impactPrefab == null && ResourceLoader.Instance.hitFxPrefab != null)
				{
					PrefabSpawner.Spawn(ResourceLoader.Instance.hitFxPrefab, base.transform.position, Quaternion.identity);
				}
			}
			if (this.rangedAttack.numberOfSubProjectiles > 0 && this.rangedAttack.subProjectiles != null && this.rangedAttack.subProjectiles.Length > 0)
			{
				if (this.rangedAttack.subProjectileType == ESubProjectileType.CLUSTER || this.rangedAttack.subProjectileType == ESubProjectileType.CHAIN)
				{
					if (this.rangedAttack.subProjectileType == ESubProjectileType.CLUSTER)
					{
						// Pitch is zeroed so cluster sub-projectiles spread from a level heading.
						Vector3 eulerAngles = base.transform.eulerAngles;
						eulerAngles.x = 0f;
						base.transform.eulerAngles = eulerAngles;
					}
					Weapon.FireRangedAttackSubProjectiles(this, this.rangedAttack, this.targetTransform, (!(this.targetTransform == null)) ? this.targetTransform.position : Vector3.zero, base.gameObject, this.previousChainTargets, collisionNormal, Vector3.zero);
				}
			}
			PrefabSpawner.Destroy(base.gameObject);
			if (this.impactSounds.Length > 0 && Facades<AudioFacade>.Instance != null)
			{
				Facades<AudioFacade>.Instance.playSFXFromPool(this.impactSounds, base.transform.position);
			}
			if (this.doDestroyHomingTarget && this.targetTransform != null)
			{
				UnityEngine.Object.Destroy(this.targetTransform.gameObject);
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		// Drawn only for arcs with a target; a zero targetLocation counts as unset.
		if (this.rangedAttack == null || this.rangedAttack.locomotion != ERangedAttackLocomotion.ARC || this.targetLocation == Vector3.zero)
		{
			return;
		}
		Gizmos.color = Color.green;
		Gizmos.DrawLine(this.startLocation, this.targetLocation);
		if (this.rangedAttack.primaryDamageRadius > 0f)
		{
			Transform circleTransform = new GameObject().transform;
			PlayerRelativeEntryPoint.drawCircle(circleTransform, this.rangedAttack.primaryDamageRadius, base.transform, 18, Color.red, Vector3.zero);
			// Destroy isn't allowed outside play mode, so the editor path uses DestroyImmediate.
			if (Application.isPlaying)
			{
				UnityEngine.Object.Destroy(circleTransform.gameObject);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(circleTransform.gameObject);
			}
		}
		if (this.rangedAttack.secondaryDamageRadius > 0f)
		{
			Transform circleTransform = new GameObject().transform;
			PlayerRelativeEntryPoint.drawCircle(circleTransform, this.rangedAttack.secondaryDamageRadius, base.transform, 18, Color.yellow, Vector3.zero);
			if (Application.isPlaying)
			{
				UnityEngine.Object.Destroy(circleTransform.gameObject);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(circleTransform.gameObject);
			}
		}
	}
}
