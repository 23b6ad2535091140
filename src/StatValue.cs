/*
 * Fills a grid row from ServiceStatData, showing its name, value, optional next value, frame and
 * icon, and any other data type hides the row. A tap opens the upgrade popup for a locked skill
 * that has an upgrade, or else shows a tooltip.
 */
using UnityEngine;

public class StatValue : GridElement {
    
    public tk2dTextMesh ValueLabel;
    public tk2dTextMesh Label;
    public tk2dTextMesh NextValueLabel;
    public tk2dSprite icon;
    public tk2dBaseSprite valueFrame;
    protected ServiceStatData statData;

    public override void UpdateElement(int index, DorvaDex.Data.DataObject data) {
        statData = data as ServiceStatData;
        // Grid rows are pooled, so a row given non-stat data is hidden instead of left showing old
        // text.
        if(statData == null) {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        Label.text = statData.name;

        ValueLabel.text = statData.val;
        ValueLabel.Commit(); //centers the value text
        var renderer = ValueLabel.GetComponent<Renderer>();

        if(valueFrame != null) {
            // The frame is hidden only when both values are null or empty.
            if(string.IsNullOrEmpty(statData.val) && string.IsNullOrEmpty(statData.nextVal)) {
                valueFrame.gameObject.SetActive(false);
            } else {
                valueFrame.gameObject.SetActive(true);
            }
        }

        if(NextValueLabel != null) {
            // An empty nextVal still differs from a non-empty val, so the next label is shown with
            // empty text.
            if(statData.nextVal != null && statData.nextVal != statData.val) {
                NextValueLabel.gameObject.SetActive(true);
                NextValueLabel.text = "" + statData.nextVal;
                ValueLabel.anchor = TextAnchor.MiddleRight; //shifts the current number left so it can become the "from" number
            } else {
                NextValueLabel.gameObject.SetActive(false);
                ValueLabel.anchor = TextAnchor.MiddleCenter; //centers the label
            }
        }

        // A colour with zero alpha falls back to yellow, so a default all-zero colour never makes
        // the label invisible.
        if(statData.color.a > 0) {
            Label.color = statData.color;
        } else {
            Label.color = Color.yellow;
        }
        
        ValueLabel.color = statData.valueColor;

        setIcon(statData.icon);
    }

    public void setIcon(string iconName) {
        if(icon == null)
            return;

        if(!string.IsNullOrEmpty(iconName)) {
            Managers.Sprite.SwapSprite(icon, TSprite.UI, iconName);
            icon.gameObject.SetActive(true);
        } else {
            icon.gameObject.SetActive(false);
        }
    }

    public void onSkillTapped() {
        // statData must already be set by UpdateElement; the upgrade popup is used only when the
        // lookup returns an ID above 0.
        if(statData.isLocked) {
            int upgradeID = Managers.Upgrade.getUpgradeFromSkill(statData.skill_id);
            if(upgradeID > 0) {
                Messenger<int>.Broadcast("OPEN_UPGRADE_POPUP", upgradeID);
                return;
            }
        }
        
        Managers.ScreenMgr.Tooltip.showTooltip(statData.icon, TSprite.UI, statData.name, statData.desc, 1f);
    }
}
