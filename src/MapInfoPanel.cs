/*
 * Shows an info box beside a selected battle button on the map. PopulateWith places the panel at
 * the button and fills labels, power meter, timer and skill icons from its BattleData. Update
 * keeps the scale matched to map zoom and redraws the connector lines and countdown every frame.
 * Show and Hide animate the first child in and out with iTween.
 */
using UnityEngine;
using System.Collections;
using System;

using static DorvaDex.AbstractManagers;

public class MapInfoPanel : MonoBehaviour
{
    [SerializeField] Transform infoboxRoot;
    [SerializeField] tk2dSlicedSprite background;
    [SerializeField] tk2dTextMesh titleLabel;
    [SerializeField] tk2dTextMesh subtitleLabel;
    [SerializeField] tk2dTextMesh timerValue;
    [SerializeField] tk2dTextMesh squadPowerValue;
	[SerializeField] TransformInterpolater squadPowerMeter;
    [SerializeField] GameObject moreInfoButton;
    [SerializeField] tk2dSprite[] skillIcons;
	
    long endTime;
    float bgLineOffset = 10.0f;
    float backgroundOffset = 125.0f;
    
    [SerializeField] float scaleAdjusment = 1.0f;


    public void PopulateWith(BattleButton button)
    {
        //Override incase called by deferred delegate
        if (button == null) {
            return;
        }
        transform.position = button.transform.position;
        // Puts the box in the quadrant opposite the panel's local position, toward the parent's
        // origin: local (40, -20) gives (-125, 125). Mathf.Sign returns 1 for zero.
        infoboxRoot.localPosition = new Vector3(-Mathf.Sign(transform.localPosition.x) * backgroundOffset, -Mathf.Sign(transform.localPosition.y) * backgroundOffset, infoboxRoot.localPosition.z);
        SetLinePositions();
        Location loc = Managers.Mission.LocationByID(button.marker.location_id);
        
        titleLabel.text = button.marker.Name;
        if (button.marker.battleType == TCombatType.Hunting)
            subtitleLabel.text = button.marker.FactionName; else
                subtitleLabel.text = loc.Name;
        squadPowerValue.text = button.marker.PowerLevel.ToString();
		squadPowerMeter.InterpolatePosition(button.marker.PowerLevelRating);
        endTime = button.marker.EndTime;
        timerValue.gameObject.SetActive(endTime > 0);
        
        moreInfoButton.SetActive(!string.IsNullOrEmpty(button.marker.desc));
		
		// There are three icon slots, so skillIcons needs at least three entries; slots past
		// Skills.Count are hidden and skills past the third are not shown.
		for (int i = 0; i < 3; i++)
		{
			skillIcons[i].gameObject.SetActive(i<button.marker.Skills.Count);
            
            if (skillIcons[i].gameObject.activeSelf) {
                // Looks the icon up in the UI atlas first and falls back to the Card atlas.
                if (Managers.Sprite.Lookup(TSprite.UI, button.marker.Skills[i].IconLarge) != null)
                {
                    Managers.Sprite.SwapSprite(skillIcons[i], TSprite.UI, button.marker.Skills[i].IconLarge);    
                } else {
                    Managers.Sprite.SwapSprite(skillIcons[i], TSprite.Card, button.marker.Skills[i].IconLarge);    
                }
            }
		}
    }

    void SetLinePositions()
    {
        foreach(LineRenderer line in GetComponentsInChildren<LineRenderer>()) {
            Vector3 targetPos = line.transform.localPosition;
            // Moves each line to the background corner in the quadrant it already sits in, inset
            // by bgLineOffset: a 300 by 200 background gives (±140, ±90). The line then runs from
            // that corner to the panel origin in world space.
            line.transform.localPosition = new Vector3(Mathf.Sign(targetPos.x) * (background.dimensions.x * 0.5f - bgLineOffset), Mathf.Sign(targetPos.y) * (background.dimensions.y * 0.5f - bgLineOffset), 0.0f);
            line.SetPosition(0, line.transform.position);
            line.SetPosition(1, transform.position);
        }
    }

    void Update()
    {
        transform.localScale = Vector3.one * MapCameraController.ZoomRatio * scaleAdjusment;
        SetLinePositions();
        // Shows the seconds left until endTime; the label was hidden in PopulateWith when there is
        // no end time.
        timerValue.text = FormatUtils.TimeDigital(endTime - GameTime.seconds);
    }

    Transform tweenRoot
    {
        get { return transform.GetChild(0); }
    }

    public void Show( float duration )
    {
        gameObject.SetActive(true);

        // ScaleFrom and MoveFrom start the child at zero scale on the panel origin and animate it
        // back to its current scale and position.
        iTween.ScaleFrom( tweenRoot.gameObject, Vector3.zero, duration);
        Hashtable args = new Hashtable();
        args.Add("position", Vector3.zero);
        args.Add("isLocal", true);
        args.Add("time", duration);
        iTween.MoveFrom( tweenRoot.gameObject, args);
    }

    public void Hide( float duration )
    {
        //hide scale
        Hashtable args = new Hashtable();
        args.Add("scale", Vector3.zero);
        args.Add("time", duration);
        args.Add("oncomplete", (Action)(() =>
        {
            tweenRoot.localScale = Vector3.one;
            return;
        }));
        iTween.ScaleTo(tweenRoot.gameObject, args);
        
        // Saved so the move completion can restore the child's resting position, as the scale
        // completion restores full scale, leaving the next Show to animate from the normal layout.
        Vector3 currentPosition = tweenRoot.transform.localPosition;

        //hide position
        args = new Hashtable();
        args.Add("position", Vector3.zero);
        args.Add("isLocal", true);
        args.Add("time", duration);
        args.Add("oncomplete", (Action)(() =>
        {
            gameObject.SetActive(false);
            tweenRoot.transform.localPosition = currentPosition;
            return;
        }));
        iTween.MoveTo(tweenRoot.gameObject, args);
    }
}
