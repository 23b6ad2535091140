/*
 * Resizes this map battle button every frame to the camera controller's button scale, and hides it
 * on request.
 */
using UnityEngine;

public class BattleButton : MonoBehaviour
{
	public BattleData marker { get; set; }

	#region Unity Methods

	// Update is called once per frame
	void Update()
	{
		transform.localScale = Vector3.one * MapCameraController.ButtonScale;
	}
	#endregion

	#region Public Methods

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	#endregion
}
