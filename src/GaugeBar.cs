using System.Collections;
using UnityEngine;

/// <summary>
/// This component wraps a tk2dSlicedSprite component and scales it according to its current "value".
/// Example use: display health.
/// 
/// Animate allows you to detach the actual in-game value from the actual displayed value. If Animate
/// is true, when you call SetValue, the displayed value will animate towards the new value before settling
/// at that value.
/// 
/// ScaleX and ScaleY determine whether this particular gauge will scale its width or height respectively.
/// You can enable both or either of the 2.
/// </summary>
[AddComponentMenu("Tyrant/UI/Gauge Bar")]
public class GaugeBar : MonoBehaviour
{
  public tk2dSlicedSprite Gauge;
  public tk2dSlicedSprite Pulse;
  public float Capacity = 100.0f;
  public bool Animate = true;
  public float AnimationSpeed = 1.0f;
  public bool ScaleX = true;
  public bool ScaleY;
  public float PulseSpeed;
  public float PulseAmplitude = 0.5f;
  protected Vector3 _initialScale;
  protected float _value = 100.0f;
  protected float _oldWidth = -1.0f;
  
  protected virtual void Awake()
  {
    _initialScale = Vector3.one;
  }
  
  protected virtual void Start()
  {
  }
  
  protected virtual void Update()
  {
    if (Pulse != null && PulseSpeed > 0)
    {
      // Alpha swings between 0 and PulseAmplitude. With the default 0.5 it ranges from 0 to 0.5.
      float pulseAlpha = PulseAmplitude * (0.5f + Mathf.Sin(Time.time * PulseSpeed) / 2);
      Pulse.color = new Color(Pulse.color.r, Pulse.color.g, Pulse.color.b, pulseAlpha);
    }
  }
  
  public void AdjustValue(float value)
  {
    SetValue(this._value + value);
  }
  
  public void SetValue(float value)
  {
    float oldVal = this._value;
    // The old value is clamped too, so an animation never starts from outside the 0..Capacity
    // range.
    oldVal = Mathf.Clamp(oldVal, 0, Capacity);
    this._value = Mathf.Clamp(value, 0, Capacity);

    // The early return compares the new fraction with the last one set, not with the previous
    // value, so repeated calls at the same level do no work. Example: Capacity 100, value 50 then
    // 50 gives 0.5 twice and the second call returns here.
    float width = this._value / Capacity;
    if (this._oldWidth == width) {
      return;
    }
    this._oldWidth = width;

    if (Animate) {
      DoAnimation(oldVal, this._value);
    } else {
      DisplayValue(this._value);
    }
  }

  public void Refresh()
  {
  }
  
  protected virtual void DoAnimation(float fromValue, float toValue) {
    if (fromValue == toValue) {
      return;
    }
    
    // Stopping any running tween first keeps two ValueTo animations from calling AnimationCallback
    // at the same time.
    iTween.Stop(gameObject);
    Hashtable table = new Hashtable();
    table.Add("from", fromValue);
    table.Add("to", toValue);
    table.Add("time", AnimationSpeed);
    // iTween calls this method by name through SendMessage, so renaming AnimationCallback breaks
    // the animation without a compile error.
    table.Add("onupdate", "AnimationCallback");
    iTween.ValueTo(gameObject, table);
  }
  
  protected virtual void AnimationCallback(float newValue) {
    DisplayValue(newValue);
  }
  
  protected void DisplayValue(float value) {
    // An axis that is not scaled stays at full size (1), so only the enabled axes shrink with the
    // value.
    float x = ScaleX ? value / Capacity : 1f;
    float y = ScaleY ? value / Capacity : 1f;
    Gauge.scale = new Vector3(_initialScale.x * x, _initialScale.y * y, _initialScale.z);

    // For now, always adjust the Pulse gauge so that it matches the Gauge.
    if (Pulse != null)
    {
      Pulse.scale = Gauge.scale;
    }
  }
}
