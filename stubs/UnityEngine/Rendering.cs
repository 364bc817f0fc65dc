// Stand-in for the Unity 4 engine (UnityEngine): renderers, materials, textures, cameras, lights, text meshes and particles (state only).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { MiddleCenter = 4 }

	public enum TextAlignment { Center = 1 }

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name, including an unknown one, gives a new shader here, while Unity returns
			// null for a shader it cannot find.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Vector2 mainTextureOffset;
		private Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
		}

		public Texture mainTexture
		{
			set { SetTexture("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			return properties.ContainsKey(propertyName);
		}

		public Color GetColor(string propertyName)
		{
			return Get<Color>(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			properties[propertyName] = color;
		}

		public void SetFloat(string propertyName, float value)
		{
			properties[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			properties[propertyName] = vector;
		}

		public Texture GetTexture(string propertyName)
		{
			return Get<Texture>(propertyName);
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			properties[propertyName] = texture;
		}

		private T Get<T>(string propertyName)
		{
			object value;
			return properties.TryGetValue(propertyName, out value) && value is T ? (T)value : default(T);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool useLightProbes;
		private Material[] shared = new Material[0];
		private List<Material> instances = new List<Material>();

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				if (shared.Length == 0)
					shared = new Material[1];
				shared[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return shared.Length > 0 ? Instance(0) : null; }
			set
			{
				sharedMaterial = value;
				instances.Add(value);
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < shared.Length; i++)
					Instance(i);
				return (Material[])shared.Clone();
			}
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Collider.Abs(transform.lossyScale)); }
		}

		private Material Instance(int index)
		{
			if (shared[index] != null && !instances.Contains(shared[index]))
			{
				Material copy = new Material(shared[index]);
				copy.name = shared[index].name + " (Instance)";
				shared[index] = copy;
				instances.Add(copy);
			}
			return shared[index];
		}

		internal override void AfterClone()
		{
			shared = (Material[])shared.Clone();
			instances = new List<Material>();
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions[index] = position;
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref positions, count);
		}

		internal override void AfterClone()
		{
			base.AfterClone();
			positions = (Vector3[])positions.Clone();
		}
	}

	public class Camera : Behaviour
	{
		public Rect pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera)))
				{
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		public void ResetAspect()
		{
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			// A fixed 60 degree field of view and a fixed 0.3 near plane are used here, where
			// Unity uses the camera's own fieldOfView and nearClipPlane.
			float nearClipPlane = 0.3f, halfHeight = nearClipPlane * Mathf.Tan(60f * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(((position.x - r.x) / r.width * 2f - 1f) * halfHeight * r.width / r.height, ((position.y - r.y) / r.height * 2f - 1f) * halfHeight, nearClipPlane);
			return new Ray(transform.position + transform.rotation * local, transform.rotation * local);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Font : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;

		/// <summary>
		/// Play and Stop do nothing in this stub, where Unity starts and stops emitting particles.
		/// </summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
