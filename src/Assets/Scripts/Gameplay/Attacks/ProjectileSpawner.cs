/*
 * A component holding one public Transform, projectileSpawnpoint, for other code to read.
 */
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour {
	public Transform projectileSpawnpoint;
}
