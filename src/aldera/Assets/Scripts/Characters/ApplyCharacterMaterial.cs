/*
 * On Awake, records each distinct material on the object's child mesh and skinned mesh renderers,
 * along with any textures it holds under a fixed list of property names. It then swaps those
 * renderers' materials for one loaded from Resources, chosen by the current scene name and by
 * whether the object's name contains "HD" or "Brain". The records live in materialsUsed, and
 * whenever application focus changes, each record's reApply is called. The renderer arrays cached
 * in mrs and smrs are shared by the recording pass and the swap pass. Because recording runs
 * first, the records hold the materials the object had before the swap.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApplyCharacterMaterial : MonoBehaviour {

	private const string MAT_CHAR_SPACEPORT = "character_texture_SPACEPORT";
	private const string MAT_CHAR_SCRAPYARD = "character_texture_SCRAPYARD" ;
	private const string MAT_CHAR_CITY = "character_texture_CITY" ;
	private const string MAT_CHAR_SHOPPINGMALL = "character_texture_SHOPPINGMALL" ;

	private const string MAT_CHAR_SPACEPORT_HD = "character_texture_SPACEPORT_HD";
	private const string MAT_CHAR_SCRAPYARD_HD = "character_texture_SCRAPYARD_HD" ;
	private const string MAT_CHAR_CITY_HD = "character_texture_CITY_HD" ;
	private const string MAT_CHAR_SHOPPINGMALL_HD = "character_texture_SHOPPINGMALL_HD" ;

	/// <summary>
	/// Texture property names probed on each recorded material. Every name here is distinct, so
	/// each is stored at most once per material, and only when the property exists and holds a
	/// non-null texture.
	/// </summary>
	private static string[] TEXTURE_NAMES = new string[]{"character_texture_HD", "character_transparent_blue", "character_transparent_dark_green", "character_transparent_green", "character_transparent_grey", "character_transparent_lime", "character_transparent_orange", "character_transparent_yellow", "decals", "character_colour", "character_texture_CITY", "character_texture_CITY_HD", "character_texture_SCRAPYARD", "character_texture_SCRAPYARD_HD", "character_texture_SHOPPINGMALL", "character_texture_SHOPPINGMALL_HD", "character_texture_SPACEPORT", "character_texture_SPACEPORT_HD"};



	/// <summary>
	/// Set only at the end of a completed swap. An unrecognised scene returns earlier, so the flag
	/// stays false.
	/// </summary>
	private bool hasAppliedMaterial = false;

	/// <summary>
	/// Lazily filled caches of child renderers. An empty array counts as unfilled and is queried
	/// again.
	/// </summary>
	private MeshRenderer[] mrs;
	private SkinnedMeshRenderer[] smrs;

	public List<MatAndTex> materialsUsed = new List<MatAndTex>();

	// Use this for initialization
	void Awake(){
		if(hasAppliedMaterial) return;
		ApplyLevelSpecificMaterial();
	}

    /// <summary>
    /// Without doForce, an already populated list is kept as is. With doForce, the list is rebuilt
    /// from whatever materials the renderers hold now, which may already be the swapped ones.
    /// </summary>
    public void addAllMaterials(bool doForce = false)
    {
        if (!doForce && materialsUsed != null && materialsUsed.Count > 0) return;
        materialsUsed = new List<MatAndTex>();
        if(mrs == null || mrs.Length == 0)
        {
            mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
        }
        for (int i = mrs.Length - 1; i >= 0; --i)
        {
            // The single material is also the first entry of sharedMaterials. The duplicate check
            // in addNewMaterial stores it once.
            addNewMaterial(mrs[i].sharedMaterial);
            addNewMaterial(mrs[i].sharedMaterials);
        }
        if (smrs == null || smrs.Length == 0)
        {
            smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        }
        for (int i = smrs.Length - 1; i >= 0; --i)
        {
            addNewMaterial(smrs[i].sharedMaterial);
            addNewMaterial(smrs[i].sharedMaterials);
        }
    }

    void addNewMaterial(Material[] mats)
    {
        if (mats == null || mats.Length == 0) return;
        for (int i = mats.Length - 1; i >= 0; --i)
        {
            addNewMaterial(mats[i]);
        }
    }

    void addNewMaterial(Material mat)
    {
        if (mat == null) return;
        if (materialsUsed == null) materialsUsed = new List<MatAndTex>();
        // Linear scan by reference, so a material shared across several renderers gets one record.
        for (int i = 0; i < materialsUsed.Count; ++i)
        {
            if (materialsUsed[i].material == mat) return;
        }

        MatAndTex thisMatTex = new MatAndTex();
        thisMatTex.material = mat;
        for(int i = TEXTURE_NAMES.Length-1; i >= 0; --i)
        {
            Texture tex = null;
            // The HasProperty guard limits GetTexture to properties the material's shader actually
            // declares.
            if(mat.HasProperty(TEXTURE_NAMES[i]))
            {
                tex = mat.GetTexture(TEXTURE_NAMES[i]);
            }
            if(tex != null)
            {
                thisMatTex.textures.Add(TEXTURE_NAMES[i], tex);
            }
        }
        materialsUsed.Add(thisMatTex);
    }

    /// <summary>
    /// Records are walked from last to first, and null entries are skipped.
    /// </summary>
    void OnApplicationFocus()
    {
        if (materialsUsed == null || materialsUsed.Count == 0) return;
        for (int i = materialsUsed.Count - 1; i >= 0; --i)
        {
            if (materialsUsed[i] != null) materialsUsed[i].reApply();
        }
    }

	void ApplyLevelSpecificMaterial(){
        // Must run before any material is replaced, so the snapshot captures the original
        // materials.
        addAllMaterials();

        Material cMat = null;
        // Case-sensitive substring test. For example, "Enemy_HD" in "Level_City" gets
        // MAT_CHAR_CITY_HD, while "Enemy" in the same scene gets MAT_CHAR_CITY.
        if (gameObject.name.Contains("HD") || gameObject.name.Contains("Brain"))
        {
            switch (Application.loadedLevelName)
            {
                case "Level_Spaceport":
                    cMat = (Material)Resources.Load(MAT_CHAR_SPACEPORT_HD);
                    break;
                case "Level_Scrapyard":
                    cMat = (Material)Resources.Load(MAT_CHAR_SCRAPYARD_HD);
                    break;
                case "Level_City":
                    cMat = (Material)Resources.Load(MAT_CHAR_CITY_HD);
                    break;
                case "Level_ShoppingMall":
                    cMat = (Material)Resources.Load(MAT_CHAR_SHOPPINGMALL_HD);
                    break;
                default:
                    // In any other scene, the method leaves every renderer untouched and does not
                    // set hasAppliedMaterial.
                    return;

            }
        }
        else
        {
            switch (Application.loadedLevelName)
            {
                case "Level_Spaceport":
                    cMat = (Material)Resources.Load(MAT_CHAR_SPACEPORT);
                    break;
                case "Level_Scrapyard":
                    cMat = (Material)Resources.Load(MAT_CHAR_SCRAPYARD);
                    break;
                case "Level_City":
                    cMat = (Material)Resources.Load(MAT_CHAR_CITY);
                    break;
                case "Level_ShoppingMall":
                    cMat = (Material)Resources.Load(MAT_CHAR_SHOPPINGMALL);
                    break;
                default:
                    return;

            }
        }



        if(mrs == null || mrs.Length == 0){
			mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
		}
		for(int i = mrs.Length - 1; i >= 0; --i){
			// Every plain mesh renderer gets the single level material, with light probes turned
			// off.
			mrs[i].sharedMaterial = cMat;
			mrs[i].useLightProbes = false;
		}

		if(smrs == null || smrs.Length == 0){
			smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		}
		for(int i = smrs.Length - 1; i >= 0; --i){

            // A skinned renderer with one slot is replaced outright.
            if (smrs[i].sharedMaterials.Length == 1)
            {
                smrs[i].sharedMaterial = cMat;
                smrs[i].useLightProbes = false;
            }
            else
            {
                smrs[i].useLightProbes = false;
                // With several slots, any slot whose material name contains "transparent" keeps
                // its material, and every other slot gets cMat. For example, [body,
                // character_transparent_blue] becomes [cMat, character_transparent_blue].
                if (!smrs[i].sharedMaterial.name.Contains("transparent"))
                {
                    smrs[i].sharedMaterial = cMat;
                }
                // The array is edited and then assigned back at the end, because writing the whole
                // array is what updates the renderer's slots.
                Material[] mats = smrs[i].sharedMaterials;
                for(int j = 0; j < smrs[i].sharedMaterials.Length; ++j)
                {
                    if (!smrs[i].sharedMaterials[j].name.Contains("transparent"))
                    {
                        mats[j] = cMat;
                    }
                }
                smrs[i].sharedMaterials = mats;
            }
		}

		hasAppliedMaterial = true;
	}
}
