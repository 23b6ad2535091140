/*
 * Fills one grid cell for choosing a unit. An owned unit (UnitIndex above 0) is refreshed by index
 * and, if it belongs to a squad, labeled with that squad's name. A card without an index is loaded
 * from its data, and an empty cell is cleared. Tapping reports the unit index to the select popup.
 */
using UnityEngine;
using DorvaDex.Data;

public class SelectUnitBox : SwipeElement
{
    public UnitInfoThumbnail thumbnail;
    public SelectUnitPopup selectUnitPopup;
    public tk2dTextMesh squadLabel;

    protected ServiceCardData _card;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        _index = index;
        _card = data as ServiceCardData;

        thumbnail.setSlotID(index);

        squadLabel.gameObject.SetActive(false);

        if (data == null)
        {
            thumbnail.Clear();
        }
        else if (_card.UnitIndex > 0)
        {
            thumbnail.Refresh(_card.UnitIndex);
            if (_card.DeckID > 0)
            {
                squadLabel.text = Managers.Deck.GetDeckByID(_card.DeckID).Name;
                squadLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            thumbnail.LoadCard(_card);
        }
    }

    public void onUnitTapped()
    {
        if (_card == null)
            return;
        selectUnitPopup.onUnitTapped(_card.UnitIndex);
    }
}
