/*
 * Shows a unit's name, rarity, stats and effects in a panel that starts hidden and opens whenever
 * data loads. LoadCardData shows stored card data without combat effects. LoadCard also keeps the
 * combat entity, so its status effects and attack buffs are listed.
 */
using UnityEngine;
using System.Collections;

public class UnitDetailPanel : MonoBehaviour
{
    public UnitStatPanel statPanel;
    public RarityIndicator indicator;
    public tk2dTextMesh nameLabel;

    private ServiceCardData cardData;
    private CombatEntity entity;

    void Start()
    {
        Close();
    }
    
    void Update ()
    {
    }
    
    public void Close()
    {
        gameObject.SetActive( false );
    }
    
    private void updateData()
    {
        gameObject.SetActive( true );
        Tyrant.Data.Card c = Managers.Card.GetCardByID(cardData.CardID);
        nameLabel.text = Managers.Card.GetCardByID(cardData.CardID).Name;
		statPanel.load( cardData );
        updateEffects();
        indicator.setRarity(c.Rarity);
    }
    
    public void LoadCardData( ServiceCardData cardData )
    {
        this.cardData = cardData;
        // Clears any earlier entity so its effects are not listed for this card.
        entity = null;
        updateData();
    }
    
    public void LoadCard( CombatEntity entity )
    {
        cardData = entity.cardData;
        this.entity = entity;
        updateData();
    }
    
    private void updateEffects()
    {
        if( entity == null )
        {
            return;
        }
        
        // Each value in the status table is cast to CombatEffect, and any other type would throw.
        Hashtable hash = entity.getStatus();
        foreach( object key in hash.Keys )
        {
            CombatEffect effect = (CombatEffect )hash[key];
            statPanel.addEffect( effect.StatusName, effect.Amount, effect.IsDebuff );
        }
        
        // The berserk total is added every time, even when it is zero.
        statPanel.addEffect( "Berserked", entity.getAttackBuff( AttackBuffType.Permanent ), false );
        
        // Rally and suppression buffs are netted: +2 rally and -5 suppression give -3, shown as
        // Suppressed 3, a debuff, and a net of 0 adds neither.
        int tempBuff = entity.getAttackBuff( AttackBuffType.TempClearBegin ) + entity.getAttackBuff( AttackBuffType.TempClearEnd );
        if( tempBuff > 0 )
        {
            statPanel.addEffect( "Rallied", tempBuff, false );
        }
        else if( tempBuff < 0 )
        {
            statPanel.addEffect( "Suppressed", -tempBuff, true );
        }
    }
    
    public void Hide()
    {
        gameObject.SetActive( false );
    }
    
    public int getUID() { if (cardData == null) return -1; return -1; }
}
