/*
 * Represents one card unit on the battlefield, from spawn to removal. The constructor registers
 * the unit with the entity manager and broadcasts COMBAT_ENTITY_ADDED. setInfo then loads the
 * card's mesh, health, turn delay and a speed tier, and setPosition drops the unit onto its grid
 * slot. loop advances time: it refreshes the health bar, steps movement along the path the
 * controller supplies, and returns the animation to idle. takeDamage leads to die, which hides the
 * mesh and broadcasts COMBAT_ENTITY_DESTROYED; onDestroy later tears down the objects and
 * broadcasts COMBAT_ENTITY_REMOVED.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;

/*
*   An entity in combat. Manages movement, effects, and global status such as damage and healtheffects
*/
public class CombatEntity : Entity
{
	public ServiceCombatCardMapData cardData { get; protected set; }

	protected string cardName;
	protected int health;
	protected int maxHealth;

	// manager for movement.
	protected GameObject root;

	//MeshAsset
	protected MeshAsset mesh;

	// hp/timer bar
	protected CombatInfoTooltip healthBar;

	// delay indicator
	protected GameObject delayIndicator;

	// status effects, such as buildup effects.
	protected Hashtable statusMap;
	/// <summary>
	/// statusMap holds the spawned visual Transform for each effect id, while this map holds the
	/// CombatEffect data that getStatus returns.
	/// </summary>
	protected Hashtable statusEffectMap;

	// recoil holder.
	protected RecoilEffect recoil;
	protected MaterialSwap materialSwap;

	/// <summary>
	/// Has one slot per AttackBuffType value, and getDamage adds the sum of all slots. The
	/// TempClearBegin slot is zeroed by handleNewTurn and the TempClearEnd slot by handleTurnEnd.
	/// </summary>
	protected int[] attackBuff = new int[System.Enum.GetValues(typeof(AttackBuffType)).Length];

	// animation
	protected float idleTimer = 0;

	// movement stuff
	protected float velocity = -200;
	/// <summary>
	/// The default of 30 stays only if the card cost falls outside 0–4, because setInfo overwrites
	/// it for those costs.
	/// </summary>
	protected float speed = 30;
	/// <summary>
	/// setDestination resets this to speed, and it drops only while slowingDown; reaching zero ends
	/// the move.
	/// </summary>
	protected float currentSpeed = 0f;
	protected bool slowingDown = false;
	protected float angleSpeed = 3f;
	/// <summary>
	/// Holds the current waypoint. Vector3.zero means "not moving", and moveTowardsDestination
	/// returns at once in that case.
	/// </summary>
	protected Vector3 dest;
	/// <summary>
	/// Holds the final target in the root's local space, as passed to setDestination.
	/// </summary>
	protected Vector3 finalDest;
	protected bool dropped = false;
	/// <summary>
	/// Shifts each new floating text downward so stacked texts don't overlap. Each text adds 30 or
	/// 40, and loop decays the offset by 5 per second.
	/// </summary>
	protected float floatTextOffset = 0;

	protected List<NavigationPoint> path;

	public string ownerID { get; protected set; }

	public int turnsLeft { get; protected set; }

	public int maxTurns { get; protected set; }

	public bool isInBattle { get; protected set; }

	public CombatController controller { get; set; }

	public int fieldOrder { get; protected set; }

	public bool isAttacker { get; protected set; }

	public GameObject Mesh { get { return mesh.getGameObject(); } }

	public bool isDead { get; protected set; }

	public CombatEntity(string ownerID, int cardUID) {
		// The UID is a prefix plus the card UID, so cardUID 42 gives "card.42".
		this.UID = "card." + cardUID;
		this.ownerID = ownerID;
		this.isInBattle = false;
		this.isDead = false;
		this.statusMap = new Hashtable ();
		this.statusEffectMap = new Hashtable ();
		this.root = new GameObject ();
		for (int i = 0; i < attackBuff.Length; i++) {
			attackBuff [i] = 0;
		}
		Managers.Entity.addEntity (this);
		Messenger<CombatEntity>.Broadcast ("COMBAT_ENTITY_ADDED", this);
	}
		
