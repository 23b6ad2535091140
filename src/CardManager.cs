/*
 * Loads card, card set, skill type and unit type tables from the "cardsdata" text the data manager
 * returns, and answers lookups on them for the rest of the game. Startup only starts a coroutine,
 * and the manager reports Started once the last table is read, so callers should wait for that
 * status before querying. Most getters go through GetCardByID and the per-level stats from a
 * card's getLevel, returning null, 0, an empty string or another fixed default when a card, level
 * or skill is missing. It also maps rarity to a colour and reads the player's unit upgrade timer
 * from the player task data.
 */
using Tyrant.Data;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Tyrant/Managers/Card Manager")]
public class CardManager : GameManager
{
    /// <summary>
    /// Rarity colours as RGB in the 0 to 1 range, chosen by getRarityColor for rarities 1 to 7;
    /// COLOR_T1 also serves any other rarity.
    /// </summary>
    private Color COLOR_T1 = new Color(0.720f,0.720f,0.720f);
	private Color COLOR_T2 = new Color(0.420f,1.000f,0.000f);
	private Color COLOR_T3 = new Color(0.000f,0.580f,1.000f);
	private Color COLOR_T4 = new Color(0.720f,0.200f,1.000f);
	private Color COLOR_T5 = new Color(1.000f,0.210f,0.000f);
    private Color COLOR_T6 = new Color(1.000f,0.800f,0.000f);
    private Color COLOR_T7 = new Color(1.000f,1.000f,0.000f);
	
    /// <summary>
    /// Stays null until LoadData reaches the card table; GetAllCards and GetCardByID check for
    /// that.
    /// </summary>
    List<Card> _Cards; // all cards in the game
    List<CardSet> _CardSets;
    List<SkillType> _SkillTypes;
    List<UnitType> _UnitTypes;
    StaticDataProvider<Card, CardMapper> _CardDS;
    StaticDataProvider<CardSet, CardSetMapper> _CardSetDS;
    StaticDataProvider<SkillType, SkillTypeMapper> _SkillTypeDS;
    StaticDataProvider<UnitType, UnitTypeMapper> _UnitTypeDS;
    StaticDataProvider<CardLevel, CardLevelMapper> _CardLevelDS;
    
