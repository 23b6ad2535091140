/*
 * Runs a single salvage slot. onAddUnit places one unit card on the panel with its scrap value and
 * model, and removes it from the inventory grid. onSalvageTapped salvages the card, plays the
 * crusher effects and blocks new units until Clear runs after salvageDelay seconds. The scrap
 * total label follows PLAYER_SETTING_UPDATED messages, and a gain effect plays when the shown
 * number changes.
 */
using UnityEngine;

public class SalvagePanel : MonoBehaviour
{
    [SerializeField]
    MeshAsset unitMesh;
    [SerializeField]
    Transform portraitTransform;
    [SerializeField]
    UnitInfoPopup unitInfoPopup;
    [SerializeField]
    Animation scrapCrusher;
    [SerializeField]
    GameObject scrapFX;
    [SerializeField]
    tk2dTextMesh scrapTotal;
    [SerializeField]
    tk2dTextMesh scrapValue;
    [SerializeField]
    UnitGrid inventory;
    [SerializeField]
    SquadPopup squadPopup;
    [SerializeField]
    ParticleSystem salvageGainFX;
    [SerializeField]
    float salvageDelay;

    ServiceCardData cardData = null;

    /// <summary>
    /// False between a salvage and its delayed Clear; onAddUnit rejects units while it is false.
    /// </summary>
    bool acceptUnits=true;

    public void OnEnable()
    {
        scrapTotal.text = Managers.Player.SalvagePoints.ToString();
        scrapFX.SetActive(false);
        Clear();
        Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
    }

    public void Clear()
    {
        scrapValue.text = string.Empty;
        scrapValue.color = Color.white;
        if (unitMesh != null)
            unitMesh.clearMesh();
        cardData = null;
        acceptUnits = true;
    }

    public void onSalvageTapped()
    {
        if (cardData == null)
            return;

        Managers.Store.SalvageCard(cardData.UnitIndex);
        Managers.Audio.PlaySound("salvage");
        // Rewinds the crusher clip so that it replays from the start on repeated salvages.
        scrapCrusher[scrapCrusher.clip.name].time = 0;
        scrapCrusher.Play();
        // Deactivating before reactivating restarts the effect even if it is still active from the
        // last salvage.
        scrapFX.SetActive(false);
        scrapFX.SetActive(true);
        acceptUnits = false;
        Invoke("Clear", salvageDelay);
    }

    public void OnPlayerSettingUpdated()
    {
        // Compares against the label's current text, so the effect plays only when the stored
        // total differs from what was last shown.
        if (System.Convert.ToInt32(scrapTotal.text) != Managers.Player.SalvagePoints)
            salvageGainFX.Play();
        scrapTotal.text = Managers.Player.SalvagePoints.ToString();
    }

    public void onAddUnit(UnitInfoThumbnail thumb)
    {
        // A unit that is being upgraded at that moment, or one added before the last salvage's
        // delayed clear, cannot be put on the salvage panel.
        if (!acceptUnits || thumb == null || (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == thumb.card.UnitIndex))
            return;

        cardData = thumb.card;
        scrapValue.text = "+" + cardData.SalvageValue;
        scrapValue.color = Managers.Card.getRarityColor(Managers.Card.getCardRarity(cardData.CardID));
        Tyrant.Data.Card card = Managers.Card.GetCardByID(cardData.CardID);
        // The mesh holder is created on demand when none was assigned.
        if (unitMesh == null)
            unitMesh = new MeshAsset();
        unitMesh.loadMesh(card.MeshName, card.BundleID, portraitTransform, null);
        squadPopup.Refresh();
        inventory.RemoveUnit(thumb.card);
    }

    public void onUnitTapped()
    {
        Clear();
        squadPopup.Refresh();
    }
}
