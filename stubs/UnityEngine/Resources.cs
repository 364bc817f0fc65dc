// Stand-in for the Unity 4 engine (UnityEngine): Resources (registered objects, then files under Resources/) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Load checks objects given to Register, then its cache, then files under a Resources folder
	/// beside the program.
	/// </summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		private static Dictionary<string, Object> registered = new Dictionary<string, Object>();
		private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		private static Dictionary<string, string> files;

		public static void Register(string path, Object obj)
		{
			registered[path] = obj;
			if (obj is GameObject)
			{
				foreach (GameObject go in ((GameObject)obj).Subtree())
					go.isAsset = true;
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj;
			if (!registered.TryGetValue(path, out obj) && !loaded.TryGetValue(path, out obj))
			{
				obj = LoadFile(path);
				if (obj != null)
					loaded[path] = obj;
			}
			return obj != null && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
		}

		private static Object LoadFile(string path)
		{
			if (files == null)
			{
				files = new Dictionary<string, string>();
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(root))
				{
					foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						string key = Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/').ToLowerInvariant();
						if (!files.ContainsKey(key))
							files[key] = file;
					}
				}
			}
			string found;
			if (!files.TryGetValue(path.ToLowerInvariant(), out found))
				return null;
			Object obj;
			switch (Path.GetExtension(found).ToLowerInvariant())
			{
				case ".xml":
				case ".txt":
					obj = new TextAsset { text = File.ReadAllText(found) };
					break;
				// Sound and image files yield an empty AudioClip or a 1 by 1 Texture2D without
				// reading the file, unlike Unity, which loads their data.
				case ".wav":
				case ".ogg":
					obj = new AudioClip();
					break;
				case ".png":
				case ".tga":
					obj = new Texture2D(1, 1);
					break;
				case ".anim":
					obj = new AnimationClip();
					break;
				case ".mat":
					obj = new Material(Shader.Find("Diffuse"));
					break;
				default:
					return null;
			}
			obj.name = Path.GetFileNameWithoutExtension(found);
			return obj;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.progress = 1f;
			operation.isDone = true;
			return operation;
		}

		internal static void Reset()
		{
			registered.Clear();
			loaded.Clear();
		}
	}
}
