// Stand-in for the Unity 4 engine (UnityEngine): GameObject with its components, active state, tags, layers and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true;
		internal bool isAsset;
		internal bool keep;
		private Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.go = this;
			components.Add(ownTransform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy
		{
			get { return self && (ownTransform.parentTransform == null || ownTransform.parentTransform.go.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (self != value)
				ChangeActive(this, delegate { self = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			ChangeActive(this, delegate
			{
				foreach (GameObject g in Subtree())
					g.self = state;
			});
		}

		internal static void ChangeActive(GameObject top, Action change)
		{
			List<GameObject> all = top.Subtree();
			bool[] was = new bool[all.Count];
			for (int i = 0; i < all.Count; i++)
				was[i] = all[i].activeInHierarchy;
			change();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].activeInHierarchy == was[i] || all[i].destroyed)
					continue;
				if (was[i])
					all[i].Deactivated();
				else
					all[i].Activated();
			}
		}

		internal void Activated()
		{
			if (isAsset)
				return;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed && activeInHierarchy)
					b.Wake();
			}
		}

		internal void Deactivated()
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken && b.enabledValue)
					Engine.Call(b, "OnDisable", null);
			}
			Engine.StopCoroutines(this, null);
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> all = new List<GameObject>();
			AddSubtree(ownTransform, all);
			return all;
		}

		private static void AddSubtree(Transform t, List<GameObject> all)
		{
			all.Add(t.go);
			foreach (Transform child in t.children.ToArray())
				AddSubtree(child, all);
		}

		internal override void DestroyNow()
		{
			foreach (Transform child in ownTransform.children.ToArray())
				child.go.DestroyNow();
			foreach (Component c in components.ToArray())
			{
				if (c != ownTransform)
					c.DestroyNow();
			}
			ownTransform.destroyed = true;
			ownTransform.Attach(null);
			destroyed = true;
			Engine.objects.Remove(this);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				for (Type t = componentType; t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					{
						if (f.GetValue(b) != null || !Serialized(f))
							continue;
						if (f.FieldType.IsArray)
							f.SetValue(b, Array.CreateInstance(f.FieldType.GetElementType(), 0));
						else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
							f.SetValue(b, Activator.CreateInstance(f.FieldType));
					}
				}
				if (activeInHierarchy && !isAsset)
					b.Wake();
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = Collect<T>(typeof(T), true);
			return found.Length > 0 ? found[0] : null;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return Collect<Component>(type, false);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Collect<T>(typeof(T), false);
		}

		private T[] Collect<T>(Type type, bool first) where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Subtree())
			{
				if (!g.activeInHierarchy)
					continue;
				foreach (Component c in g.components)
				{
					if (type.IsInstanceOfType(c))
						found.Add((T)c);
				}
				if (first && found.Count > 0)
					break;
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (!destroyed && activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed && Engine.Call(b, methodName, value))
						received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Scene())
			{
				if (name.IndexOf('/') < 0 ? go.name == name : go.transform.MatchesPath(name))
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, and null from FindGameObjectWithTag,
			// unlike Unity, which throws for a tag that is not defined.
			return Engine.Scene().FindAll(go => go.tag == tag).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
