/*
 * Shows level copies of a template sprite in a row spaced by offset, all tinted with the rarity
 * color for that level.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankIndicator : MonoBehaviour {
	[SerializeField]
	private tk2dBaseSprite template;
	[SerializeField]
	private Vector3 offset;
	private List<tk2dBaseSprite> Images = new List<tk2dBaseSprite>();
	
	void Awake()
	{
		Images.Add(template);
	}
	
	/// <summary>
	/// Sprites are added as needed but never removed, and extras are hidden. Level 3 places them at
	/// 0, offset and 2 × offset.
	/// </summary>
	public void SetRarity(int level)
	{
		//grow if need be
		if(Images.Count<level){
			while(Images.Count<level){
				tk2dBaseSprite newRarity = Instantiate(template) as tk2dBaseSprite;
				newRarity.transform.parent = transform;
				newRarity.transform.localScale = template.transform.localScale;
				Images.Add(newRarity);
			}
		}

		for(int i = 0; i < Images.Count; i++){
			Images[i].gameObject.SetActive(i<level);
			Images[i].color = Managers.Card.getRarityColor(level);
			Images[i].transform.localPosition = offset*i;
		}
	}
}
