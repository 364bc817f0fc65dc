/*
 * Exercises timed set pieces after Brain.Start: a train conductor driving road-and-rail bridges, a
 * bridge reversed mid-move, slag pit doors, and geometry hidden while a character is inside a
 * trigger. Bridge(x) builds a bridge whose upper rail part travels between (x, 0, 0) and (x, 0,
 * 10) and is tied to the Bridge nav mesh layer.
 */
using UnityEngine;
using Xunit;

public class SetPieceTests
{
	public SetPieceTests()
	{
		Brain.Start();
	}

	private static RoadAndRailBridge Bridge(float x)
	{
		RoadAndRailBridge bridge = new GameObject("bridge").AddComponent<RoadAndRailBridge>();
		bridge.relatedNavMeshLayerName = "Bridge";
		bridge.upperRailBridge = new GameObject("upper").transform;
		bridge.lowerRailBridge = new GameObject("lower").transform;
		bridge.tramTunnelLeft = new GameObject("left").transform;
		bridge.tramTunnelRight = new GameObject("right").transform;
		bridge.railBridgeUpperIn = new Vector3(x, 0f, 0f);
		bridge.railBridgeUpperOut = new Vector3(x, 0f, 10f);
		return bridge;
	}

	[Fact]
	public void TrainWaitsForTheBridgesToOpenPassesAndClosesThemAgain()
	{
		RoadAndRailBridge[] bridges = new RoadAndRailBridge[] { Bridge(0f), Bridge(5f) };
		TrainConductor conductor = new GameObject("conductor").AddComponent<TrainConductor>();
		conductor.bridges = bridges;
		conductor.train = new GameObject("train").transform;
		conductor.trainLeftPosition = new GameObject("trainLeft").transform;
		conductor.trainRightPosition = new GameObject("trainRight").transform;
		conductor.trainRightPosition.position = new Vector3(100f, 0f, 0f);
		// This is the bit for the Bridge layer. It is used to check whether
		// PrefabSpawner.navMeshAgentWalkableMask currently allows walking on bridges.
		int bridgeLayer = 1 << NavMesh.GetNavMeshLayerFromName("Bridge");

		// At 14.9 seconds the bridges are still enabled. By 20.3 seconds the train is passing and
		// both bridges are disabled, with their upper parts at the out points (bridge 1 at (5, 0,
		// 10)). The layer is cleared from the walkable mask, and the train is between its left
		// point at the origin and its right point at x = 100.
		Engine.Run(14.9f);
		Assert.Equal(RoadAndRailBridgeState.ENABLED, bridges[0].currentState);
		Engine.Run(5.4f);
		Assert.Equal(TrainConductorState.TRAIN_PASSING, conductor.conductorState);
		Assert.All(bridges, b => Assert.Equal(RoadAndRailBridgeState.DISABLED, b.currentState));
		Assert.Equal(new Vector3(5f, 0f, 10f), bridges[1].upperRailBridge.position);
		Assert.Equal(0, PrefabSpawner.navMeshAgentWalkableMask & bridgeLayer);
		Assert.InRange(conductor.train.position.x, 1f, 99f);

		// Three seconds later the conductor is waiting again, the upper parts are back at their in
		// points and the layer is walkable.
		Engine.Run(3f);
		Assert.Equal(TrainConductorState.WAITING_FOR_NEXT_TRAIN, conductor.conductorState);
		Assert.All(bridges, b => Assert.Equal(RoadAndRailBridgeState.ENABLED, b.currentState));
		Assert.Equal(new Vector3(5f, 0f, 0f), bridges[1].upperRailBridge.position);
		Assert.Equal(bridgeLayer, PrefabSpawner.navMeshAgentWalkableMask & bridgeLayer);
	}

