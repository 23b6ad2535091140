using UnityEngine;
using DorvaDex;

/// <summary>
/// A tappable helicarrier section that owns a floating tooltip built from the "UI/HeliTooltip"
/// resource. ensureTooltip creates the tooltip when first needed and places it under the section's
/// screen point from the controller, and OnDestroy destroys it along with the button. isEnabled
/// controls both the tooltip's visibility and whether Update runs, using tutorial focus and
/// progress checks per section id. A tap reaches the controller only after tapDelay has counted
/// back down.
/// </summary>
public class HelicarrierButton : MonoBehaviour {

	public const int HELI_GENERATOR = 1;
	public const int HELI_SQUADS = 2;
	public const int HELI_RESEARCH = 3;
	public const int HELI_ARMORY = 4;
	public const int HELI_STORE = 5;
	public const int HELI_GUILD = 6;
	public const int HELI_COMMAND = 7;

	public HomeBaseController controller;

	public string name;
	public int id;

	private HelicarrierTooltip tooltip;
	protected float positionTime;

	public HelicarrierTooltip getTooltip() {
		ensureTooltip();
		return tooltip;
	}

	protected void ensureTooltip() {
		if (tooltip == null) {
			Object tooltipPrefab = Resources.Load("UI/HeliTooltip");
			GameObject tooltipObject = Instantiate(tooltipPrefab) as GameObject;
			tooltip = tooltipObject.GetComponent<HelicarrierTooltip>();
			tooltip.setHeliButton(this);
			// isEnabled reads tooltip, so the tooltip is assigned before this check.
			tooltip.gameObject.SetActive(isEnabled());
			updatePosition();
		}
	}

	public void updateTooltipVisibility() {
		ensureTooltip();
		if (tooltip != null) {
			tooltip.gameObject.SetActive(isEnabled());
		}
	}

	public void OnEnable() {
		updateTooltipVisibility();
	}

	public void OnDestroy() {
		if (tooltip != null) {
			Destroy(tooltip.gameObject);
			tooltip = null;
		}
	}

	private void updatePosition() {
		Vector3 newPosition = controller.getHeliScreenPosition(id);
		if (tooltip != null) {
			tooltip.transform.position = newPosition;
			// Shifted 30 units down from the section's screen point.
			tooltip.transform.Translate(0,-30,0);
		}
	}

	protected float tapDelay;
	public void Update() {
		if (!isEnabled()) {
			return;
		}
		if (tapDelay > 0) {
			tapDelay -= Time.deltaTime;
		}
		ensureTooltip();
	}

	public bool isEnabled() {
		// Because Update returns early on false, the tooltip has to be created first through
		// OnEnable or getTooltip.
		if (tooltip == null) return false;
		TutorialElement t = Managers.Tutorial.getArrowTarget();
		// While a tutorial arrow points elsewhere, every button is disabled except the one whose
		// tooltip holds that target.
		if (t != null && t != tooltip.getTutorialElement()) {
			return false;
		}
		if (id == HELI_RESEARCH && Managers.Mission.MaxCampaignCompleted < Tyrant.Data.Mission.GRASSLANDS_ID) return false;
		if (id == HELI_GUILD) return false;
		if (id == HELI_ARMORY && Managers.Fusion.getNumFusions() <= 0) return false;
		if (id == HELI_COMMAND && Managers.Mission.MaxCampaignCompleted < Tyrant.Data.Mission.CONKLIN_ID) return false;
		return true;
	}

	public void onTap() {
		if (tapDelay <= 0) {
			controller.onTapHeli(id);
			// Further taps are ignored until Update counts this back below zero, about one second
			// while the button stays enabled.
			tapDelay = 1;
		}
	}
}
