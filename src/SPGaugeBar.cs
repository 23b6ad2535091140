/*
 * A GaugeBar that also shows "value / target" text and runs its animation through iTween.
 * DoAnimation tweens from the old value to the new one and calls AnimationCallback on each step,
 * which updates both bar and text. At the end, AnimationComplete runs the callback last passed to
 * SetValue.
 */
using UnityEngine;
using System.Collections;

public class SPGaugeBar : GaugeBar
{
  public tk2dTextMesh level;
  private System.Action CallOnComplete;

  public void SetValue(float value, System.Action callback)
  {
    SetValue(value);
    // The callback is stored after SetValue starts, which works because iTween reports completion
    // on a later frame. It is never cleared, so later animations call it too.
    CallOnComplete = callback;
  }

  public void UpdateBar(float val, float target)
  {
    // Animate is turned off so the bar jumps straight to the value, and the caller's setting is
    // restored afterwards.
    bool prevAnimate = Animate;
    Animate = false;
    Capacity = target;
    SetValue(val);
    UpdateText(val, target);
    Animate = prevAnimate;

  }

  public void UpdateText(float val, float target)
  {
    if (level)
    {
      // The casts truncate, so 12.7 of 20 reads "12 / 20".
      level.text = string.Empty + (int)val + " / " + (int) target;
    }
  }

  protected override void DoAnimation(float fromValue, float toValue)
  {
    // Any running tween on this object is stopped first, so two tweens don't drive the bar at
    // once.
    iTween.Stop(gameObject);
    Hashtable itweenData = new Hashtable();
    itweenData.Add("from", fromValue);
    itweenData.Add("to", toValue);
    itweenData.Add("time", AnimationSpeed);
    // iTween calls these methods by name on this object, so renaming either method breaks the
    // animation updates.
    itweenData.Add("onupdate", "AnimationCallback");
    itweenData.Add("oncomplete", "AnimationComplete");
    iTween.ValueTo(gameObject, itweenData);
  }


  protected override void AnimationCallback(float newValue)
  {
    base.AnimationCallback(newValue);
    UpdateText(newValue, Capacity);

  }

  void AnimationComplete()
  {
    if (CallOnComplete != null)
    {
      CallOnComplete();
    }
  }

}
