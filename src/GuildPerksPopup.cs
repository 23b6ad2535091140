/*
 * Opens a popup that lists the guild manager's bonus list.
 */
using UnityEngine;

public class GuildPerksPopup : Popup
{
    [SerializeField] BonusList bonusList;

    #region Public Methods

    public void openPerksPopup()
    {
        base.OpenPopup();

        bonusList.setData(Managers.Guild.bonusList);
    }
    #endregion
}
