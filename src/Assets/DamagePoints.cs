/*
 * Shows a floating damage number. init sets up a TextMesh for an integer, finds the main camera
 * and records a point floatToHeight above the spawn position. Update counts lifeTime down while it
 * moves the text up, fades it from startColour to endColour and turns it to face the camera, then
 * despawns it at zero. The static helpers recolour the materials on every MeshRenderer under an
 * object, or on its SkinnedMeshRenderers when it has no MeshRenderer, by writing _Color and/or
 * _TintColor.
 */
using UnityEngine;

public class DamagePoints : MonoBehaviour {

	public Color startColour;
	public Color endColour;
	public float floatToHeight = 0.5f;
	public float lifeTime = 0.6f;
	public Font fontToUse;
	public float characterSize = 1;
	
	private TextMesh textMesh;
	private int pointsToDisplay;
	private float currentLifeTime;
	private Camera mainCamera;
	private Transform targetTransform;
	private Vector3 targetCoOrdinates;
	private Vector3 startpos;
	private bool isReady;
	
	public void init( int pointsToDisplay)
	{
		// A disabled renderer despawns the object at once. isReady stays false, so Update does
		// nothing.
		if( renderer.enabled==false )
		{
			PrefabSpawner.Destroy(gameObject);
			return;
		}
			
		startpos = transform.position;
		
		this.pointsToDisplay = pointsToDisplay;
		textMesh = gameObject.GetComponent<TextMesh>();
		if( textMesh == null )
		{
			textMesh = gameObject.AddComponent<TextMesh>();
		}
		textMesh.font = fontToUse;
		textMesh.characterSize = characterSize;
		textMesh.alignment = TextAlignment.Center;
		textMesh.anchor = TextAnchor.MiddleCenter;
		
		
		// Only the first object tagged MainCamera is used. With none, the text keeps its own
		// rotation.
		GameObject[] mainCameraGOs = PrefabSpawner.FindGameObjectsWithTag("MainCamera");
		if( mainCameraGOs.Length > 0 )
		{
			if( mainCameraGOs[0] != null )
			{
				mainCamera = mainCameraGOs[0].GetComponent<Camera>();
			}
		}
		
		targetCoOrdinates = transform.position;
		targetCoOrdinates.y += floatToHeight;
		
		currentLifeTime = lifeTime;
		
		isReady = true;
	}

	void Update () {
		
		if( !isReady )
		{
			return;
		}
		
		currentLifeTime -= Time.deltaTime;
		
		// lerpVal runs from 1 at spawn to 0 at expiry. With lifeTime 0.6, after 0.3 s it is 0.5,
		// so the colour and height are halfway.
		float lerpVal = currentLifeTime / lifeTime;
		
		if( textMesh != null )
		{
			textMesh.text = pointsToDisplay +"";
			setColourOnAllChildernOf(gameObject, Color.Lerp(endColour, startColour, lerpVal));
		}
		
		// The arguments are reversed, so lerpVal 1 gives the start position and 0 gives the raised
		// target.
		transform.position = Vector3.Lerp(targetCoOrdinates, startpos, lerpVal);
		
		if( mainCamera != null )
		{
			transform.rotation = mainCamera.transform.rotation;
		}
		
		// lerpVal can go below zero between frames, so the check is for any value that is not
		// positive.
		if( lerpVal <= 0 )
		{
			PrefabSpawner.Destroy( gameObject );
		}
	}
	
	public static void setAlphaOnAllChildernOf( GameObject gObject, float alpha )
	{
		// The colour's black RGB is ignored because justDoAlpha keeps each material's own RGB.
		setColourOnAllChildernOf( gObject, new Color(0,0,0,alpha), true );
	}
	
	public static void setColourOnAllChildernOf( GameObject gObject, Color colour )
	{
		setColourOnAllChildernOf( gObject, colour, false );
	}
	
	public static void setColourOnAllChildernOf( GameObject gObject, Color colour, bool justDoAlpha )
	{
		// Skinned renderers are searched only when the hierarchy has no MeshRenderer at all.
		Component[] meshRenderers = gObject.GetComponentsInChildren(typeof(MeshRenderer));
		if( meshRenderers.Length > 0 )
		{
			foreach( MeshRenderer meshRenderer in meshRenderers )
			{
				setColourOnMaterials(meshRenderer.materials, colour, justDoAlpha );
			}
		}
		else
		{
			Component[] skinnedMeshRenderers = gObject.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
			if( skinnedMeshRenderers != null )
			{
				foreach( SkinnedMeshRenderer meshRenderer in skinnedMeshRenderers )
				{
					setColourOnMaterials(meshRenderer.materials, colour, justDoAlpha );
				}
			}
		}
	}
	
	public static void setColourOnMaterials( Material[] materials, Color colour, bool justDoAlpha )
	{
		foreach( Material mat in materials )
		{
			// When a material has both properties, the _TintColor value is read last and wins, and
			// both properties are then written with the same colour. When it has neither, nothing
			// is written.
			Color matColour = Color.black;
			if( mat.HasProperty("_Color") )
			{
				matColour = mat.GetColor("_Color");
			}
			if( mat.HasProperty("_TintColor") )
			{
				matColour = mat.GetColor("_TintColor");
			}
				
			if( justDoAlpha )
			{
				matColour.a = colour.a;
			}
			else
			{
				matColour = colour;
			}
			
			if( mat.HasProperty("_Color") )
			{
				mat.SetColor("_Color", matColour);
			}
			if( mat.HasProperty("_TintColor") )
			{
				mat.SetColor("_TintColor", matColour);
			}
		}
	}
}
