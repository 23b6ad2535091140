/*
 * Fills and opens a tooltip with an optional icon, a title and a message. Without a sprite name
 * the icon is hidden and the title is centred at x = 0. With one, the icon is swapped in and the
 * title is left-anchored at x = -100 beside it.
 */
using UnityEngine;

public class TooltipPopup : Popup
{
	//	VARIABLES
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh label;
	public tk2dSprite icon;

	public void showTooltip(string spriteName, TSprite type, string name, string message, float scale=1)
	{
		if (string.IsNullOrEmpty(spriteName))
		{
			icon.gameObject.SetActive(false);
			nameLabel.transform.localPosition = new Vector3(0, nameLabel.transform.localPosition.y, nameLabel.transform.localPosition.z);
			nameLabel.anchor = TextAnchor.MiddleCenter;
		}
		else
		{
			Managers.Sprite.SwapSprite(icon, type, spriteName);
			icon.gameObject.SetActive(true);
			nameLabel.transform.localPosition = new Vector3(-100, nameLabel.transform.localPosition.y, nameLabel.transform.localPosition.z);
			nameLabel.anchor = TextAnchor.MiddleLeft;
		}

		label.text = message;
		nameLabel.text = name;
		icon.scale = scale * Vector3.one;

		OpenPopup();
	}
}