	public bool isPlayerOwned() {
		return this.ownerID == Managers.Authentication.UserID;
	}

	public void setFieldOrder(int fieldOrder) {
		this.fieldOrder = fieldOrder;
	}

	protected void loadMesh(Tyrant.Data.Card cardInfo) {
		if (mesh==null) {
			this.mesh = new MeshAsset ();
		}
			
		// The loader receives onMeshDelayedLoad as its callback. The root is named straight away
		// from the mesh object's name with "(Clone)" removed, so "Tank(Clone)" gives
		// "CombatEntity-Tank".
		mesh.loadMesh (cardInfo.MeshName, cardInfo.BundleID, root.transform,new Callback(this.onMeshDelayedLoad));
		root.name = "CombatEntity-"+mesh.getGameObject().name.Replace("(Clone)", string.Empty);

	}
	/*
	 * Gets the GameObject for the mesh from the prefab
	 */
	public void setInfo(ServiceCombatCardMapData cardData) {
		this.cardData = cardData;
		this.cardName = Managers.Card.GetCardByID (cardData.CardID).Name;
		// Card cost sets both the starting delay turnsLeft and maxTurns, and decrementTime counts
		// turnsLeft down.
		int turns = Managers.Card.getCardCost(cardData.CardID, cardData.Level);
		this.turnsLeft = turns;
		this.maxTurns = turns;

		Card cardInfo = Managers.Card.GetCardByID (cardData.CardID);
		loadMesh (cardInfo);

		// get our meshes, and combat script.
		CombatComponent script = mesh.getGameObject ().AddComponent<CombatComponent> ();
		script.entity = this;

		BoxCollider collider = mesh.getGameObject ().AddComponent<BoxCollider> ();
		// Adds a 6-unit cube collider, raised 4 units so it sits above the pivot rather than
		// centered on it.
		collider.size = new Vector3 (6.0f, 6.0f, 6.0f);
		collider.center = new Vector3 (0.0f, 4.0f, 0.0f);

		this.maxHealth = cardData.Health;
		this.health = this.maxHealth;

		int cost = Managers.Card.getCardCost (cardData.CardID, cardData.Level);
		// Cheaper cards move faster: cost 0 gives speed 100 and cost 4 gives 25. Any other cost
		// keeps the current speed.
		switch (cost){
		case 0:
			speed = 100;
			break;
		case 1:
			speed = 75;
			break;
		case 2:
			speed = 50;
			break;
		case 3:
			speed = 35;
			break;
		case 4:
			speed = 25;
			break;
		}
		setAnimation("awake");
		// loop counts this down and switches to "idle" after 2 seconds.
		idleTimer = 2;
	}
		
	public void onMeshDelayedLoad()
	{
		// Runs when the mesh finishes loading, so its children are moved to the GameMain layer and
		// get the same combat script, collider and awake animation as in setInfo.
		updateLayer ();
		CombatComponent script = mesh.getGameObject ().AddComponent<CombatComponent> ();
		script.entity = this;

		BoxCollider collider = mesh.getGameObject ().AddComponent<BoxCollider> ();
		collider.size = new Vector3 (6.0f, 6.0f, 6.0f);
		collider.center = new Vector3 (0.0f, 4.0f, 0.0f);
		setAnimation("awake");
		idleTimer = 2;

	}

	public void handleNewTurn () {
		autoPointTurret ();
		attackBuff [(int)AttackBuffType.TempClearBegin] = 0;
	}

	public void handleTurnEnd() {
		attackBuff [(int)AttackBuffType.TempClearEnd] = 0;
	}

	public void autoPointTurret() {
		CombatEntity target = this.controller.getTarget (this);
		// pointTurretAt does nothing when getTarget returns null.
		pointTurretAt(target, 2);
	}

	protected virtual void handleImpact () {
		CombatEffect effect = new CombatEffect();
		effect.SkillID="";
		effect.Amount=0;
		effect.EffectName="impact_dust";
		effect.Duration=1.5f;
		effect.LoopForever = false;
		effect.PlayImmediate = false;
		Managers.Audio.PlaySound ("unit_drop");
		this.doEffect(effect,false);
		int rarity = Managers.Card.getCardRarity (this.cardData.CardID);
		// The second shake argument scales with card rarity, so rarity 3 gives 0.75.
		this.controller.battleCamera.shake(5f, 0.25f*rarity);
		autoPointTurret();
	}