	[Fact]
	public void BridgeTurnedBackMidwayEndsWhereItWasSent()
	{
		RoadAndRailBridge bridge = Bridge(0f);
		int bridgeLayer = 1 << NavMesh.GetNavMeshLayerFromName("Bridge");
		Engine.Step();
		// The bridge is disabled and then re-enabled after 2.5 seconds. Within 0.75 seconds the
		// upper part must be back at its in point at the origin, with the layer still walkable.
		bridge.disable();
		Engine.Run(2.5f);
		bridge.enable();
		Engine.Run(0.75f);
		Assert.Equal(Vector3.zero, bridge.upperRailBridge.position);
		Assert.Equal(bridgeLayer, PrefabSpawner.navMeshAgentWalkableMask & bridgeLayer);

		bridge.disable();
		// A later disable is left to finish: after 4.5 seconds the part is at (0, 0, 10) and the
		// layer is cleared.
		Engine.Run(4.5f);
		Assert.Equal(RoadAndRailBridgeState.DISABLED, bridge.currentState);
		Assert.Equal(new Vector3(0f, 0f, 10f), bridge.upperRailBridge.position);
		Assert.Equal(0, PrefabSpawner.navMeshAgentWalkableMask & bridgeLayer);
	}

	[Fact]
	public void SlagPitClosesThenOpensAgainOnItsTimers()
	{
		SlagPitManager pit = new GameObject("pit").AddComponent<SlagPitManager>();
		pit.upperDoor = new GameObject("upperDoor").transform;
		pit.lowerDoor = new GameObject("lowerDoor").transform;

		Engine.Run(0.7f);
		Assert.Equal(SlagPitState.CLOSED, pit.currentState);
		Assert.Equal(209.6531f, pit.upperDoor.localPosition.z, 2);

		// Steps until the pit starts opening, capped at 400 steps so that a pit which never opens
		// ends the loop instead of hanging.
		for (int i = 0; i < 400 && pit.currentState != SlagPitState.OPENING; i++)
		{
			Engine.Step();
		}
		Engine.Run(2.1f);
		Assert.Equal(SlagPitState.OPEN, pit.currentState);
		Assert.Equal(477.6433f, pit.upperDoor.localPosition.z, 2);
	}

	[Fact]
	public void GeometryFadesOutWhileSomethingIsInsideAndComesBackAfter()
	{
		MeshRenderer wall = new GameObject("wall").AddComponent<MeshRenderer>();
		Material normal = new Material((Shader)null);
		wall.sharedMaterial = normal;
		GameObject section = new GameObject("section");
		section.AddComponent<BoxCollider>().isTrigger = true;
		GeometryHideSection hide = section.AddComponent<GeometryHideSection>();
		hide.targetObjects = new GeometryHideSection.FadeableObject[] { new GeometryHideSection.FadeableObject() };
		hide.targetObjects[0].geometry = wall;
		hide.targetObjects[0].normalMaterial = normal;
		hide.targetObjects[0].transparentMaterial = new Material((Shader)null);
		MeshRenderer pillar = new GameObject("pillar").AddComponent<MeshRenderer>();
		pillar.sharedMaterial = new Material((Shader)null);
		section.AddComponent<SimpleFadeout>().objectsToFade = new GameObject[] { pillar.gameObject };
		GameObject walker = new GameObject("walker");
		walker.AddComponent<CharacterController>();
		walker.transform.position = new Vector3(10f, 0f, 0f);
		// One step runs with the walker at x = 10, outside the trigger at the origin, before it
		// walks in.
		Engine.Step();

		walker.transform.position = Vector3.zero;
		// Midway through the fade the wall's alpha is partial. Once the fade finishes, the wall
		// and pillar renderers are both off.
		Engine.Run(0.15f);
		Assert.InRange(wall.material.GetColor("_Color").a, 0.1f, 0.9f);
		Engine.Run(0.5f);
		Assert.False(wall.enabled);
		Assert.False(pillar.enabled);

		walker.transform.position = new Vector3(10f, 0f, 0f);
		// A 0.1 second exit followed by re-entry must leave the pillar hidden.
		Engine.Run(0.1f);
		walker.transform.position = Vector3.zero;
		Engine.Run(0.5f);
		Assert.False(pillar.enabled);

		walker.transform.position = new Vector3(10f, 0f, 0f);
		// After the walker leaves for good, the wall gets its original material instance back and
		// both renderers are on again.
		Engine.Run(0.5f);
		Assert.True(wall.enabled);
		Assert.Same(normal, wall.sharedMaterial);
		Assert.True(pillar.enabled);
	}
}
