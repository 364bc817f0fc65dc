/*
 * Builds the small scene the tests run in. Start resets the engine and adds a ResourceLoader, then
 * calls Load. Load adds the tagged main camera with its listener and the DeepThought object, and
 * returns the root facade. Load on its own rebuilds after a reset the caller has made.
 */
using UnityEngine;
using DeepThought;

public static class Brain
{
	public static DeepThoughtRoot Start()
	{
		Engine.Reset();
		new GameObject("ResourceLoader").AddComponent<ResourceLoader>();
		return Load();
	}

	public static DeepThoughtRoot Load()
	{
		var mainCamera = new GameObject("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioListener>();

		new GameObject("DeepThought").AddComponent<DeepThoughtBehaviour>();
		return Facades<DeepThoughtRoot>.Instance;
	}
}
