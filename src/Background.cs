/*
 * Asks the effects manager once, at start, to ensure an effect quality level of 3 or 2 on this
 * transform.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Background")]
public class Background : MonoBehaviour
{
    public bool EffectQualityHigh = true;

    void Start()    
    {
        int quality = EffectQualityHigh ? 3 : 2;
        Managers.Effects.EnsureQuality(transform, quality);
    }

    void Update()
    {
    }
}
