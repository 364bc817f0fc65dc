// Stand-in for the Unity 4 engine (UnityEngine): the frame loop. Extra members for host/ and tests only:
// Engine.Reset(), Engine.Step(), Engine.Run(seconds), Engine.Errors (exceptions thrown by scripts, logged and kept);
// Input.SetKey/SetMouseButton/SetMousePosition/SetTouches and the setters of Touch; Application.RegisterScene(name, build);
// Resources.Register(path, obj); AudioSource.oneShots (the clips PlayOneShot was given); the AudioClip constructor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		private static Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		public static readonly List<Exception> Errors = new List<Exception>();

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null)
					go.DestroyNow();
			}
			objects.Clear();
			destroys.Clear();
			coroutines.Clear();
			Physics.ResetState();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Application.Reset();
			Resources.Reset();
			AudioListener.volume = 1f;
			Errors.Clear();
		}

		/// <summary>
		/// Seconds become a count of 0.02-second frames, unlike Unity's varying frame time: Run(1f)
		/// gives ceil(50 - 0.001) = 50 steps and Run(0.05f) gives 3. The 0.001 stops float error
		/// such as 5.0000001 from adding a frame.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / 0.02f - 0.001f);
			for (int i = 0; i < frames; i++)
				Step();
		}

		public static void Step()
		{
			Time.Advance();
			Application.LoadPending();
			StartNew();
			Physics.Simulate(Time.deltaTime);
			StartNew();
			Send("Update");
			ResumeCoroutines(false);
			Send("LateUpdate");
			Animation.Advance(Time.deltaTime);
			AudioSource.Advance(Time.deltaTime);
			Send("OnGUI");
			ResumeCoroutines(true);
			// Delayed destroys run here at the very end of the step, after OnGUI and end-of-frame
			// coroutines, whereas Unity destroys objects after the Update loop and before
			// rendering.
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.time + 0.0001f)
					continue;
				destroys.Remove(d);
				if (Object.Alive(d.Key))
					d.Key.DestroyNow();
			}
			Input.EndFrame();
		}

		private static void StartNew()
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
		}

		private static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabledValue && b.go.activeInHierarchy && !b.go.isAsset;
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && Runs(b))
					Call(b, message, null);
			}
		}

		internal static List<GameObject> Scene()
		{
			return objects.FindAll(go => !go.destroyed && !go.isAsset && go.activeInHierarchy);
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in Scene())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
						all.Add((MonoBehaviour)c);
				}
			}
			return all;
		}

		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			object result;
			return Send(b, name, arg, out result);
		}

		internal static object Invoke(MonoBehaviour b, string name)
		{
			object result;
			Send(b, name, null, out result);
			return result;
		}

		private static bool Send(MonoBehaviour b, string name, object arg, out object result)
		{
			result = null;
			MethodInfo[] found = Find(b.GetType(), name);
			if (found.Length == 0)
				return false;
			MethodInfo m = Array.Find(found, f => f.GetParameters().Length == (arg == null ? 0 : 1)) ?? found[0];
			try
			{
				result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new object[] { arg }, null);
			}
			catch (Exception e)
			{
				Errors.Add(e);
				Debug.LogError(e);
			}
			return true;
		}

		private static MethodInfo[] Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (methods.TryGetValue(key, out found))
				return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
				found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name && m.GetParameters().Length <= 1);
			methods[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.method = method;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			MoveNext(c);
			return c;
		}

		internal static void StopCoroutines(GameObject go, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner.go == go && (match == null || match(c)))
					c.done = true;
			}
		}

		private static void MoveNext(Coroutine c)
		{
			bool more = false;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Errors.Add(e);
				Debug.LogError(e);
			}
			if (!more)
			{
				c.done = true;
				foreach (Coroutine waiting in coroutines.ToArray())
				{
					if (!waiting.done && waiting.wait == c)
						MoveNext(waiting);
				}
				return;
			}
			c.wait = c.routine.Current;
			c.frame = Time.frameCount;
			if (c.wait is WaitForSeconds)
				c.resumeAt = Time.time + ((WaitForSeconds)c.wait).seconds;
		}

		private static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				bool ready;
				if (c.wait is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (endOfFrame || c.frame >= Time.frameCount)
					ready = false;
				else if (c.wait is WaitForSeconds)
					ready = Time.time >= c.resumeAt - 0.0001f;
				else if (c.wait is AsyncOperation)
					ready = ((AsyncOperation)c.wait).isDone;
				else if (c.wait is Coroutine)
					ready = ((Coroutine)c.wait).done;
				else
					ready = true;
				if (ready)
					MoveNext(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
