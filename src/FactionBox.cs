/*
 * One faction tile in the faction grid. UpdateElement shows the faction's picture and name and
 * frames the tile amber when it matches the popup's selected faction, grey otherwise. Tapping
 * forwards the faction to the popup.
 */
using UnityEngine;
using DorvaDex.Data;

public class FactionBox : SwipeElement {
	public tk2dSprite image;
	public tk2dTextMesh nameLabel;
	public FactionPopup factionPopup;

	protected ServiceFactionData factionData;

	//------------------------------------------------------------------------------------
	public override void UpdateElement(int index, DataObject data) {
		_index = index;
		factionData = data as ServiceFactionData;

		tk2dSlicedSprite frame = GetComponent<tk2dSlicedSprite>();
		if(frame != null) {
			if(factionPopup.getSelectedFaction() == factionData.id) {
				Managers.Sprite.SwapSprite(frame, TSprite.UI, "generic_button_amber");
			}else {
				Managers.Sprite.SwapSprite(frame, TSprite.UI, "generic_button_grey");
			}
			// Rebuilds the sliced frame after the sprite swap. Tiles without a sliced sprite skip
			// framing.
			frame.Build();
		}

		
		Managers.Sprite.SwapSprite(image, TSprite.UI, factionData.picture);
		nameLabel.text = "" + factionData.name;
	}
	//------------------------------------------------------------------------------------
	public void onTapped() {
		factionPopup.onFactionTapped(factionData);
	}
}