	protected Vector3 getStartLocation (float row, float col, bool isAttacker, bool elevate = true) {
		// The x coordinate mirrors by side: the attacker gets negative x. Row 1 for the attacker
		// gives x = -(100+150) = -250, and col 3 gives z = 220-390 = -170.
		float x = (100.0f + row * 150.0f) * (isAttacker ? -1 : 1);
		float z = 220.0f - 130.0f * col;
		return new Vector3 (x, 0, z);
	}

	public Vector3 getLanePosition(int index) {
		// index/4 is already integer division, so index 6 gives row 1 and col 2.
		int row = Mathf.FloorToInt(index/4);
		int col = index%4;
		// The side comes from player ownership, not from isAttacker, so the local player's units
		// always land on negative x.
		return getStartLocation (row, col, this.ownerID == Managers.Authentication.UserID, false);
	}

	public void setLanePosition(int index) {
		this.fieldOrder = index;
		Vector3 dest = getLanePosition (index);
		this.setDestination (dest);
		// CombatFieldTarget listens for this message and hides the drop slot at this index.
		Messenger<int>.Broadcast ("FIELD_SLOT_USED",index);
		autoPointTurret ();
	}

	public void setPosition (bool isAttacker, int index) {
		// Only works after a mesh exists, meaning after setInfo.
		if (this.mesh == null) {
			return;
		}
		this.fieldOrder = index;
		this.isAttacker = isAttacker;
		int row = Mathf.FloorToInt(index/4);
		int col = index%4;
		var default_pos = getStartLocation (row, col, isAttacker);

		root.transform.localPosition = default_pos;
		root.transform.rotation = controller.battleParent.rotation;
		// The final heading is the battle parent's rotation plus a random yaw in [-35,35), a ±90
		// turn to face the enemy side, and another random [-5,5).
		root.transform.Rotate (Vector3.up, Random.value * 70 - 35);
		root.transform.Rotate (new Vector3(0, isAttacker ? 90 : -90, 0));
		root.transform.Rotate (new Vector3(0, Random.value * 10-5, 0));
		updateLayer ();

		this.isInBattle = true;
		showHealthBar ();

		autoPointTurret ();

		this.handleImpact();
	}

	protected void updateLayer() {
		// Passing true to GetComponentsInChildren also moves inactive children to the layer.
		root.layer = LayerMask.NameToLayer("GameMain");

		var transforms = root.GetComponentsInChildren<Transform>(true);
		foreach(Transform t in transforms)
			t.gameObject.layer = root.layer;
	}


	public void setDestination (Vector3 dest) {

		// A zero destination means stop: the path and targets are cleared so
		// moveTowardsDestination returns early.
		if (dest==Vector3.zero) {
			if (path != null) {
				path.Clear();
			}
			this.dest = Vector3.zero;
			finalDest = Vector3.zero;
			currentSpeed = speed;
			slowingDown = false;
			return;
		}

		// The path starts from the root's local position. If the path is empty, dest keeps its
		// previous value.
		path = this.controller.GetPathTo(root.transform.localPosition, dest, this.isPlayerOwned ());
		if (path.Count > 0) {
			this.dest = path [0].Location;
		}

		this.finalDest = dest;
		currentSpeed = speed;
		slowingDown = false;
	}


	private bool IsCloseEnough(float sqrMag) {
		if ((dest - root.transform.position).sqrMagnitude < sqrMag) {
			return true;
		}
		return false;
	}
		
