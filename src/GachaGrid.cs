/*
 * A swipe grid whose element update only defers to the base grid.
 */
using UnityEngine;

public class GachaGrid : SwipeGrid
{
	protected override void UpdateElements()
	{
		base.UpdateElements();
	}
}
