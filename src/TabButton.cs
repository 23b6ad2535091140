/*
 * Switches a tab on or off: shows or hides its panel and swaps this object's sprite to the on or
 * off name.
 */
using UnityEngine;

public class TabButton : MonoBehaviour {

    public string buttonID;
    public GameObject tabPanel;

    public string buttonOnSprite;

    public string buttonOffSprite;

    public void setSelected(bool selected)
    {
        tk2dSprite myImage = gameObject.GetComponent<tk2dSprite>();

        tabPanel.SetActive(selected);

        if (selected)
        {
            // The sprite swap is skipped when this object has no tk2dSprite.
            if (myImage)
            {
                Managers.Sprite.SwapSprite(myImage, TSprite.UI, buttonOnSprite);
            }


        }
        else
        {
            if (myImage)
            {

                Managers.Sprite.SwapSprite(myImage, TSprite.UI, buttonOffSprite);


            }

        }
    }
}
