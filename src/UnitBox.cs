/*
 * Fills one grid cell from card data and opens a unit popup on tap. A card with a UnitIndex above
 * 0 is an owned unit and is shown and opened by index. Otherwise the card data itself is used, and
 * a null cell is cleared.
 */
using UnityEngine;
using DorvaDex.Data;

public class UnitBox : SwipeElement
{
    public UnitInfoThumbnail thumbnail;
    public UnitInfoPopup unitInfoPopup;
    public HomeBaseController baseController;
    public GameObject upgradeArrow;
    public bool IsReserve;

    protected ServiceCardData _card;
    
    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        _index = index;
        _card = data as ServiceCardData;

        thumbnail.setSlotID(index);            

        int cardID = _card == null ? 0 : _card.CardID;
        // Empty cells use card ID 0 in the tutorial element name.
        thumbnail.setTutorialElement("squadSlot." + cardID, TPromptOrientation.PointingUp);

        if (data == null)
        {           
            thumbnail.Clear();           
        }  
        else if (_card.UnitIndex > 0)
        {
            thumbnail.Refresh(_card.UnitIndex);            
        }
        else
        {
            thumbnail.LoadCard(_card);
        }

        if (upgradeArrow != null)
        {
            // The arrow shows only when no unit upgrade is running, the card is below its max
            // level, and its upgrade cost is within the player's salvage points.
            if (_card != null && !Managers.Card.isUpgrading() && _card.Level < Managers.Card.getMaxLevel(_card.CardID) && _card.UpgradeCost <= Managers.Player.SalvagePoints)
            {
                upgradeArrow.SetActive(true);
                Managers.Tutorial.SendEvent("nav", "unitSquadUpgrade");
            }
            else
            {
                upgradeArrow.SetActive(false);
            }
        }
    }

    public void onUnitTapped()
    {
        if (_card == null)
        {
            return;
        }
        else if (_card.UnitIndex > 0)
        {
            // The home base controller is preferred; the unit info popup is used only when no
            // controller is set.
            if (baseController != null)
            {
                baseController.openUnitPopup(_card.UnitIndex);
            }
            else if (unitInfoPopup != null)
            {
                unitInfoPopup.OpenPopup(_card.UnitIndex);
            }
        }
        else
        {
            if (baseController != null)
            {
                baseController.openUnitPopup(_card);
            }
            else if (unitInfoPopup != null)
            {
                unitInfoPopup.OpenPopup(_card);
            }
        }
    }

    public void onAddUnit(UnitInfoThumbnail thumb)
    {
       // Adds the thumbnail's unit to the current deck at this cell's index.
       Managers.Deck.AddCardToDeck(Managers.Deck.CurrentDeckID, thumb.getUnitIndex(), _index);
    }
}
