/*
 * Wraps a GaugeBar with an optional "value/max" label. SetValue updates both, SetText changes only
 * the label, and Clear empties the label and sets the gauge to 0.
 */
using UnityEngine;
using DorvaDex;
using static DorvaDex.AbstractManagers;

[AddComponentMenu("Tyrant/Achievements/Progress Bar")]
public class ProgressBar : MonoBehaviour
{
  public tk2dTextMesh Label;
  public GaugeBar Gauge;

  public void SetValue(int val, int maxVal)
  {
    if (Label != null)
    {
      Label.text = string.Format("{0}/{1}", val.ToString(), maxVal.ToString());
    }
    // The capacity is set before the value, so the gauge measures the value against the new
    // maximum.
    Gauge.Capacity = maxVal;
    Gauge.SetValue(val);
  }

  public void Refresh()
  {
    Gauge.Refresh();
  }

  /// <summary>
  /// This changes only the label and leaves the gauge alone.
  /// </summary>
  public void SetText(int val, int maxVal)
  {
    if (Label != null)
    {
      // The format adds group separators, so 12345 of 50000 reads "12,345/50,000" in an English
      // culture.
      Label.text = string.Format("{0}/{1}", val.ToString("#,##0"), maxVal.ToString("#,##0"));

    }
  }

  public void SetText(string label)
  {
    if (Label != null)
    {
      Label.text = label;
    }
  }

  public void SetAnimation(bool isAnimated)
  {
    Gauge.Animate = isAnimated;
  }

  public void Clear()
  {
    if (Label != null)
    {
      Label.text = string.Empty;
    }
    Gauge.SetValue(0);
  }

}
