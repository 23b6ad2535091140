/*
 * Draws a row of icons by cloning a template sprite, one per rarity point. The row can also serve
 * as a level gauge, with the first icons swapped to a filled sprite.
 */
using UnityEngine;

public class RarityIndicator : MonoBehaviour
{
    public tk2dSprite rarityIndicatorTemplate;
    public bool leftAlign = false;
    public int size = 40;

    tk2dSprite[] icons;

	// Use this for initialization
	void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}

    public void setRarity(int rarity)
    {
        // Icons from an earlier call are destroyed first, so repeated calls never stack rows.
        if (icons != null)
        {
            foreach (tk2dSprite icon in icons)
            {
                Destroy(icon.gameObject);
            }
        }

        // horizontal
        int current_x;
        if (leftAlign)
        {
            current_x = 0;
        }
        else
        {
            // Centers the row on this object. For rarity 3 and size 40, start x is 20 - 60 = -40,
            // so the icons sit at -40, 0 and 40.
            current_x = (size / 2) - ((rarity * size) / 2);
        }

        icons = new tk2dSprite[rarity];
        for (int index_rarity = 0; index_rarity < rarity; index_rarity++)
        {
            if (index_rarity < icons.Length)
            {
                tk2dSprite star = (tk2dSprite)Instantiate(rarityIndicatorTemplate);
                star.transform.parent = transform;
                star.transform.localPosition = new Vector3(current_x + (size * index_rarity), 0, -0.1f);
                star.transform.localScale = star.transform.parent.localScale;
                icons[index_rarity] = star;
                star.gameObject.SetActive(true);
            }
        }
    }

    public void setLevel(int level, int maxLevel)
    {
        // Builds maxLevel icons, then swaps the first level of them to the full sprite. For level
        // 2 of 5, two icons are filled.
        setRarity(maxLevel);
        for (int index_level = 0; index_level < level; index_level++)
        {
            if (index_level < icons.Length)
            {
                Managers.Sprite.SwapSprite(icons[index_level], TSprite.UI, "upgrade_level_full");
            }
         }
    }
}
