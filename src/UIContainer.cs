/*
 * Calls Resize once when the component starts.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/UI Container")]
public class UIContainer : MonoBehaviour
{
    private void Start()
    {
        Resize();
    }
	
	private void Update()
	{
	
	}
	
	public void Resize()
	{

	}
}
