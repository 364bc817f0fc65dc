// Stand-in for the Unity 4 engine (UnityEngine): Application, loading the scenes that host/ or tests register.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2 }

	public static class Application
	{
		private static List<string> sceneNames = new List<string>();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

		public static string loadedLevelName { get; private set; }
		public static int targetFrameRate { get; set; }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		/// <summary>
		/// Points at the program's base directory rather than Unity's per-user data folder.
		/// </summary>
		public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

		static Application()
		{
			Reset();
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!sceneNames.Contains(name))
				sceneNames.Add(name);
			scenes[name] = build;
		}

		public static void LoadLevel(string name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.destroyed && !go.isAsset && !go.keep && go.transform.parent == null)
					go.DestroyNow();
			}
			loadedLevelName = name;
			Action build;
			// An unregistered name still clears the scene and passes -1 to OnLevelWasLoaded,
			// whereas Unity logs an error and loads nothing.
			if (scenes.TryGetValue(name, out build))
				build();
			foreach (MonoBehaviour b in Engine.Behaviours())
				Engine.Call(b, "OnLevelWasLoaded", sceneNames.IndexOf(name));
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation operation = new AsyncOperation();
			pending.Add(new KeyValuePair<string, AsyncOperation>(levelName, operation));
			return operation;
		}

		internal static void LoadPending()
		{
			foreach (KeyValuePair<string, AsyncOperation> load in pending.ToArray())
			{
				pending.Remove(load);
				LoadLevel(load.Key);
				load.Value.progress = 1f;
				load.Value.isDone = true;
			}
		}

		internal static void Reset()
		{
			sceneNames.Clear();
			scenes.Clear();
			pending.Clear();
			loadedLevelName = "";
			targetFrameRate = -1;
		}
	}
}
