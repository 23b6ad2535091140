/*
 * Tracks one side's units, commander and health bar. Units sit in eight field slots numbered by
 * fieldOrder, four lanes by two rows, where slot = lane + row × 4. A unit is dropped when
 * COMBAT_ENTITY_REMOVED or COMBAT_ENTITY_DESTROYED is broadcast for it, and Update copies the
 * commander's health into the bar each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoPanel : MonoBehaviour {
	private const int NUM_LANES = 4;
    private const int NUM_ROWS = 2;
    public tk2dTextMesh nameLabel;
	public tk2dTextMesh cardsLeftLabel;
    public ProgressBar healthBar;
	private int health;
	private int maxHealth;
	private List<CombatEntity> units;
	private CommanderEntity commander;
	public int NumUnitsPlayed { get; set; }
	
	void Start()
	{
		units = new List<CombatEntity>();
		NumUnitsPlayed = 0;
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
		Messenger<CombatEntity>.AddListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
	}
	
	void OnDestroy()
	{
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_REMOVED", onCombatEntityRemoved);
		Messenger<CombatEntity>.RemoveListener("COMBAT_ENTITY_DESTROYED", onCombatEntityRemoved);
	}
	
	void Update()
	{
		if(commander != null)
		{
			setHealth(commander.getHealth(), commander.getMaxHealth());
		}
	}
	
	public void onCombatEntityRemoved(CombatEntity entity)
	{
		if(ownsEntity(entity)) {
			units.Remove(entity);
		}
	}
	
	public bool ownsEntity(CombatEntity entity)
	{
		//doesn't check commander
		return (units.Contains(entity));
	}
	
	public void addUnit(CombatEntity entity)
	{
		units.Add(entity);
	}
	
	public void onPlayCard()
	{
	}
	
	public int getEntityIndex(CombatEntity entity)
	{
		foreach(var unit in units)
		{
			if(unit == entity) {
				return unit.fieldOrder;
			}
		}
		// -999 marks an entity that is not among this panel's units.
		return -999;
	}
	
	public CombatEntity getEntityByIndex(int fieldOrder)
	{
        if (units == null)
            return null;
		foreach(var unit in units)
		{
			if(unit.fieldOrder == fieldOrder) {
				return unit;
			}
		}
		return null;
	}
	
	public void setCommander(CommanderEntity entity) {
		commander = entity;
	}
	
	public CommanderEntity getCommander()
	{
		return commander;
	}
	
	/// <summary>
	/// Indexes by list position, not by fieldOrder.
	/// </summary>
	public CombatEntity getEntity(int index)
	{
		if(units.Count > index && index >= 0) {
			return units[index];
		}
		
		return null;
	}
	
	public CombatEntity getEntityByLane(int index)
	{
		// Any index below -1 targets the commander directly.
		if(index < -1) {
			return commander;
		}
		
        int laneIndex = index % NUM_LANES;

	    // Checks the lane's row 0 slot, then its row 1 slot: index 6 gives lane 2, so slots 2 then
	    // 6 are tried. An empty lane falls back to the commander.
	    for (int j = 0; j < NUM_ROWS; j++)
	    {
	        CombatEntity entity = getEntityByIndex(laneIndex + j * NUM_LANES);
	        if (entity != null)
	            return entity;
	    }
	    return commander;
	}
	
	public int getRandomOpenPosition()
	{
        int numSlots = NUM_LANES*NUM_ROWS;
		// Starts at a random slot and wraps, so a start of 6 checks 6, 7, 0, 1 and onward. With
		// all eight slots filled it logs an error and returns 0.
		int startIndex = Random.Range(0, numSlots);
		for(int i=0;i<numSlots;i++)
		{
			int index = (startIndex + i) % numSlots;
			if(getEntityByIndex(index) == null) {
				return index;
			}
		}
        Debug.LogError("WHY IS THE GETRANDOMOPENPOSITION() RETURNING HERE?!");
		return 0;
	}
	
	public void setDeckCount(int cardsLeft)
	{
	}

	public void setPlayerName(string name) {
        nameLabel.text = name;
        nameLabel.Commit();
        
		// The panel is only activated and faded in when it has a FadeChildren component.
		var fade = gameObject.GetComponent<FadeChildren>();
		if(fade != null) {
			gameObject.SetActive(true);
			fade.fade(0f, 1f, 1f, false);
		}
    }

    public void setHealth(int health, int maxHealth) {
		// Negative health is shown as zero, and takeDamage subtracts from this stored value.
		if(health < 0) {
			health = 0;
		}
		this.health = health;
		this.maxHealth = maxHealth;
        healthBar.SetValue(health, maxHealth);
    }
	
	public void takeDamage(int damage)
	{
		setHealth(this.health - damage, this.maxHealth);
	}
}
