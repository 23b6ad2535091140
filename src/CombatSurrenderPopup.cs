/*
 * Surrender confirmation popup. Both buttons play the tap sound, close the popup and then
 * broadcast a confirmed or canceled message for listeners. setDamage picks the description text
 * and shows the damage line only for positive damage.
 */
using Tyrant;
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Surrender Popup")]
public class CombatSurrenderPopup : Popup
{
  [SerializeField] private tk2dTextMesh damageLabel;
  [SerializeField] private tk2dTextMesh descLabel;

  public void OKButtonTapped()
  {
    Managers.Audio.PlaySound(ButtonTappedSound);
    ClosePopup();

    Messenger.Broadcast("COMBAT_SURRENDER_CONFIRMED");
  }

  public void CancelButtonTapped()
  {
    Managers.Audio.PlaySound(ButtonTappedSound);
    ClosePopup();

    Messenger.Broadcast("COMBAT_SURRENDER_CANCELED");
  }

  public void setDamage(int damage)
  {
    // Zero or negative damage hides the damage label and drops the line about extra retreat
    // damage.
    if (damage > 0)
    {
      descLabel.text = "You will forfeit this battle.\nYour squad will take additional damage during the retreat.";
      damageLabel.text = "" + damage + " Damage";
      damageLabel.gameObject.SetActive(true);
    }
    else
    {
      descLabel.text = "You will forfeit this battle.";
      damageLabel.gameObject.SetActive(false);
    }
  }
}
