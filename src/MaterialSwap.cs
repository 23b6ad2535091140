/*
 * Temporarily replaces each child renderer's material with one loaded from Resources/Materials for
 * a set duration, after which Update restores the recorded originals. Renderers whose material
 * name contains "shadow" are hidden rather than swapped, and they are shown again on restore.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSwap : MonoBehaviour
{
	private Dictionary<Renderer, Material> oldMaterialMap;
	
	float timeLeft;
	
	public MaterialSwap()
	{
		oldMaterialMap = new Dictionary<Renderer, Material>();
	}
	
	public void swapMaterial(string newMaterial, float duration)
	{
		// A swap already in progress ignores new requests, which also keeps Add from meeting a
		// renderer key that is already in the map.
		if(timeLeft > 0f) {
			return;
		}
		
		Material newMat = (Material)Resources.Load("Materials/" + newMaterial);
		if(newMat != null)
		{
			timeLeft = duration;
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			foreach(var child in renderers)
			{
				oldMaterialMap.Add(child, child.material);
				if(child.material.name.IndexOf("shadow") >= 0) {
					child.gameObject.SetActive(false);
					continue;
				}
				child.material = newMat;
			}
		}
	}
	
	void restoreMaterials()
	{
		foreach(var child in oldMaterialMap.Keys)
		{
			Material oldMat = oldMaterialMap[child];
			child.material = oldMat;
			child.gameObject.SetActive(true);
		}
		oldMaterialMap.Clear();
	}
	
	void Update()
	{
		if(timeLeft > 0f) {
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0f) {
				restoreMaterials();
			}
		}
	}
}
