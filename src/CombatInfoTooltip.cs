using UnityEngine;

/// <summary>
/// Small health bar over a unit in combat (the "UI/Health Bar Mini" prefab). While an attack is
/// previewed, PreviewGauge shows the health before the hit behind the health after it.
/// </summary>
public class CombatInfoTooltip : MonoBehaviour
{
	public tk2dSlicedSprite Gauge;
	public tk2dSlicedSprite PreviewGauge;
	public tk2dTextMesh HealthLabel;
	public Color AttackerColor = Color.green;
	public Color DefenderColor = Color.red;

	private float _fullWidth;

	void Awake()
	{
		_fullWidth = Gauge.dimensions.x;
	}

	/// <summary>
	/// The attacking side's bars are green, the defending side's red.
	/// </summary>
	public void setDirection(bool isAttacker)
	{
		Gauge.color = isAttacker ? AttackerColor : DefenderColor;
	}

	public void update(int hp, int max)
	{
		update(hp, max, hp);
	}

	public void update(int hp, int max, int previewFrom)
	{
		setFill(Gauge, hp, max);
		setFill(PreviewGauge, previewFrom, max);
		HealthLabel.text = Mathf.Max(hp, 0) + "/" + max;
	}

	private void setFill(tk2dSlicedSprite gauge, int value, int max)
	{
		float fraction = max > 0 ? Mathf.Clamp01((float)value / max) : 0;
		gauge.dimensions = new Vector2(_fullWidth * fraction, gauge.dimensions.y);
	}
}
