// Stand-in for the Unity 4 engine (UnityEngine): Component, Behaviour and MonoBehaviour with coroutines.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal virtual void AfterClone()
		{
		}

		internal override void DestroyNow()
		{
			if (this is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + name + "'.");
				return;
			}
			go.components.Remove(this);
			destroyed = true;
		}

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public bool useGUILayout = true;

		internal void Wake()
		{
			if (!awoken)
			{
				awoken = true;
				Engine.Call(this, "Awake", null);
			}
			if (enabledValue && !destroyed && go.activeInHierarchy)
				Engine.Call(this, "OnEnable", null);
		}

		internal override void EnabledChanged()
		{
			if (!go.activeInHierarchy || go.isAsset)
				return;
			if (enabledValue)
				Wake();
			else if (awoken)
				Engine.Call(this, "OnDisable", null);
		}

		internal override void DestroyNow()
		{
			if (awoken && enabledValue && go.activeInHierarchy)
				Engine.Call(this, "OnDisable", null);
			if (awoken)
				Engine.Call(this, "OnDestroy", null);
			base.DestroyNow();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Invoke(this, methodName), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(go, c => c.owner == this && c.method == methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(go, c => c.owner == this);
		}
	}
}
