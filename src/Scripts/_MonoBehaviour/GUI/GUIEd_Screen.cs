/*
 * Looks up its dock by name through the registered layout facade on every access, and finds GUI
 * objects inside that dock by path.
 */
using UnityEngine;

public class GUIEd_Screen : MonoBehaviour
{
	public string dockName;

	public GUIScreenDock dock
	{
		get{ return Facades<GUILayoutFacade>.Instance.GetDock(dockName);}
	}

	public GUIEd_Object GetGUIObject(string path)
	{
		return GUIEd_Object.Find(dock, path);
	}
}
