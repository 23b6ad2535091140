/*
 * On tap, shows the shared tooltip with this button's icon name, title, description and icon scale
 * from the UI sprite set.
 */
using UnityEngine;

public class TooltipButton : MonoBehaviour
{
	//	VARIABLES
	public string iconName;
	public string name;
	public string desc;
	public float scale = 1;

    public void onTapTooltip()
    {
		Managers.ScreenMgr.Tooltip.showTooltip(iconName, TSprite.UI, name, desc, scale);
    }
}
