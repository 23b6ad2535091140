/*
 * One selectable war bond offer in the store. Refresh fills its labels from a WarBondData. Select
 * and Deselect swap the background sprite and toggle the check mark. A tap plays a sound and
 * broadcasts the held data so the popup can start a purchase.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Buy War Bond Item")]
public class BuyWarBondItem : MonoBehaviour
{
    public tk2dSprite CheckMark;
    public tk2dTextMesh WarBondAmount;
    public tk2dTextMesh WarBondCost;
    public string BGSpriteName;
    public string BGSelectedSpriteName;
    public AudioClip TappedSound;

	WarBondData _wbData = null;
	public WarBondData WBData { 
		get { return _wbData; }
	}

    protected tk2dSprite _background;

    #region Core Methods

    private void Awake()
    {
        // The background sprite must sit on this same object, because Select and Deselect swap it.
        _background = gameObject.GetComponent<tk2dSprite>();
    }

    private void Start()
    {
    }
		
	public void Refresh(WarBondData wb)
	{
		_wbData = wb;

		WarBondAmount.text 	= wb.WarBondAmount.ToString();
		WarBondCost.text 	= wb.WarBondCost;
	}

    public void Select()
    {
        Managers.Sprite.SwapSprite(_background, TSprite.UI, BGSelectedSpriteName);
        CheckMark.gameObject.SetActive(true);
    }

    public void Deselect()
    {
        Managers.Sprite.SwapSprite(_background, TSprite.UI, BGSpriteName);
        CheckMark.gameObject.SetActive(false);
    }

    public void ItemTapped()
    {
        Managers.Audio.PlaySound(TappedSound);
		// The broadcast carries null if Refresh has not been called yet.
		Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", WBData);
    }
    #endregion
}
