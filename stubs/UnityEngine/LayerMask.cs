// Stand-in for the Unity 4 engine (UnityEngine): LayerMask and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
			{ "Player", 8 }, { "PlayerProjectile", 9 }, { "Squadmate", 10 }, { "Enemy", 11 }, { "EnemyProjectile", 12 },
			{ "PlayerAlly", 13 }, { "DestructableItem", 14 }, { "debris", 15 }, { "Scenery", 18 }, { "EnvironmentProjectile", 24 }
		};

		private int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		public static string LayerToName(int layer)
		{
			foreach (KeyValuePair<string, int> pair in layers)
			{
				if (pair.Value == layer)
					return pair.Key;
			}
			return "";
		}
	}
}
