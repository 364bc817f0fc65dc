// Stand-in for the Unity 4 engine (UnityEngine): LayerMask and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "Player", 8 }, { "Enemy", 11 }, { "PlayerAlly", 13 }, { "DestructableItem", 14 }, { "debris", 15 }, { "Scenery", 18 }
		};

		private int mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.mask;
		}

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
