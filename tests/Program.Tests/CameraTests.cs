/*
 * Tests for CameraFollowScript on a GameCamera that tracks a player built by CombatScene. The
 * constructor starts the brain, gives the camera a STATIC default style and runs one step so both
 * objects are initialised. Settle moves the player, runs three seconds and returns where the
 * camera ends up. The tests cover clamping to limit rectangles, following with no limits, a smooth
 * style after a zero time scale, and camera zones that take over and then hand back.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	private CameraFollowScript follow;
	private PlayerController player;

	public CameraTests()
	{
		Brain.Start();
		GameObject cam = new GameObject("GameCamera");
		cam.AddComponent<Camera>();
		follow = cam.AddComponent<CameraFollowScript>();
		follow.defaultStyle = EFollowStyle.STATIC;
		// The player is created at the origin with a CharacterController, and every test moves it
		// only through Settle.
		player = CombatScene.MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, Vector3.zero);
		player.gameObject.AddComponent<CharacterController>();
		Engine.Step();
	}

	/// <summary>
	/// Three seconds of simulated time lets the camera finish moving before its position is read.
	/// </summary>
	private Vector3 Settle(Vector3 playerPosition)
	{
		player.transform.position = playerPosition;
		Engine.Run(3f);
		return follow.transform.position;
	}

	[Fact]
	public void CameraFollowsThePlayerInsideItsLimitArea()
	{
		follow.cameraLimits = new CameraContainemntArea[] { new CameraContainemntArea() };
		// Rect(-10, -10, 20, 20) spans -10 to 10 on both axes, so a player at x 30 is expected to
		// pull the camera only to the x = 10 edge.
		follow.cameraLimits[0].squareArea = new Rect(-10f, -10f, 20f, 20f);

		Vector3 near = Settle(new Vector3(5f, 0f, 3f));
		Assert.Equal(0.6f, near.x, 1);
		Assert.Equal(12.36f, near.y, 1);
		Assert.Equal(3f, near.z, 1);

		Vector3 far = Settle(new Vector3(30f, 0f, 3f));
		Assert.InRange(far.x, 9.9f, 10f);
		Assert.Equal(3f, far.z, 1);
	}

	[Fact]
	public void CameraWithoutLimitAreasStillFollows()
	{
		Vector3 position = Settle(new Vector3(20f, 0f, 20f));

		Assert.Equal(15.6f, position.x, 1);
		Assert.Equal(20f, position.z, 1);
	}

	[Fact]
	public void SmoothCameraFollowsOnAfterAPause()
	{
		follow.currentStyle = EFollowStyle.SMOOTH_BEHIND_MOTION_THROTTLED;
		// A zero time scale for 0.1 s pauses the game. The smooth style must still reach the
		// player at x 20 once time runs again.
		Time.timeScale = 0f;
		Engine.Run(0.1f);
		Time.timeScale = 1f;

		Assert.Equal(20f, Settle(new Vector3(20f, 0f, 20f)).x, 1);
	}

	[Fact]
	public void ZoneTakesOverTheCameraAndHandsItBack()
	{
		GameObject zoneObject = new GameObject("zone");
		zoneObject.transform.position = new Vector3(50f, 0f, 0f);
		// The trigger box sits where the player will be moved, at x 50, so Settle puts the player
		// inside the zone.
		zoneObject.AddComponent<BoxCollider>().isTrigger = true;
		CameraZone zone = zoneObject.AddComponent<CameraZone>();
		zone.cameraTransform = new GameObject("zoneCamera").transform;
		zone.cameraTransform.position = new Vector3(50f, 30f, -10f);
		Engine.Step();

		Vector3 zoned = Settle(new Vector3(50f, 0f, 0f));
		Assert.Equal(EFollowStyle.ZONE_CONTROLLED, follow.currentStyle);
		Assert.True(Vector3.Distance(zoned, zone.cameraTransform.position) < 1f);
		// Calling enterZone and then exitZone directly must leave CurrentCamera set.
		follow.enterZone(zone);
		follow.exitZone(zone);
		Assert.NotNull(CameraFollowScript.CurrentCamera);

		// Back at the origin, outside the zone, the style returns to the STATIC default and the
		// zone reference is cleared.
		Vector3 back = Settle(Vector3.zero);
		Assert.Equal(EFollowStyle.STATIC, follow.currentStyle);
		Assert.Null(follow.currentCameraZone);
		Assert.Equal(-4.4f, back.x, 1);
	}

	[Fact]
	public void TunnelZoneFollowsAHeroSpawnedAfterIt()
	{
		// The player is destroyed before the tunnel exists, so the tunnel starts up with no hero
		// and has to pick up the one spawned after the step.
		Object.DestroyImmediate(player.gameObject);
		GameObject zoneObject = new GameObject("tunnel");
		BoxCollider box = zoneObject.AddComponent<BoxCollider>();
		box.size = new Vector3(20f, 4f, 4f);
		box.isTrigger = true;
		CameraZoneTunnel tunnel = zoneObject.AddComponent<CameraZoneTunnel>();
		tunnel.waypoints = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			tunnel.waypoints[i] = new GameObject("waypoint").transform;
			// The formula i * 10 - 10 places the waypoints at x -10, 0 and 10, at height 3 and z
			// -5. The camera is expected to end near the last one, (10, 3, -5).
			tunnel.waypoints[i].position = new Vector3(i * 10f - 10f, 3f, -5f);
		}
		Engine.Step();
		player = CombatScene.MakeActor<PlayerController>("Player", Weapon.PLAYER_LAYER, Vector3.zero);
		player.gameObject.AddComponent<CharacterController>();

		Vector3 position = Settle(new Vector3(5f, 0f, 0f));
		Assert.Empty(Engine.Errors);
		Assert.True(Vector3.Distance(position, tunnel.waypoints[2].position) < 1f);
	}
}