	private void moveTowardsDestination(float timeElapsed) {
		
		if (this.isDead || dest == Vector3.zero || root == null) {
			return;
		}

		Vector3 temp = dest - root.transform.position;
		// Inside 30 units of a waypoint, the next step depends on the path. With no waypoints
		// left, the unit starts slowing. With one left, it heads for finalDest. Otherwise it
		// advances to the next waypoint.
		if (temp.magnitude < 30) {
			if (path.Count <= 0) {
				slowingDown = true;
			} else if(path.Count <= 1) {

				// finalDest is local, but dest is compared against world positions, so the root is
				// moved there briefly to read the world point and then put back.
				var prevPosition = root.transform.position;
				root.transform.localPosition = finalDest;
				dest = root.transform.position;
				root.transform.position = prevPosition;

				path.RemoveAt(0);
			} else {
				path.RemoveAt(0);
				dest = path [0].Location;
			}

		}

		if (slowingDown) {
			// Deceleration equals speed per second, so the unit stops one second after slowing
			// begins. With speed 50 it travels about 25 more units.
			currentSpeed -= speed * timeElapsed * 1f;
		}

		if (currentSpeed <= 0) {
			dest = Vector3.zero;
			return;
		}

		float frameDistance = currentSpeed * timeElapsed;

		if (!slowingDown) {
			// Steering happens only before slowing. Each frame the root rotates a fraction
			// timeElapsed*angleSpeed toward the waypoint, unless it is already within 1 degree.
			Quaternion quater = Quaternion.LookRotation (temp);

			float angle = Vector3.Angle (temp, root.transform.forward);
			if (angle > 1) {
				root.transform.rotation =
					Quaternion.Slerp (root.transform.rotation, quater, timeElapsed * angleSpeed);
			}

		} 

		temp = root.transform.forward;
		if (temp.magnitude > frameDistance) {
			temp.Normalize ();
			temp *= frameDistance;
		}

		// Translate moves along the root's own forward axis, so the unit follows the path only
		// through the rotation above.
		root.transform.Translate (Vector3.forward * frameDistance); 
	}

	public Transform getParent() {
		if (root == null) {
			return null;
		}
		return root.transform.parent;
	}

	public Transform getTransform() {
		if (root == null) {
			return null;
		}
		return root.transform;
	}

	public Vector3 getPosition(float yOffset=0) {
		if (root == null) {
			// Without a root, this returns a point above the world origin rather than null.
			return new Vector3 (0.0f, yOffset, 0.0f);
		} 
		return root.transform.position + new Vector3 (0.0f, yOffset, 0.0f);
	}

	public Vector3 getWeaponPoint() {
		Transform point = findChild ("weaponpoint");
		if (point == null) {
			Debug.LogWarning ("Cannot find weaponpoint for mesh with card_id= " + this.cardData.CardID + ".");
			// Without a "weaponpoint" child, the root position is used and a warning is logged.
			return getPosition();
		}
		return point.position;
	}

	public Transform getWeaponPointTransform() {
		var tr = findChild ("weaponpoint");
		if (tr == null) {
			tr = root.transform;
		}
		return tr;
	}

	public Vector3 getHullPoint() {
		Transform point = findChild ("hull");
		if (point == null) {
			// Without a "hull" child, a point 25 units above the root is used.
			return getPosition(25.0f);
		}
		return point.position;
	}

	public int getLayer() {

		return this.root.layer;
	}

	public int getHealth() {
		return this.health;
	}

	public int getMaxHealth() {
		return this.maxHealth;
	}

	public void decrementTime() {
		
		// Counts down to zero and never goes below.
		if (turnsLeft > 0) {
			turnsLeft--;
		}

		showHealthBar ();
		updateDelay ();
	}

	private void updateDelay () {
		// Keeps the delay indicator present exactly while turnsLeft > 0. It is created under the
		// root on the root's layer and destroyed once the count reaches zero.
		if (turnsLeft > 0) {
			if (delayIndicator == null) {
				delayIndicator = (GameObject) GameObject.Instantiate(Resources.Load("UI/delay_indicator"));
				delayIndicator.transform.parent = root.transform;
				delayIndicator.transform.localPosition= Vector3.zero;
				delayIndicator.layer = root.layer;
			}
		} else if (turnsLeft <= 0 && delayIndicator != null) {
			GameObject.Destroy(delayIndicator);
			delayIndicator = null;
		}
	}

	public void setParent(Transform transform) {
		root.transform.parent = transform;	
		// Reparenting always resets the root's local scale to 10.
		root.transform.localScale = new Vector3(10.0f, 10.0f, 10.0f);
	}

