// Stand-in for the Unity 4 engine (UnityEngine): the base Object, its null rules, Destroy, Instantiate and the Find calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private static int lastId;
		private int id = ++lastId;
		private string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			if (!Alive(x) || !Alive(y))
				return !Alive(x) && !Alive(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return Alive(exists);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj))
				Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj))
				obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Scene())
			{
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Any original that is not a GameObject throws an InvalidCastException here. Unity's
			// Instantiate also accepts a component, cloning its GameObject and returning the
			// matching component, and it accepts other objects such as materials.
			GameObject go = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = go.Subtree();
			foreach (GameObject s in sources)
			{
				GameObject c = new GameObject(s.name);
				c.tag = s.tag;
				c.layer = s.layer;
				c.self = s.self;
				map[s] = c;
				map[s.transform] = c.transform;
				Transform p = s.transform.parentTransform;
				if (s != go)
					c.transform.Attach((Transform)map[p]);
				c.transform.lp = s.transform.lp;
				c.transform.lr = s.transform.lr;
				c.transform.ls = s.transform.ls;
				foreach (Component sc in s.components)
				{
					if (sc is Transform)
						continue;
					Component cc = sc is MonoBehaviour ? (Component)Activator.CreateInstance(sc.GetType(), true) : Copy(sc);
					cc.go = c;
					c.components.Add(cc);
					map[sc] = cc;
				}
			}
			GameObject root = (GameObject)map[go];
			root.name = go.name + "(Clone)";
			root.transform.lp = position;
			root.transform.lr = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is MonoBehaviour)
				{
					((MonoBehaviour)pair.Value).enabledValue = ((MonoBehaviour)pair.Key).enabledValue;
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0, true);
				}
				else if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0, false);
					((Component)pair.Value).AfterClone();
				}
			}
			foreach (GameObject s in sources)
			{
				GameObject c = (GameObject)map[s];
				if (c.activeInHierarchy)
					c.Activated();
			}
			return root;
		}

		private static Component Copy(Component original)
		{
			Component copy = (Component)original.MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}

		private static void CopyFields(object source, object copy, Type type, Dictionary<Object, Object> map, int depth, bool serialized)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!serialized)
					{
						Object o = f.GetValue(source) as Object;
						if (o != null && map.ContainsKey(o))
							f.SetValue(copy, map[o]);
					}
					else if (Serialized(f))
						f.SetValue(copy, CopyValue(f.GetValue(source), map, depth));
				}
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
		}

		private static bool Serializable(Type t)
		{
			if (typeof(Object).IsAssignableFrom(t) || t.IsValueType || t == typeof(string))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			Object o = value as Object;
			if (o != null)
				return map.ContainsKey(o) ? map[o] : o;
			Type t = value.GetType();
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (depth >= 7)
				return null;
			object nested = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, nested, t, map, depth + 1, true);
			return nested;
		}
	}
}
