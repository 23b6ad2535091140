/*
 * Combat entity for a side's commander. It has a double-scale mesh placed at the side's start
 * location with its health bar shown, no turret aiming, and a death that plays a death scene
 * before broadcasting COMBAT_ENTITY_REMOVED.
 */
using UnityEngine;

public class CommanderEntity : CombatEntity {
	public CommanderEntity(string ownerID, int cardUID, int cardID, string name, int maxHealth) : base(ownerID, cardUID)
	{
		cardName = name;
		health = this.maxHealth = maxHealth;
		mesh = new MeshAsset();
		mesh.loadMesh(Managers.Card.getCardMesh(cardID), 0, root.transform, null);
		mesh.getGameObject().transform.localScale = 2f*Vector3.one;
		maxTurns = 0;
		speed = 60f;
		isDead = false;
	}
	
	public void handleNewTurn()
	{
	}

	protected override Vector3 getHealthBarScale()
	{
		return new Vector3(2f, 1.5f, 1f);
	}
	
	public void openHatch()
	{
	}
	
	public override void pointTurretAt(CombatEntity target, float duration, System.Action onPointingAt = null)
	{
	}

	public void setPosition(bool isAttacker)
	{
		if(mesh == null) {
			return;
		}
		this.isAttacker = isAttacker;
		if(isAttacker)
		{
            // Both sides use the same start-location call, and only the yaw differs: 190 degrees
            // against 170.
            root.transform.localPosition = getStartLocation(2f, 1.5f, isAttacker, false);
			root.transform.Rotate(new Vector3(0f, 190f, 0f));
		}
		else
		{
            root.transform.localPosition = getStartLocation(2f, 1.5f, isAttacker, false);
			root.transform.Rotate(new Vector3(0f, 170f, 0f));
		}
		root.layer = LayerMask.NameToLayer("GameMain");
		// Inactive children are included, so the whole mesh renders on the GameMain layer once
		// shown.
		foreach(Transform child in mesh.getGameObject().GetComponentsInChildren<Transform>(true)) {
			child.gameObject.layer = root.layer;
		}
		
		isInBattle = true;
		showHealthBar();
	}
	
	public override void die()
	{
		removeAllStatusEffects();
		isDead = true; //mark dead asap to prevent further updates
		removeAllStatusEffects();
		mesh.loadMesh("commandcenter_death", 0, root.transform, null);
		updateLayer();
		// The controller runs the death scene and calls RemoveCallback afterward, which broadcasts
		// the removal that PlayerInfoPanel listens for.
		controller.EpicDeathScene(this, RemoveCallback);
	}

    public void RemoveCallback()
    {
        Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_REMOVED", this);
    }
	
	public override void loop(float timeElapsed)
	{
		// Skips base updates while no mesh exists.
		if(mesh == null) {
			return;
		}
		
		base.loop(timeElapsed);
	}
}
