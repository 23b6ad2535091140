/*
 * Shows one research category as a selectable box. Its badge counts the upgrades available in that
 * category, and tapping hands the category ID to the upgrade popup.
 */
using UnityEngine;

public class ResearchCategoryBox : SwipeElement
{
    public const int HELI_CATEGORY_ID = 1;
    public const int EQUIPMENT_CATEGORY_ID = 2;
    public const int FUSION_CATEGORY_ID = 3;

    public int categoryID;
    public HeliUpgradePopup upgradePopup;

    public tk2dSprite sprite;
    public tk2dTextMesh label;
    public tk2dSlicedSprite frame;
    public tk2dTextMesh countLabel;

    public void refresh()
    {
        int num = Managers.Upgrade.getNumAvailableUpgrades(categoryID);
        // The badge is hidden when the count is zero or negative.
        if (num > 0)
        {
            countLabel.text = "" + num;
            countLabel.gameObject.SetActive(true);
        }
        else
        {
            countLabel.gameObject.SetActive(false);
        }
    }

    public void onTapped()
    {
        upgradePopup.setCategory(categoryID);
    }

    public void setSelected( bool selected )
    {
        // A selection change also refreshes the badge. The selected box gets the amber frame and
        // the others cyan.
        refresh();
        string sprStr = selected ? "button_generic_amber_off" : "button_generic_cyan_off";
        Managers.Sprite.SwapSprite(frame, TSprite.UI, sprStr);
    }
}
