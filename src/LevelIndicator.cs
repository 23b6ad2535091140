/*
 * Draws a row of boxes for a level, where boxes below currentLevel use onMaterial and the rest up
 * to totalLevels use offMaterial. setLevel grows levelBoxList from boxTemplate when needed but
 * never shrinks it; boxes beyond totalLevels are hidden instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelIndicator : MonoBehaviour {
    public List<Renderer> levelBoxList;
    public GameObject boxTemplate;
    public Material onMaterial;
    public Material offMaterial;
    protected float width = .8f;

    void Start () {
        if(levelBoxList == null) {
            levelBoxList = new List<Renderer>();
        }
    }
	
    void Update () {
    }

    public void setLevel(int currentLevel, int totalLevels) {
        // The x scale shrinks as the box count grows: 4 levels give 1 and 8 levels give 0.5.
        transform.localScale = new Vector3 (4.0f / totalLevels, 1, 1);

        while(levelBoxList.Count < totalLevels) {
            GameObject newBox = (GameObject)Instantiate (boxTemplate);
            Renderer newRenderer = newBox.GetComponent<Renderer>();
            newBox.transform.parent = transform;
            newBox.transform.localRotation = Quaternion.identity;
            newBox.transform.localPosition = Vector3.zero;
            newBox.transform.localScale = Vector3.one;
            levelBoxList.Add(newRenderer);
        }

        for(int i = 0; i < levelBoxList.Count; i++) {
            Renderer levelRenderer = levelBoxList[i];
            levelRenderer.gameObject.SetActive(true);

            if(i < currentLevel) {
                levelRenderer.material = onMaterial;
            } else if(i < totalLevels) {
                levelRenderer.material = offMaterial;
            } else {
                levelRenderer.gameObject.SetActive(false);
                continue;
            }

            // Centers the row on 0 in steps of width. With 4 levels, i from 0 to 3 gives -1.2,
            // -0.4, 0.4, 1.2; negating these puts box 0 at the right, at 1.2.
            float x = (i - (totalLevels / 2.0f) + .5f) * width;
            levelRenderer.transform.localPosition = new Vector3(-x, 0, 0);
            levelRenderer.transform.localScale = Vector3.one;
        }
    }
}
