/*
 * Draws one squad entry. A null deck is a locked slot, labeled with level index+1 and with its
 * button disabled. DeckID 0 is the reserves, and any other deck shows its name. Tapping broadcasts
 * SQUAD_SELECTED with the stored deck, which is null for locked slots.
 */
using UnityEngine;
using DorvaDex.Data;

public class SquadBox : SwipeElement
{
    public tk2dTextMesh nameLabel;
    public tk2dSprite lockIcon;
    public tk2dTextMesh lockLevelLabel;
    public SquadPopup squadPopup;

    protected ServiceDeckData _deck;
    
    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        // Stays 0 for locked and reserve entries, so both of those are highlighted when the
        // popup's deck ID is 0.
        int deck_id = 0;
        tk2dButton btn = GetComponent<tk2dButton>();

        _deck = data as ServiceDeckData;

        if (_deck == null)
        {
            //not unlocked
            lockIcon.gameObject.SetActive(true);
            nameLabel.gameObject.SetActive(false);
            // The slot at index 2 reads Level 3.
            lockLevelLabel.text = "Level " + (index + 1);
            btn.enabled = false;
        }
        else if (_deck.DeckID == 0)
        {
            //reserves
            nameLabel.text = "Reserves";
            lockIcon.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(true);
            btn.enabled = true;
        }
        else
        {
            nameLabel.text = _deck.Name;
            lockIcon.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(true);
            deck_id = _deck.DeckID;
            btn.enabled = true;
        }

        tk2dSlicedSprite slice = GetComponent<tk2dSlicedSprite>();
        if (slice != null)
        {
            if (squadPopup.getDeckID() == deck_id)
            {
                Managers.Sprite.SwapSprite(slice, TSprite.UI, "button_generic_blue_on");
            }
            else
            {
                Managers.Sprite.SwapSprite(slice, TSprite.UI, "button_generic_cyan_off");
            }
            // Rebuilt after the frame swap so the new sprite is applied to the sliced mesh.
            slice.Build();
        }

    }

    public void onButtonTapped()
    {
        Messenger<ServiceDeckData>.Broadcast("SQUAD_SELECTED", _deck);
    }
}