	/*
	 * Play an animation effect on this combat entity, on the ground, at the weapon point (actor) or at the hull.
	 */
	public Transform doEffect(CombatEffect effect, bool actor=false, bool globalParent=false ) {
		// Returns null, and shows nothing, if the effect isn't available or the root is gone.
		Transform instance = Managers.Effects.GetInstance (TEffect.Skill, effect.EffectName, 1);
		if (instance == null || root == null) {
			return null;
		}

		instance.parent = root.transform;

		instance.transform.rotation = Quaternion.identity;

		// Placement has three cases. Ground effects sit at the root plus Offset, actor effects at
		// the weapon point, and all others at the hull.
		if (effect.OnGround) {
			instance.localPosition = Vector3.zero + effect.Offset;
		} else if (actor) {
			instance.position = getWeaponPoint() + effect.Offset;
		} else {
			instance.position = getHullPoint() + effect.Offset;
		}

		// A zero Scale keeps the prefab's own scale.
		if (effect.Scale != Vector3.zero) {
			instance.localScale = effect.Scale;
		}

		setToLayer (instance.gameObject, root.gameObject.layer);

		if (!effect.LoopForever) {
			// Non-looping effects are destroyed after Duration seconds; looping ones remain until
			// removed or the root is destroyed.
			GameObject.Destroy (instance.gameObject, effect.Duration);
		}

		return instance;
	}

	/*
	 * Begin a status effect, such as weaken, on this entity.
	 */
	public void setStatusEffect (string effect_id, CombatEffect effect) {
		if (isDead) {
			return;
		}

		// The effect data is replaced on every call, but the visual is spawned only the first time
		// for an id, so repeats don't stack visuals.
		this.statusEffectMap [effect_id] = effect;

		if (statusMap.ContainsKey (effect_id)) {
			return;
		}

		Transform instance = doEffect (effect, false);
		// The id is stored even when doEffect returned null, so a later call with the same id
		// won't retry the visual.
		statusMap.Add (effect_id, instance);
	}

	public Hashtable getStatus() {
		return this.statusEffectMap;
	}

	public void removeStatusEffect(string effect_id) {
		if (isDead) {
			return;
		}
		// Only the visual and its statusMap entry are removed; the data in statusEffectMap stays.
		if (statusMap.ContainsKey (effect_id)) {
			Transform visual = (Transform)statusMap [effect_id];
			if ( visual != null) {
				GameObject.Destroy (visual.gameObject);
			}
			statusMap.Remove (effect_id);
		}
	}

	public void removeAllStatusEffects() {
		if (isDead) {
			return;
		}

		// Destroys the visuals but leaves the map's entries. die calls this before setting isDead,
		// because the method returns early once dead.
		foreach (Transform visual in statusMap.Values) {
			if (visual != null) {
				GameObject.Destroy (visual.gameObject);
			}
		}
	}
		
	public virtual void pointTurretAt(CombatEntity target, float duration, System.Action onPointingAt=null) {
		if (isDead) {
			return;
		}

		Transform tower = findChild ("turret");

		if (tower == null) {
			// Falls back to rotating the whole mesh when there is no "turret" child.
			tower = this.mesh.getGameObject ().transform;
		}

		if (tower != null && target != null) {
			
			// iTween rotates the tower to face the target's current position over duration seconds
			// and calls onPointingAt when done. A null target skips this, and the callback never
			// runs.
			Hashtable ht = new Hashtable();
			ht.Add("looktarget", target.getPosition());
			ht.Add("time", duration);
			if (onPointingAt != null) {
				ht.Add ("oncomplete", onPointingAt);
			}
			iTween.LookTo(tower.gameObject, ht);
		}
	}

	private Transform findChild(string name) {
		
		if (root == null) {
			return null;
		}
		
		// Searches the root and its active descendants and returns the first match by name.
		var children = root.transform.GetComponentsInChildren<Transform>();
		foreach (var t in children) {
			if (t.gameObject.name == name) {
				return t;
			}
		}
		return null;
	}

