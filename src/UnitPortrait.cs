/*
 * Loads a card's 3D model, centred, under this object, reusing one MeshAsset across loads, and
 * clears it on request.
 */
using UnityEngine;

public class UnitPortrait : MonoBehaviour {

  protected MeshAsset unitMesh;

  public void LoadCard(int card_id) {
    Tyrant.Data.Card cardInfo = Managers.Card.GetCardByID(card_id);
    
    if (unitMesh == null) { 
      unitMesh = new MeshAsset();
    }

    unitMesh.setCenterHull(true);
    unitMesh.loadMesh(cardInfo.MeshName, cardInfo.BundleID,transform);
  }

  public void Clear() {
    if (unitMesh != null) { 
      unitMesh.clearMesh();
    }
  }
}
