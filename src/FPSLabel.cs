using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
* FPSLabel
* -----------------------------------
* Calculates the average FPS over the last half second and displays on a TextMesh
*/
public class FPSLabel : MonoBehaviour
{
    private tk2dTextMesh fpsLabel;
    
    private float accum = 0.0f;
    
    private int frames = 0;

    // Use this for initialization
    void Start()
    {
        if (AppInfo.DevMode)
        {
            fpsLabel = gameObject.GetComponent<tk2dTextMesh>();
            StartCoroutine(FPS());
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // Sums instantaneous fps scaled by timeScale. For example, at a delta of 0.02 and
        // timeScale 1 this adds 50 per frame.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    }
    
    IEnumerator FPS()
    {
        while (true)
        {
            // Averages over the roughly 0.5 s window, then resets the sums. Update keeps summing
            // even when the label is off.
            float fps = frames > 0 ? accum / frames : 0;
            fpsLabel.text = "FPS: " + Mathf.RoundToInt(fps);
            fpsLabel.Commit();

            accum = 0.0f;
            frames = 0;
            
            yield return new WaitForSeconds(0.5f);
        }
    }
}
