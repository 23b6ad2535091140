/*
 * Holds the title text that Popup.createHeader fills in.
 */
using UnityEngine;

public class PopupHeader : MonoBehaviour {
	public tk2dTextMesh TitleTextSlot;
}
