/*
 * Wraps a GUI object. Setting visibility writes the flag to every GUIObject in its neuron subtree,
 * while reading it comes from the wrapped object.
 */
using DeepThought;

public class VisibilityGroup
{
	private GUIEd_Object _root;

	public VisibilityGroup(GUIEd_Object root)
	{
		_root = root;
	}

	public bool isVisible
	{
		get{ return _root.isVisible;}
		set{ setVisible(_root._object, value);}
	}

	private void setVisible(Neuron neuron, bool visible)
	{
		GUIObject guiObject = neuron as GUIObject;
		if(guiObject != null)
			guiObject.visible = visible;
		foreach(Neuron child in neuron)
			setVisible(child, visible);
	}
}
