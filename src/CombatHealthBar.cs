/*
 * Health gauge that scales a sliced sprite vertically in proportion to the current value over
 * Capacity, keeping the x and z scale captured in Awake. SetHealth clamps the value to 0..Capacity
 * and redraws at once. AdjustHealth adds a delta to the stored value.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Combat/Health Bar")]
public class CombatHealthBar : MonoBehaviour {

	public tk2dSlicedSprite Gauge;

	public float Capacity = 100f;

	public bool Animate = true;

	public float AnimationSpeed = 1f;

	protected float _value = 100f;

	protected Vector3 _initialScale;

	private void Awake()
	{
		// Captured once, so each redraw scales from the original size rather than building on the
		// last scale.
		_initialScale = Gauge.scale;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void AdjustHealth(float value)
	{
		SetHealth(_value + value);
	}

	public void SetHealth(float value)
	{
		float previousValue = _value;

		//clamp the value
		previousValue = Mathf.Clamp(previousValue, 0f, Capacity);
		// Example: with Capacity 100 and a current value of 30, AdjustHealth(-50) asks for -20,
		// which is clamped to 0.
		_value = Mathf.Clamp(value, 0f, Capacity);

		DisplayValue(_value);
	}

	private void DoAnimation(float fromValue, float toValue)
	{
		iTween.Stop(gameObject);
		
		Hashtable args = new Hashtable();
		args.Add("from", fromValue);
		args.Add("to", toValue);
		args.Add("time", AnimationSpeed);
		args.Add("onupdate", "AnimationCallback");
		iTween.ValueTo(gameObject, args);

	}
	void AnimationCallback(float newValue)
	{
		DisplayValue(newValue);
	}

	private void DisplayValue(float value)
	{
		// With value 50 and Capacity 100, the gauge height is half of its initial y scale.
		Gauge.scale = new Vector3(_initialScale.x, _initialScale.y * (value / Capacity), _initialScale.z);
	}
}
