/*
 * Holds scene-wide prefabs, sounds and armour and weapon definitions. Instance finds the first
 * ResourceLoader in the scene and caches it. While none exists it returns null and searches again
 * on the next access.
 */
using UnityEngine;

public class ResourceLoader : MonoBehaviour
{
	private static ResourceLoader _instance;
	public static ResourceLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ResourceLoader)) as ResourceLoader;
			}
			return _instance;
		}
	}

	public GameObject hitFxPrefab;
	public GameObject explodeFxPrefab;
	public GameObject heroIndicator;
	public GameObject camAndPosition;
	public AudioAndVolume[] brainDeathSounds;
	public ArmourDefinition[] armourDefinitions;
	public WeaponDefinition[] weaponDefinitions;
	public WeaponDefinition[] noveltyWeaponDefinitions;
}
