/*
 * Wraps a GUIObject node with editable copies of its four corner colours and y offset, which reach
 * the node only when the matching Poll method is called. Text and active or visible state go
 * straight to the node. An optional texture pack, read as a comma-separated list, supplies image
 * names chosen by index in PollImageProperties. Find returns null when the path names no
 * GUIObject.
 */
using UnityEngine;
using DeepThought;

public class GUIEd_Object
{
	public class TexturePack
	{
		private string[] names;

		public TexturePack(string[] names)
		{
			this.names = names;
		}

		public string[] GetNames()
		{
			return names;
		}
	}

	#region Private Consts
	private const string TEXT_ID_STRING = "textid";
	private const string TEXTURE_PACK_STRING = "texturepack";
	private const string IMAGE_STRING = "image";
	#endregion

	#region Public Members
	public GUIObject _object;
	public Color topLeft;
	public Color topRight;
	public Color bottomLeft;
	public Color bottomRight;
	public float yOffsetAsPixels;
	public TexturePack texturePack;
	public float texturePackIndex;
	#endregion

	public GUIEd_Object(GUIObject guiObject)
	{
		_object = guiObject;
		topLeft = guiObject.topLeft;
		topRight = guiObject.topRight;
		bottomLeft = guiObject.bottomLeft;
		bottomRight = guiObject.bottomRight;
		// Captured once here; later changes to the node's rect do not update this copy.
		yOffsetAsPixels = guiObject.bounds.rect.y;
		if(guiObject.getChild(TEXTURE_PACK_STRING) != null)
			texturePack = new TexturePack(guiObject.getText(TEXTURE_PACK_STRING).Split(','));
	}

	#region Public Interface
	public static GUIEd_Object Find(Neuron parent, string path)
	{
		GUIObject guiObject = parent.tryGetNeuron(path) as GUIObject;
		// A missing node and a node of another type both give null through the as cast.
		return guiObject == null ? null : new GUIEd_Object(guiObject);
	}

	public string textid
	{
		get{ return _object.getText(TEXT_ID_STRING);}
		set{ _object.VerifyProperty(TEXT_ID_STRING, string.Empty).Text = value;}
	}

	public bool isActive
	{
		get{ return _object.active;}
		set{ _object.active = value;}
	}

	public bool isVisible
	{
		get{ return _object.visible;}
		set{ _object.visible = value;}
	}

	public float heightAsPixels
	{
		get{ return _object.bounds.rect.height;}
	}

	public GUIEd_Object GetGUIObject(string relativePath)
	{
		return Find(_object, relativePath);
	}

	public void PollTextProperties()
	{
	}

	public void PollVertexColors()
	{
		_object.topLeft = topLeft;
		_object.topRight = topRight;
		_object.bottomLeft = bottomLeft;
		_object.bottomRight = bottomRight;
	}

	public void PollBounds()
	{
		_object.VerifyProperty("bounds", string.Empty).VerifyProperty("yoffset", "0").Number = yOffsetAsPixels;
	}

	public void PollImageProperties()
	{
		// The cast truncates the index, so 1.7 picks the second name; the index must stay below
		// the name count.
		if(texturePack != null)
			_object.VerifyProperty(IMAGE_STRING, string.Empty).Text = texturePack.GetNames()[(int)texturePackIndex];
	}
	#endregion
}
