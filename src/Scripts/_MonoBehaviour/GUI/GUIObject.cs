/*
 * A GUI element kept as a neuron. Its active flag, bounds and image resource live in property
 * children, while visibility and corner colours are plain fields. Bounds are rebuilt from those
 * properties on every read. The image material is created lazily and then filled by Refresh from
 * Resources, which can also walk the whole GUIObject subtree.
 */
using UnityEngine;
using DeepThought;

public class GUIObject : Neuron
{
	public class ImageData
	{
		public Material material = new Material(Shader.Find("Unlit/Transparent"));
		public float alphaInShader = 1.0f;
	}

	public class BoundsData
	{
		public Rect rect;
	}

	#region Private Consts
	private const string ACTIVE_STRING = "active";
	private const string BOUNDS_STRING = "bounds";
	private const string IMAGE_STRING = "image";
	#endregion

	#region Public Members
	public bool visible = true;
	public Color topLeft = Color.white;
	public Color topRight = Color.white;
	public Color bottomLeft = Color.white;
	public Color bottomRight = Color.white;
	#endregion

	#region Private Members
	private ImageData _imageData;
	private GameObject _gameObject;
	#endregion

	public GUIObject(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	#region Public Interface
	public bool active
	{
		// If the property is absent it is created as "true", so elements default to active.
		get{ return this.VerifyProperty(ACTIVE_STRING, "true").Boolean;}
		set{ this.VerifyProperty(ACTIVE_STRING, "true").Boolean = value;}
	}

	public BoundsData bounds
	{
		get{
			Neuron boundsNeuron = this.VerifyProperty(BOUNDS_STRING, string.Empty);
			BoundsData data = new BoundsData();
			data.rect = new Rect(boundsNeuron.VerifyProperty("xoffset", "0").Number, boundsNeuron.VerifyProperty("yoffset", "0").Number,
				boundsNeuron.VerifyProperty("width", "0").Number, boundsNeuron.VerifyProperty("height", "0").Number);
			return data;
		}
	}

	public Rect screenBounds
	{
		get{
			Rect rect = bounds.rect;
			GUIObject parentObject = getParent() as GUIObject;
			if(parentObject != null){
				Rect parentRect = parentObject.screenBounds;
				// Only the position is offset and the size is kept: a child at (10, 5) inside a
				// parent at screen (100, 50) lands at (110, 55).
				rect.x += parentRect.x;
				rect.y += parentRect.y;
			}
			return rect;
		}
	}

	public ImageData imageData
	{
		get{
			if(_imageData == null && getChild(IMAGE_STRING) != null){
				_imageData = new ImageData();
				// _imageData is assigned before Refresh runs, so the imageData reads inside
				// Refresh reuse this instance instead of recursing.
				Refresh(false);
			}
			return _imageData;
		}
	}

	public GameObject gameObject
	{
		get{
			if(_gameObject == null)
				_gameObject = new GameObject(getName());
			return _gameObject;
		}
	}

	public void Refresh(bool doRefreshChildren)
	{
		if(imageData != null)
			imageData.material.mainTexture = Resources.Load(getText(IMAGE_STRING)) as Texture;
		if(!doRefreshChildren)
			return;
		foreach(Neuron child in this){
			GUIObject childObject = child as GUIObject;
			if(childObject != null)
				childObject.Refresh(true);
		}
	}
	#endregion
}