	public override void loop(float timeElapsed) {
		if (mesh == null) { 
			return;
		}
		showHealthBar ();
		moveTowardsDestination (timeElapsed);
		if (idleTimer > 0) {
			idleTimer -= timeElapsed;
			if (idleTimer <= 0) {
				setAnimation("idle");
			}
		}

		if (floatTextOffset > 0) {
			// The offset decays by 5 per second and is clamped at 0, so the float-text stack
			// collapses gradually.
			floatTextOffset -= 5*timeElapsed;
			if (floatTextOffset < 0) {
				floatTextOffset = 0;
			}

		}
			
	}

	public virtual void die() {
		
		// Stopping movement first keeps the dead unit from continuing along its path.
		this.setDestination (Vector3.zero);

		CombatEffect effect = new CombatEffect();
		effect.SkillID="death";
		effect.Amount=0;
		effect.EffectName="missile_target";
		effect.Duration=1.0f;
		effect.LoopForever=false;
		effect.PlayImmediate = false;
		this.doEffect(effect, false, true);
		Managers.Audio.PlaySound ("missile_hit_3");
		
		this.turnsLeft = 0;
		this.updateDelay();

		effect = new CombatEffect ();
		effect.SkillID = "death";
		effect.OnGround = true;
		effect.Amount = 0;
		effect.EffectName = "crater";
		effect.Duration = 1.0f;
		// The crater loops forever and stays under the root, so it disappears with the root in
		// onDestroy.
		effect.LoopForever = true;
		effect.PlayImmediate = false;
		this.doEffect(effect, false);

		this.removeAllStatusEffects ();
		// From here on, showHealthBar, status changes, turret pointing and movement all do nothing
		// for this unit.
		this.isDead = true;
		this.mesh.getGameObject ().SetActive (false);
		if (this.healthBar != null) {
			this.healthBar.gameObject.SetActive(false);
		}
		controller.battleCamera.shake(5, 0.5f);
		Messenger<CombatEntity>.Broadcast("COMBAT_ENTITY_DESTROYED", this);
	}

	public void onDestroy() {
		// Destroying the mesh and root after 3 seconds leaves the death effects time to play.
		GameObject.Destroy ( this.mesh.getGameObject(), 3f);
		GameObject.Destroy (this.root, 3f);
		Managers.Entity.removeEntity (this);

		if (this.healthBar != null) {
			GameObject.Destroy (this.healthBar.gameObject);
			this.healthBar = null;
		}
		if (this.recoil != null) {
			GameObject.Destroy(this.recoil.gameObject);
		}

		if (this.materialSwap != null) {
			GameObject.Destroy(this.materialSwap.gameObject);
		}

		Messenger<CombatEntity>.Broadcast ("COMBAT_ENTITY_REMOVED", this);

	}

	protected virtual Vector3 getHealthBarScale() {
		return new Vector3(1, 1, 1);
	}

	public void showHealthBar() {
		if(this.isDead) { 
			return;
		}

		// The health bar is created lazily and is not parented to the root, so its world position
		// and camera-facing rotation are set on every call.
		if (healthBar == null) {

			GameObject healthBarAsset = (GameObject) GameObject.Instantiate(Resources.Load("UI/Health Bar Mini"));
			healthBar = healthBarAsset.GetComponent<CombatInfoTooltip>();
			healthBar.transform.localScale = getHealthBarScale();

		}

		healthBar.transform.position = this.root.transform.position;
		healthBar.transform.rotation = Quaternion.LookRotation(controller.battleCamera.transform.forward);
		healthBar.setDirection (isAttacker);

		// While this unit is the highlighted target, the bar previews the attack. It shows health
		// minus the highlighted source's damage less this unit's armor, floored at 0. Health 40,
		// damage 25 and armor 10 preview 25.
		if (controller.getHighlightedTarget () == this) {
			CombatEntity source = this.controller.getHighlightedEntity ();
			int damage = source.getDamage ();
			damage -= this.getArmor ();
			if (damage < 0) {
				damage = 0;
			}
			this.healthBar.update (this.health - damage, this.maxHealth, this.health);
		} else {
			healthBar.update (this.health, this.maxHealth);
		}

		updateDelay ();
		string text = "" + cardName; 
		if (turnsLeft > 0) {
			text = text + " - " + turnsLeft;
		}

	}

