/*
 * Base for consumable items: each keeps its owned count in a Neuron handed over by Init, and
 * subclasses override the name, the use action and the icon.
 */
using DeepThought;
using UnityEngine;

public class ExpenadableItem
{
	protected Neuron _numberOwnedNeuron;
	
	public int numberOwned
	{
		get
		{
			return (int)_numberOwnedNeuron.Number;
		}
		set
		{
			_numberOwnedNeuron.Number = value;
		}
	}
	
	public virtual string GetName()
	{
		return "defaultItem";
	}
	
	public virtual void Init( Neuron numberOwnedNeuron )
	{
		_numberOwnedNeuron = numberOwnedNeuron;
	}
	
	public virtual void UseItem(Actor playerActor, Transform aimTarget) {}
	public virtual Texture2D GetIcon () {return null;}
}
