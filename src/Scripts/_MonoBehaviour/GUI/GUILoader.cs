/*
 * Copies the loader's first GUIObject child, through its XML form, into a dock and keeps the first
 * neuron created as Root.
 */
using System.Collections.Generic;
using DeepThought;

public class GUILoader : Neuron
{
	public Neuron Root;

	public GUILoader(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public void LoadUnder(GUIScreenDock parent)
	{
		foreach(Neuron child in this){
			if(child is GUIObject){
				List<Neuron> created = new List<Neuron>();
				parent.merge(child.toXml(), created);
				Root = created[0];
				return;
			}
		}
	}
}
