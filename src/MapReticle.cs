/*
 * Moves a reticle to a chosen map point, then types the battle's title and subtitle, signalling
 * completion through IsSettingTarget and a single-use callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class MapReticle : MonoBehaviour 
{
	[SerializeField] TypeWriterLabel battleLabelTitle;
	[SerializeField] TypeWriterLabel battleLabelSubtitle;
    [SerializeField] float transitionDuration = 0.5f;
    
    bool isSettingTarget;
    public bool IsSettingTarget
    {
        get { return isSettingTarget; }
    }

    public Action OnSetTargetComplete
    {
        get;
        set;
    }

    public void SetTarget( Vector3 pos, string title, string subtitle )
    {
        isSettingTarget = true;
        
        Hashtable args = new Hashtable();
        // Keeps the reticle's own z so only its map position changes; the text starts typing only
        // after the move completes.
        args.Add( "position", new Vector3( pos.x, pos.y, transform.position.z ) );
        args.Add( "time", transitionDuration );
        args.Add( "easetype", iTween.EaseType.easeInOutCubic );
        args.Add( "oncomplete", (Action)(() => { StartCoroutine( Coroutine_SetText( title, subtitle ) ); }) );
        iTween.MoveTo(gameObject, args);
    }

    public void ClearText()
    {
        battleLabelTitle.SetTextNow(string.Empty);
        battleLabelSubtitle.SetTextNow(string.Empty);
    }

	IEnumerator Coroutine_SetText( string title, string subtitle )
	{ 
        battleLabelTitle.SetText( title );
        while (battleLabelTitle.isTyping())
			yield return null;

        battleLabelSubtitle.SetText(subtitle);
        while (battleLabelSubtitle.isTyping())
			yield return null;
		
		isSettingTarget = false;		

		if (OnSetTargetComplete != null)
		{
			OnSetTargetComplete();
			// Cleared after running, so the callback fires once and must be set again for the next
			// target.
			OnSetTargetComplete = null;
		}
	}
}