	public void doAttackAnimation(float delay = 3) {
		setAnimation ("attack");
		idleTimer = delay;
	}

	public void setAnimation(string animationName) {
		Animation ani = getAnimation ();
		// The AnimationState indexer gives null for an unknown clip, so missing clips are skipped
		// quietly.
		if (ani != null && ani [animationName]) {
			ani.Play (animationName);
		}
	}

	public void displayStatus(string status, string skill=null) {
		Vector3 pos = root.transform.position;
		string overlap = null;
		if (skill != null) {
			// The icon name is built as "icon_" + skill + " 1", so "fire" gives "icon_fire 1".
			overlap = "icon_" + skill + " 1";
		}

		pos.Set (pos.x, pos.y - floatTextOffset, pos.z);
		this.controller.displayFloatText (pos, status, Color.white, overlap, 0.5f);
		floatTextOffset += 30;
	}

	public void takeDamage(int damage, string skill =null) {
		// Health is subtracted for any value, so negative damage heals with no cap at maxHealth.
		// The floating number and bar refresh appear only for positive damage.
		this.health -= damage;

		Vector3 pos = root.transform.position;
		if (damage > 0) {
			
			string overlap = null;
			if (skill != null) {
				overlap = "icon_" + skill + " 1";
			}

			pos.Set (pos.x, pos.y - floatTextOffset, pos.z);
			this.controller.displayFloatText (pos, "" + damage, Color.white, overlap, 1f);
			floatTextOffset += 40;
			showHealthBar ();
		}

		// die runs whenever health ends at zero or below after the subtraction.
		if (this.health <= 0) {
			die ();
		}


	}

	public void buffAttack(int amount, AttackBuffType buffType) {
		// Buffs add to the slot, so negative amounts reduce it.
		attackBuff [(int)buffType] += amount;
	}

	public int getAttackBuff(AttackBuffType buffType) {
		return attackBuff [(int)buffType];
	}

	public int getAttackBuffTotal() {
		int total = 0;
		for (int i=0; i<attackBuff.Length; i++) {
			total += attackBuff [i];
		}
		return total;
	}

	public int getDamage() {
		if (this.cardData == null) {
			return 0;
		}
		// Damage is the card's attack at its level plus every buff slot. Attack 20 with buffs 3
		// and 2 gives 25.
		return Managers.Card.getCardAttack(this.cardData.CardID, this.cardData.Level) + getAttackBuffTotal();
	}

	public int getArmor() {
		if (this.cardData == null) {
			return 0;
		}
		// Armor is the value of the card's "armored" skill at its level.
		return Managers.Card.getCardSkillValue(this.cardData.CardID, this.cardData.Level, "armored");
	}
	private static void setToLayer(GameObject obj, int layer) {
		var children = obj.GetComponentsInChildren<Transform>(true);
		foreach (var t in children) {
			t.gameObject.layer = layer;
		}
	}

	public Animation getAnimation() {
		if (this.mesh != null) {
			return this.mesh.getGameObject ().GetComponent<Animation>();
		}
		return null;
	}
		
	public void handleRecoil(float distance, float duration, int numTimes) {
		//don't recoil for infantry
		if (Managers.Card.GetCardByID (this.cardData.CardID).IsInfantry) {
			return;
		}
		getRecoilEffect().activate(distance, duration, numTimes);
	}

	private RecoilEffect getRecoilEffect() {
		if (this.recoil == null) {
			// The recoil component is attached once, to the turret, else the hull, else the root,
			// and then reused.
			Transform tr;
			tr = findChild("turret");
			if (tr == null) {
				tr = findChild("hull");
			}
			if (tr == null) {
				tr = root.transform;
			}
			this.recoil = tr.gameObject.AddComponent<RecoilEffect>();
		}
		return recoil;
	}

	public void swapMaterial(string newMaterial, float duration) {
		getMaterialSwap ().swapMaterial (newMaterial, duration);
	}

	private MaterialSwap getMaterialSwap() {
		if (this.materialSwap == null) {
			// Attached lazily to the mesh object on the first swap and reused after that.
			this.materialSwap = this.mesh.getGameObject ().AddComponent<MaterialSwap> ();
		}
		return materialSwap;

	}
}
