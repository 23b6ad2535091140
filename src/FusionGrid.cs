/*
 * Lists fusion recipes in a swipe grid after clearing it. Researched recipes come first, and each
 * group is in descending getOrder.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FusionGrid : SwipeGrid
{
	public int Rarity;
	
	public void LoadFusions(List<ServiceFusionData> fusions)
	{
		EmptyData();

		List<DorvaDex.Data.DataObject> recipes = new List<DorvaDex.Data.DataObject>();
		foreach(ServiceFusionData recipe in fusions)
		{
			recipes.Add(recipe);
		}
	
		recipes.Sort( (DorvaDex.Data.DataObject i1, DorvaDex.Data.DataObject i2) => {
			ServiceFusionData v1 = i1 as ServiceFusionData;
			ServiceFusionData v2 = i2 as ServiceFusionData;

			if (v1.isResearched != v2.isResearched) 
			{
				// true compares above false, so comparing v2 to v1 puts researched recipes first;
				// orders 5 and 2 come out as 5, then 2.
				return v2.isResearched.CompareTo(v1.isResearched);
			}
			else
			{
				return v2.getOrder().CompareTo(v1.getOrder());
			}
		 });

		RefreshData(recipes);
	}
}
