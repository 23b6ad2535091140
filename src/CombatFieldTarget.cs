/*
 * Manages one drop slot on the field for dragging cards onto. The slot hides itself whenever the
 * player panel already holds an entity at its fieldOrder, and rechecks on entity added, entity
 * destroyed and field-slot-used messages. During a drag it moves the controller's shared selection
 * highlight under itself. When activated, it broadcasts COMBAT_CARD_SELECTED with the thumbnail's
 * UID and this slot's index.
 */
using UnityEngine;

/*
 * Handles the small popup when dragging a card over a drag field.
 */
public class CombatFieldTarget : DragTarget {
	public int fieldOrder;

	PlayerInfoPanel PlayerPanel;

	private void Awake() {

		BoxCollider collider = this.GetComponent<BoxCollider> ();
		// Without a BoxCollider, the listeners are never registered, so the slot won't react to
		// unit changes.
		if (collider == null) {
			return;
		}
		collider.center = Vector3.zero;
		Messenger<CombatEntity>.AddListener ("COMBAT_ENTITY_DESTROYED", this.onUnitUpdated);
		Messenger<CombatEntity>.AddListener ("COMBAT_ENTITY_ADDED", this.onUnitUpdated);
		Messenger<int>.AddListener ("FIELD_SLOT_USED", this.onFieldSlotUsed);
	}
	
	private void Start(){
		CombatPlayer cp = (CombatPlayer) GameObject.FindObjectOfType (typeof(CombatPlayer));
		if (cp != null) {
			PlayerPanel = cp.PlayerPanel;
			this.updateFieldSlot ();
		} else {
			Debug.LogError("Oh no didnt find the combatPlayer");
		}
	}

	private void OnDestroy() {
		Messenger<CombatEntity>.RemoveListener ("COMBAT_ENTITY_DESTROYED", this.onUnitUpdated);
		Messenger<CombatEntity>.RemoveListener ("COMBAT_ENTITY_ADDED", this.onUnitUpdated);
		Messenger<int>.RemoveListener ("FIELD_SLOT_USED", this.onFieldSlotUsed);
	}

	protected void onFieldSlotUsed(int fieldOrder) {
		updateFieldSlot ();
	}

	protected void onUnitUpdated(CombatEntity entity) {
		updateFieldSlot ();
	}

	private GameObject getSelection() {
		// The highlight object is shared through the CombatController on target, and each
		// startDrag reparents it to the current slot.
		CombatController cc = target.GetComponent<CombatController>();
		return cc.slotSelection;
	}

	public override void startDrag(UnitInfoThumbnail thumb) {
		base.startDrag (thumb);
		getSelection().transform.parent = transform;
		getSelection().transform.localPosition = Vector3.zero;
		getSelection().SetActive (true);

	}

	public override void stopDrag(UnitInfoThumbnail thumb) {
		base.stopDrag (thumb);
		getSelection().SetActive (false);
	}

	public override void deactivate(UnitInfoThumbnail thumb) {
		getSelection().SetActive (false);
	}



	protected void updateFieldSlot() {
		if (PlayerPanel == null) {
			return;
		}
		// Until Start finds the player panel, the slot stays as it is. After that, it is active
		// only while its index is empty.
		gameObject.SetActive ( PlayerPanel.getEntityByIndex (this.fieldOrder) == null);
	}

	public override void activate(UnitInfoThumbnail thumb) {
		Messenger<int,int>.Broadcast ("COMBAT_CARD_SELECTED",thumb.getUID(),this.fieldOrder);
		// Broadcasting first and then calling stopDrag hides the highlight after the drop.
		stopDrag (thumb);
	}
}
