using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogPopup : MonoBehaviour
{
    public tk2dSprite PortraitImage;

    public Transform frame;
    public tk2dTextMesh allyText;
    public tk2dTextMesh enemyText;

    public FadeChildren fader;
    
    public GameObject container;
    
    public tk2dSprite skillIcon;
    public tk2dTextMesh skillLabel;
	
	public tk2dBaseSprite shadow;
	
	public FadeChildren shadowFader;
    
    public Transform dialogTransform;
    
    protected string character;

    protected bool isTutorial = false;

    protected List<MissionSpeechLine> lines;

    protected MissionSpeechLine currentLine;
    
    protected float waitDelay;

    protected bool fading;

    protected Vector3 centerLocation;
    protected CinematicElement[] cinematicElements;

    private System.Action onLinesComplete = null;
    protected string DEFAULT_PORTRAIT = "elia";

    void Start()
    {
        // Starts hidden; loadLines or LoadDialog makes it active.
        gameObject.SetActive(false);
    }

    protected void Awake()
    {
        centerLocation = transform.localPosition;
    }
    
    /// <summary>
    /// The countdown only runs while active; when it reaches zero, popLine shows the next line.
    /// </summary>
    protected void Update()
    {
        // handle wait events
        if(waitDelay > 0)
        {
            waitDelay -= Time.deltaTime;
            
            if(waitDelay <= 0)
            {
                popLine();
            }
        }
    }
    
    void OnEnable()
    {
        // Toggling active state also toggles every CinematicElement, so the scene UI is hidden for
        // exactly as long as the dialog is shown.
        hideCinematicElements();
    }

    void OnDisable()
    {
        showCinematicElements();
    }

    public void OpenPopup()
    {
		showShadow();
        gameObject.SetActive(true);
    }

    public void CloseTutorial()
    {
        if (isTutorial)
        {
            ClosePopup();
        }
    }

    public void ClosePopup()
    {
        character = null;
        gameObject.SetActive(false);
    }
    
    // Please call this function after screen has been reloaded or switched
    // i.e.) User clicked the SPECS button from the Card menu popup dialog
    //       --> onCardEnhanceSkillTapped emits CARD_ENHANCE_SCREEN_LOAD message
    //       --> the Card screen will be reloaded and onScreenLoaded will be called from Card manager
    //       --> onScreenLoaded will dilate with dialok when current screen is valid otherwise, it disappears
    private bool isValidDialogScreen()
    {
        TScreen screen = Managers.ScreenMgr.CurrentScreen;
        bool isValid = false;
        switch (screen)
        {
            case TScreen.Combat:
            case TScreen.Base:
            case TScreen.Map:
                isValid = true;
                break;
            default:
                break;
        }
        return isValid;
    }
    
    /// <summary>
    /// Resumes a dialog that was deferred because the screen was invalid; does nothing if the
    /// dialog is already visible.
    /// </summary>
    public void onScreenLoaded()
    {
        if (isValidDialogScreen() && !gameObject.activeInHierarchy)
            popLine();
    }
    
    public bool isOpen()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// The list is consumed in place, since popLine removes items from it. Unless forced, the first
    /// line shows only on combat, base or map screens.
    /// </summary>
    public void loadLines(List<MissionSpeechLine> lines, bool force = false, System.Action callback = null)
    {
        this.lines = lines;
        onLinesComplete = callback;
                                
        if (force || isValidDialogScreen())
            popLine();
    }
    
    /// <summary>
    /// Shows the next line and applies its side effects: animation, camera, music, icon and
    /// navigation. An empty or null list closes the dialog and confirms the tutorial step.
    /// </summary>
    protected void popLine()
    {
        // don't show the next line until the wait is complete and the screen has fully loaded
        if(waitDelay > 0)
            return;
            
        // if lines are actually complete then close the dialog screen
        if(lines == null || lines.Count <= 0)
        {
            ClosePopup();
            Managers.Tutorial.ConfirmMessage();
            return;
        }

        // make sure we aren't trying to call into another tutorial while fading or changing dialog states
        fader.setCallback(null, null);
        fader.fade(0, 1.0f, 0.25f);
        fading = false;

        // grab the next line and remove it from the array
        currentLine = lines[0];
        // Removing the line before anything else runs means a reentrant call cannot show it twice.
        lines.RemoveAt(0);

        // switch dialog if it's changed
        if (currentLine.CommanderID != character)
        {
            iTween.Stop(container);

            // enter from the enemies perspective if acting
            container.transform.localPosition = new Vector3(getTransitionOffset(), 0, 0);
            
            Hashtable args = new Hashtable();
            args.Add("time", 0.15f);
            args.Add("position", Vector3.zero);
            args.Add("islocal", true);
            iTween.MoveTo(container, args);
    
			// little pop for the dialog
			dialogTransform.localScale = 0.3f * Vector3.one;
			iTween.ScaleTo(dialogTransform.gameObject, Vector3.one, 0.5f);
        }

        // Negative camera or animation values mean no change; a music value of 0 means leave music
        // alone.
        if (currentLine.PlayAnimation >= 0)
            Messenger<int>.Broadcast("PLAY_ANIMATION", currentLine.PlayAnimation);
            
        if(currentLine.CameraPosition >= 0)
             Messenger<int>.Broadcast("MOVE_CAMERA", currentLine.CameraPosition);

        if (currentLine.PlayMusic != 0)
            Messenger<int>.Broadcast("PLAY_MUSIC", currentLine.PlayMusic);

        if (!string.IsNullOrEmpty(currentLine.Skill))
        {
            skillIcon.gameObject.SetActive(true);
            // Skill icons use the " 1" sprite variant.
            Managers.Sprite.SwapSprite(skillIcon, TSprite.UI, Managers.Card.getSkillIcon(currentLine.Skill)+" 1");
            
            skillLabel.text = Managers.Card.getSkillName(currentLine.Skill);
        }
        else if (!string.IsNullOrEmpty(currentLine.Icon))
        {
            skillIcon.gameObject.SetActive(true);
            Managers.Sprite.SwapSprite(skillIcon, TSprite.UI, currentLine.Icon);
            
            skillLabel.text = currentLine.IconName;
        }
        else
        {
            skillIcon.gameObject.SetActive(false);
        }

        switch(currentLine.Navigate)
        {
            // navigate to combat
            case (int)MissionSpeechNavigateTo.Combat:
                break;

            // navigate to map
            case (int)MissionSpeechNavigateTo.Map:
                Managers.ScreenMgr.NavigateTo(TScreen.Map, false, string.Empty);
                break;

            default:
                break;
        }
        
        // apply any delays
        if(currentLine.Wait > 0)
            waitDelay = currentLine.Wait;

        LoadDialog(currentLine.CommanderID, currentLine.Speech, currentLine.isEnemy);
    }

    public void loadTutorial(List<MissionSpeechLine> messages, bool requiresConfirm)
    {
        loadLines(messages);

        currentLine = null;
        // Set after loadLines, because LoadDialog inside popLine clears isTutorial.
        isTutorial = true;   
    }
	
	private void hideShadow()
	{
		// Fades only when the shadow is visible, then deactivates it.
		if(shadow.color.a > 0f)
		{
			iTween.Stop(shadowFader.gameObject);
			shadowFader.fade(shadow.color.a, 0, 0.15f, true);
		}
	}
	
	private void showShadow()
	{
		iTween.Stop(shadowFader.gameObject);
		
		shadowFader.gameObject.SetActive(true);
		shadowFader.fade(shadow.color.a, 0.75f, 0.25f);
	}

    /// <summary>
    /// Empty text hides the portrait, frame and shadow but still opens the popup; the character is
    /// always updated.
    /// </summary>
    public void LoadDialog(string portrait, string text, bool isEnemy=false)
    {
        isTutorial = false;

        // hide the text slots
        allyText.gameObject.SetActive(false);
        enemyText.gameObject.SetActive(false);

        // check for updated info
        if(!string.IsNullOrEmpty(text))
        {
            tk2dSprite dialogImage;
            
            if(isEnemy)
            {
                dialogImage = PortraitImage;

                enemyText.gameObject.SetActive(true);
                enemyText.text = text;
                // Enemy lines mirror the frame horizontally; both sides share one portrait sprite.
                frame.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            }
            else
            {
                dialogImage = PortraitImage;

                allyText.gameObject.SetActive(true);
                allyText.text = text;
                frame.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            if(!string.IsNullOrEmpty(portrait))
            {
                Managers.Sprite.SwapSprite(dialogImage, TSprite.UI, portrait);
            }

            // show the main dialog window if there are messages to be shown
			showShadow();
			
            PortraitImage.gameObject.SetActive(true);
            frame.gameObject.SetActive(true);
            
            Managers.Audio.PlaySound("dialog");
        }
        else // otherwise hide it
        {
			hideShadow();
		
            PortraitImage.gameObject.SetActive(false);
            frame.gameObject.SetActive(false);
        }
        
        FitToScreen fit = GetComponent<FitToScreen>();
		if(fit != null)
		{
			fit.Resize();
		}

        character = portrait;

        if(!gameObject.activeSelf)
        {
            OpenPopup();
        }
    }

    protected float getTransitionOffset()
    {
        if (currentLine == null || !currentLine.isEnemy)
            return -1000;

        return 1000;
    }
    
    /// <summary>
    /// Fades the current line out and then calls popLine, ignoring taps while that fade runs.
    /// Assumes lines was loaded, otherwise lines.Count throws.
    /// </summary>
    public void onTapped()
    {
        // don't allow taps on the screen to reset the change until it's finished fading the current one out
        if(fading)
            return;
        
        fading = true;
        
        fader.setCallback(gameObject, "popLine");
        fader.fade(1.0f, 0.0f, 0.15f);
        
        // Slides out when the dialog ends or the next speaker differs.
        if(lines.Count <= 0 || lines[0].CommanderID != character)
        {
            Hashtable args = new Hashtable();
            args.Add("time", 0.15f);
            args.Add("position", new Vector3(getTransitionOffset(), 0, 0));
            args.Add("islocal", true);
            iTween.MoveTo(container, args);
        }
        
		// remove dialog screen
        if(lines.Count <= 0)
        {
			hideShadow();
			
            // Without a completion callback the dialog stays active, and popLine on an empty list
            // closes it and confirms the tutorial. With one it closes at once, and the fade is
            // stopped, since its popLine would come when the dialog opens again.
            if(onLinesComplete != null)
            {
                iTween.Stop(fader.gameObject);
                gameObject.SetActive(false);
                onLinesComplete();
                onLinesComplete = null;
            }
        }
    }
    
    private void hideCinematicElements()
    {
        // Recorded once, so nested enables do not overwrite the list that needs restoring.
        if(cinematicElements != null)
            return;
        
        cinematicElements = FindObjectsOfType(typeof(CinematicElement)) as CinematicElement[];
        if(cinematicElements != null)
        {
            foreach(CinematicElement element in cinematicElements)
            {
                element.gameObject.SetActive(false);
            }
        }
    }
    
    private void showCinematicElements()
    {
        if(cinematicElements == null)
            return;
        
        if(cinematicElements != null)
        {
            foreach(CinematicElement element in cinematicElements)
            {
                // Elements destroyed in the meantime are skipped.
                if(element != null)
                {
                    element.gameObject.SetActive(true);
                }
            }
            
            cinematicElements = null;
        }
    }
}