    public override void Startup ()
    {        
			// Status only becomes Started in OnDataLoaded, after every table below has been read.
			StartCoroutine(LoadData(Managers.Data.GetData("cardsdata"), OnDataLoaded));
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    IEnumerator LoadData(string cardData, Action callback)
    {
		Debug.Log ("card data starting to load...");
		
		// Each yield of 0 waits one frame under Unity's coroutine scheduling, so the four tables
		// are parsed over several frames, skill types first.
		yield return 0;
        _SkillTypeDS = new StaticDataProvider<SkillType, SkillTypeMapper>(cardData);
        // An empty list replaces a null result, so later lookups such as GetSkillTypeByID never
        // search a null list.
        _SkillTypes = _SkillTypeDS.SelectAll() ?? new List<SkillType>();

		yield return 0;
		
        _CardDS = new StaticDataProvider<Card, CardMapper>(cardData);
        _Cards = _CardDS.SelectAll() ?? new List<Card>();
		
		yield return 0;
		
        _CardSetDS = new StaticDataProvider<CardSet, CardSetMapper>(cardData);
        _CardSets = _CardSetDS.SelectAll() ?? new List<CardSet>();

		yield return 0;
		
        _UnitTypeDS = new StaticDataProvider<UnitType, UnitTypeMapper>(cardData);
        _UnitTypes = _UnitTypeDS.SelectAll() ?? new List<UnitType>();
		
		yield return 0;
		
		yield return 0;
		
        // Runs after two more idle frames; here it is OnDataLoaded, which marks the manager
        // Started.
        callback();
    }

    void OnDataLoaded()
    {
        Debug.Log("cards loaded");
        _status = TManagerStatus.Started;
    }

  
    public List<Card> GetAllCards()
    {
        return _Cards ?? new List<Card>();
    }
	
	public List<Card> GetPlayerAttainableCards()
	{
		// Keeps cards with a set ID of zero or more and no fusion level: a card in set 0 with
		// Fusion 0 is kept, one with Fusion 1 is not. A new list is built on every call.
		return new List<Card>(_Cards.Where(card => card.CardSet >= 0 && card.Fusion == 0));
	}
    
    /// <summary>
    /// Scans the loaded list first and asks the card provider only when no loaded card has the ID;
    /// before loading fills _Cards it returns null without asking the provider.
    /// </summary>
    public Card GetCardByID(int cardID)
    {
        if (_Cards == null) return null;
        
        foreach (Card card in _Cards)
        {
            if (cardID == card.ID)
                return card;
        }

        return _CardDS.FindByID(cardID);
    }
    
    public CardLevelStats GetCardStats(int cardID, int level)
    {
        Card card = GetCardByID(cardID);
        if (card == null) return null;

        // getLevel decides which level numbers are valid; a null from it reaches the caller
        // unchanged.
        return card.getLevel(level);
    }
    
    public List<SkillType> GetAllSkills()
    {
        return _SkillTypes;
    }
	
	public int getSkillOrder(string skillTypeID)
	{
		SkillType type = GetSkillTypeByID(skillTypeID);
		// Unknown skill types sort as -1.
		if(type == null) return -1;
		return type.Order;
	}
	
	public SkillType GetSkillTypeByID(string skillTypeID)
	{
		// First match by exact, case-sensitive string comparison, or null when none matches.
		return _SkillTypes.FirstOrDefault(st => st.SkillTypeID == skillTypeID);
	}
	
	public UnitType GetUnitTypeByID(int unitTypeID)
	{
		return _UnitTypeDS.FindByID(unitTypeID);
	}
	
	/// <summary>
	/// Turns server inventory rows into Card objects, skipping rows whose card ID is unknown. With
	/// ignoreInventory each card with a positive quantity appears once; otherwise it is repeated
	/// Quantity times, so a row with Quantity 3 adds the same Card reference three times and a zero
	/// or negative quantity adds nothing.
	/// </summary>
	public List<Card> BuildFromCardData(List<ServiceCardData> cardDataList, bool ignoreInventory)
    {
        List<Card> newCards = new List<Card>();
        
        foreach (ServiceCardData cardData in cardDataList)
        {
            Card card = this.GetCardByID(cardData.CardID);
            if (card == null) continue;

            if (ignoreInventory)
            {
                if (cardData.Quantity > 0)
                    newCards.Add(card);
            }
            else
            {
                for (int j=0; j<cardData.Quantity; j++)
                {
                    newCards.Add(card);
                }                
            }                   
        }
        
        return newCards;
    }
    	
	public CardSkill getCardSkill(int cardID, string skillID, int level)
	{
		Card cardData = GetCardByID(cardID);
		if (cardData == null) return null;
		
		CardLevelStats levelStats = cardData.getLevel(level);
		if (levelStats == null) return null;
        
		// Returns the first skill at this level with the given ID, or null when the level has
		// none.
		foreach (CardSkill cs in levelStats.Skills.Where(cs => cs.SkillID == skillID))
		{
			return cs;
		}
        
		return null;
	}
	
	public string getSkillDisplay(int cardID, string skillID, int level)
	{
		Card cardData = GetCardByID(cardID);
		SkillType type = GetSkillTypeByID(skillID);
		
		if (cardData == null || type == null)
		{
			Debug.LogError("unknown card and skill display. card id: " + cardID + ", skill id: " + skillID);
			return string.Empty;
		}

		CardLevelStats levelStats = cardData.getLevel(level);
		if (levelStats == null) return string.Empty;
		
		foreach (CardSkill cs in levelStats.Skills.Where(cs => cs.SkillID == skillID))
		{
			string name = string.Empty;
            // The name comes from the skill type named in the skill's S field, not from skillID;
            // without S the text is just the value.
            if (cs.S != null)
            {
                SkillType skill = this.GetSkillTypeByID(cs.S);
                if (skill)
                    name = skill.Name;
            }
			// X is shown only when positive, so a skill whose S names a type called Heal reads
			// Heal3 with X 3 and just Heal with X 0.
			string val = (cs.X > 0 ? cs.X.ToString() : string.Empty);
			return string.Format("{0}{1}", name, val);
		}
		return string.Empty;
	}
	
	public string getSkillName(string skillID)
	{
		// "???" is what an unknown skill ID gets.
		string name = "???";
		SkillType skillData = GetSkillTypeByID(skillID);
		
		if (skillData == null) return name;
		
		return skillData.Name;
	}
    
    public string getCardSkillName(CardSkill cardSkill)
    {
        string name = this.getSkillName(cardSkill.SkillID);
        return name;
    }

    public string getSkillIcon(string skillID)
	{
		SkillType skillData = GetSkillTypeByID(skillID);
		if (skillData == null) return string.Empty;
		
		return skillData.Icon;
	}
    
	public bool IsVisibleSet(int setID)
	{
		// Set IDs of zero or below are never visible; positive IDs read the Visible flag of the
		// set the provider finds.
		if (setID > 0)
		{
			return _CardSetDS.FindByID(setID).Visible;
		}
		else
		{
			return false;
		}
	}
	
	public int getCardSkillValue(int card_id, int level, string skill_id)
	{
		Card cardData = GetCardByID(card_id);
		if (cardData == null) return 0;
		
		CardLevelStats levelStats = cardData.getLevel(level);
		if(levelStats == null) return 0;
        
		// Value of the first matching skill at that level; 0 when the card, level or skill is
		// missing.
		foreach (CardSkill cs in levelStats.Skills.Where(cs => cs.SkillID == skill_id))
		{
			return cs.X;
		}
		return 0;
	}
	
	public int getCardAttack(int card_id, int level)
	{
		CardLevelStats c = GetCardStats(card_id, level);
		if (c != null) return c.Attack;
		
		return 0;
	}
    	
	public int getCardRarity(int card_id)
	{
		Card c = GetCardByID(card_id);
		if (c) return c.Rarity;
		// A missing card counts as rarity 1, which getRarityColor also gives its first colour.
		return 1;
	}
    
	public int getCardFusion(int card_id)
	{
		Card c = this.GetCardByID(card_id);
        if (c) return c.Fusion;
		return 0;
	}
    
    public string getCardFusionImage(int card_id, bool isLarge=false)
    {
        // A fusion below 1 gives no image; otherwise fusion 2 gives fusion_2, or fusion_2_LG when
        // isLarge is set.
        if (this.getCardFusion(card_id) < 1)
            return null;
        
        return "fusion_" + this.getCardFusion(card_id) + (isLarge ? "_LG" : string.Empty);
    }
    	
	public int getCardHealth(int card_id, int level)
	{
		CardLevelStats c = GetCardStats(card_id, level);
		if (c != null) return c.Health;

		return 0;
	}
	
	public string getCardName(int card_id)
	{
		Card c = GetCardByID(card_id);
		if (c) return c.Name;

		return string.Empty;
	}
	
	public int getMaxLevel(int card_id)
	{
		Card c = GetCardByID(card_id);
        if (c) return c.maxLevel;
		
		return 0;
	}
	
	public int getCardCost(int card_id, int level)
	{
		CardLevelStats c = GetCardStats(card_id, level);
        if (c != null) return c.Cost;
		
		return 0;
	}
		
	public string getCardPicture(int card_id)
	{
		Card c = GetCardByID(card_id);
		if (c) return c.Picture;

		return string.Empty;
	}
		
	public string getCardMesh(int card_id)
	{
		Card card = GetCardByID(card_id);
		// Cards without a mesh name, and unknown card IDs, get the ranger_desert mesh after a
		// warning.
		if (card && !string.IsNullOrEmpty(card.MeshName)) return card.MeshName;
		
		Debug.LogWarning("Cannot find mesh for card=" + card_id);
		
		return "ranger_desert";
	}
	
	public GameObject instantiateMesh(int card_id)
	{
		string meshName = this.getCardMesh (card_id);
		return this.instantiateMesh (meshName);
	}
	
	public GameObject instantiateMesh(string meshName)
	{		
        UnityEngine.Debug.Log("Loading mesh: " + meshName);
        // Mesh names are looked up under Units/, with Units/ranger passed to the pool as a second
        // path; a null result is logged before Instantiate is called.
        UnityEngine.Object o = Managers.meshPool.getMeshResource("Units/" + meshName, "Units/ranger");
		if (o == null) 
		{
            UnityEngine.Debug.Log("Mesh " + meshName + " is broken.");
		}
		
		return (GameObject)GameObject.Instantiate(o);
	}
	
	#region Unit Upgrading

    /// <summary>
    /// Holds the previous result of isUpgrading so the finish event is sent once, on the call where
    /// the result turns false.
    /// </summary>
    private bool wasUpgrading; 
    
    public bool isUpgrading()
    {
        // Upgrading means a positive slot index and an end time still ahead of GameTime.seconds:
        // with end time 500, game time 480 is still upgrading and game time 500 is not.
        bool result = this.getUpgradingIndex() > 0 && this.getUpgradeEndTime() - GameTime.seconds > 0;
        // The tutorial only hears of a finish when something calls isUpgrading after the timer
        // runs out.
        if (this.wasUpgrading && !result)
            Managers.Tutorial.SendEvent("upgradeCardFinished", "1");
        
        this.wasUpgrading = result;
        return result;
    }

    /// <summary>
    /// Index and times come from Managers.Player.taskData, read again on every call.
    /// </summary>
    public int getUpgradingIndex()
    {
        ServiceUserTaskData d = Managers.Player.taskData;
        return d.UnitUpgradeIndex;
    }

    public long getUpgradeEndTime()
    {
        ServiceUserTaskData d = Managers.Player.taskData;
        return d.UnitUpgradeEndTime;
    }

    public long getUpgradeStartTime()
    {
        ServiceUserTaskData d = Managers.Player.taskData;
        return d.UnitUpgradeStartTime;
    }

    public void rushUpgrading()
    {
        // The service coroutine calls onRush with its response.
        this.StartCoroutine(GameManager.Service.rushUpgrading(this.onRush));
    }
	
	/// <summary>
	/// Sends the finished event straight away without waiting for isUpgrading to see the change,
	/// and without reading the response; isUpgrading then does not send it again.
	/// </summary>
	protected void onRush(APIResponse response)
    {
        Messenger.Broadcast("UPGRADE_CARD_SUCCESS");
        Managers.Tutorial.SendEvent("upgradeCardFinished", "1");
        this.wasUpgrading = false;
    }
	#endregion
	/// <summary>
	/// Rarities 1 to 7 map to their own colour; 0, negatives and anything above 7 take COLOR_T1.
	/// </summary>
	public Color getRarityColor(int rarity)
	{
		switch (rarity)
		{
		case 1:
			return this.COLOR_T1;
		case 2:
			return this.COLOR_T2;
		case 3:
			return this.COLOR_T3;
		case 4:
			return this.COLOR_T4;
		case 5:
			return this.COLOR_T5;
		case 6:
			return this.COLOR_T6;
		case 7:
			return this.COLOR_T7;
		default:
			return this.COLOR_T1;
		}
	}
}
