/*
 * Pairs a material with named texture slots and reapplies every stored texture to that material on
 * demand.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MatAndTex {

	public Material material;
	public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	public void reApply(){
		foreach(KeyValuePair<string, Texture> pair in textures){
			material.SetTexture(pair.Key, pair.Value);
		}
	}
}
