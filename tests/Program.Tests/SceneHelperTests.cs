/*
 * Checks small scene components on a fresh engine: movement, scaling, rotation and look-at over
 * time, pooled spawning with timed self-destruction, restoring child transforms on re-enable,
 * trigger-driven culling, and level-dependent character materials. The constructor resets the
 * engine before each test, so objects from earlier tests do not carry over.
 */
using UnityEngine;
using Xunit;

public class SceneHelperTests
{
	public SceneHelperTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void HelpersMoveScaleTurnAndLookAsTheirFieldsSay()
	{
		GameObject mover = new GameObject("mover");
		mover.AddComponent<SimpleMove>().relativeMovePerSecond = new Vector3(0f, 0f, 2f);
		GameObject grower = new GameObject("grower");
		grower.AddComponent<ScalarOverTime>().scalarTime = 1f;
		GameObject spinner = new GameObject("spinner");
		spinner.AddComponent<SlowRotate>().degreesPerSecond = 90f;
		GameObject looker = new GameObject("looker");
		looker.AddComponent<SimpleLookAt>().target = mover.transform;

		// Half a second at these rates moves the mover 2 × 0.5 = 1 unit along z and turns the
		// spinner 90 × 0.5 = 45 degrees. The looker should face the mover, which lies straight
		// ahead along +z.
		Engine.Run(0.5f);

		Assert.InRange(mover.transform.position.z, 0.9f, 1.1f);
		Assert.InRange(grower.transform.localScale.x, 0.95f, 1.01f);
		Assert.InRange(spinner.transform.eulerAngles.y, 40f, 50f);
		Assert.InRange(Vector3.Angle(looker.transform.forward, Vector3.forward), 0f, 1f);
		// After a full second the scale is expected to have fallen to about 0.2–0.25, well below
		// its near-1 value at half a second.
		Engine.Run(0.5f);
		Assert.InRange(grower.transform.localScale.x, 0.2f, 0.25f);
	}

	[Fact]
	public void SpawnedObjectSelfDestroysBackIntoThePoolAndIsReused()
	{
		GameObject prefab = new GameObject("Spark");
		prefab.AddComponent<ManagedSelfDestroy>().delay = 0.5f;
		Resources.Register("Spark", prefab);

		GameObject spark = PrefabSpawner.Spawn(prefab, Vector3.one, Quaternion.identity);
		// 0.6 seconds passes the 0.5 second delay, so the clone is expected to be deactivated
		// rather than destroyed, and it keeps its Spark(Clone) name.
		Engine.Run(0.6f);
		Assert.Equal("Spark(Clone)", spark.name);
		Assert.False(spark.activeSelf);
		// Spawning again must hand back the same deactivated instance, now active. It deactivates
		// again after another 0.6 seconds.
		Assert.Same(spark, PrefabSpawner.Spawn(prefab, Vector3.zero, Quaternion.identity));
		Assert.True(spark.activeSelf);
		Engine.Run(0.6f);
		Assert.False(spark.activeSelf);
	}

	[Fact]
	public void ChildResetterRestoresChildrenWhenEnabledAgain()
	{
		GameObject parent = new GameObject("parent");
		GameObject child = new GameObject("child");
		child.transform.parent = parent.transform;
		child.transform.localPosition = new Vector3(1f, 2f, 3f);
		parent.AddComponent<OnEnabledChildResetter>();
		// One step lets the resetter see the child at (1, 2, 3) with no rotation, before the test
		// moves and turns it.
		Engine.Step();
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.Euler(0f, 45f, 0f);
		parent.SetActive(false);
		// Disabling and re-enabling the parent is expected to put back the local position and
		// rotation from before the change.
		parent.SetActive(true);
		Assert.Equal(new Vector3(1f, 2f, 3f), child.transform.localPosition);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, child.transform.localRotation), 2);
	}

	[Fact]
	public void CullAreaEnteredSetsItsListsActiveState()
	{
		GameObject culled = new GameObject("culled");
		ObjectCullList list = new GameObject("list").AddComponent<ObjectCullList>();
		list.objectList = new GameObject[] { culled };
		GameObject area = new GameObject("area");
		area.AddComponent<BoxCollider>().isTrigger = true;
		ObjectCullArea cull = area.AddComponent<ObjectCullArea>();
		cull.objectCullList = list;
		cull.enableState = false;
		GameObject player = new GameObject("player");
		player.transform.position = new Vector3(10f, 0f, 0f);
		player.AddComponent<BoxCollider>();
		player.AddComponent<Rigidbody>().isKinematic = true;
		// The player starts at x = 10, outside the trigger box at the origin, so the listed object
		// stays active. Moving the player to the origin enters the area, which applies enableState
		// false.
		Engine.Step();
		Assert.True(culled.activeSelf);
		player.transform.position = Vector3.zero;
		Engine.Step();
		Assert.False(culled.activeSelf);
	}

	[Fact]
	public void CharacterMaterialFollowsTheLevelAndKeepsTransparentParts()
	{
		SkinnedMeshRenderer body = null;
		// The scene callback runs during LoadLevel. The hero is built inactive and activated only
		// after its materials and ApplyCharacterMaterial are in place.
		Application.RegisterScene("Level_City", delegate
		{
			GameObject hero = new GameObject("hero");
			hero.SetActive(false);
			body = hero.AddComponent<SkinnedMeshRenderer>();
			Material visor = new Material(Shader.Find("Diffuse"));
			visor.name = "character_transparent_blue";
			body.sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")), visor };
			hero.AddComponent<ApplyCharacterMaterial>();
			hero.SetActive(true);
		});
		Application.LoadLevel("Level_City");
		// The first material is expected to become the city variant, while the one named
		// character_transparent_blue is left as it was.
		Assert.Equal("character_texture_CITY", body.sharedMaterials[0].name);
		Assert.Equal("character_transparent_blue", body.sharedMaterials[1].name);
	}
}
