/*
 * Runs a tutorial sequence loaded from "tutorialdata", and after it is disabled, one-off guides
 * that other game events start. Game code calls SendEvent to report events. SendEvent marks
 * matching TutorialFlagReq conditions as satisfied, and UpdateTutorial then moves forward by
 * tutorial or by step. RefreshElements then rebuilds the message popup, arrow, drag prompt and
 * highlights, and locks every other control. _stepIndex indexes the guide's steps while a guide is
 * active, otherwise the current tutorial's steps. Progress is saved in
 * Managers.Player.TutorialSetting: a tutorial index, -1 once all are done, -2 when disabled after
 * the first mission. Guide completion is saved in PlayerPrefs.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;

public class TutorialManager : GameManager
{
	/// <summary>
	/// Prefab templates: Startup instantiates the two prompts from these, while the popup actually
	/// used comes from ScreenMgr.
	/// </summary>
	public TutorialMessage MessagePopup;
	public TutorialDragPrompt DragPrompt;
	public TutorialArrowPrompt ArrowPrompt;
	/// <summary>
	/// Recomputed in OnPlayerSettingUpdated, so setting it directly lasts only until the next
	/// player setting update.
	/// </summary>
	public bool Disabled = false;
	public bool ForceDisabled = false;
	
	private List<Guide> _guides;
	private StaticDataProvider<Guide,GuideMapper> _guideDS;
	private Guide _currentGuide = null;
	/// <summary>
	/// Set whenever the tutorial, step or guide changes, and cleared by RefreshElements, so the
	/// on-screen elements are rebuilt only after a change.
	/// </summary>
	bool dirty = false;
	
	private List<Tutorial> _tutorials;
	private StaticDataProvider<Tutorial,TutorialMapper> _tutorialDS;
		
	private int _tutorialIndex = 0;
	private int _stepIndex = 0;
	
	private DialogPopup _messagePopup;
	private TutorialDragPrompt _dragPrompt;
	private TutorialArrowPrompt _arrowPrompt;
	/// <summary>
	/// Set by RefreshArrow or RefreshDrag when a prompt's element can't be found; RefreshElements
	/// then skips locking the UI.
	/// </summary>
	private bool _elementsNotFound = false;
	/// <summary>
	/// GameObjects that stay usable while the UI is locked; RefreshElements makes a new list on
	/// each rebuild, before LockUI reads it.
	/// </summary>
	private List<GameObject> _exceptions;
	/// <summary>
	/// Elements that LockUI deactivated, kept so UnlockUI can turn exactly these back on.
	/// </summary>
	private List<TutorialElement> hiddenElements;
	private TutorialStep LastStep;
	
	public Tutorial CurrentTutorial
	{
		get {
			// An index of -1 or one past the last tutorial gives null, and AllTutorialsComplete
			// treats that as finished.
			return _tutorialIndex >= this._tutorials.Count || _tutorialIndex < 0 ? null : _tutorials[_tutorialIndex];
		}
	}
	
	public bool InTutorial
	{
		get {
			// True only in the main tutorial, not in a guide; RefreshElements checks it through
			// Managers.Tutorial before locking the UI.
			return !Disabled && _currentGuide == null;
		}
	}
	
	public TutorialStep getStep(int index)
	{
		// An active guide takes priority over the tutorial. An index past the end returns null,
		// and NextStep uses that null to mark the last step.
		if (_currentGuide)
		{
			if (index < _currentGuide.Steps.Count)
			{
				return _currentGuide.Steps[index];
			}
			else 
			{
				return null;
			}
		}
		else 
		{
			if (CurrentTutorial == null) {
				return null;
			}
			if (index < CurrentTutorial.Steps.Count)
			{
				return CurrentTutorial.Steps[index];
			}
			else 
			{
				return null;
			}	
		}
	}
	
	public TutorialStep CurrentStep
	{
		get 
		{
			return getStep(_stepIndex);
		}
	}
	public TutorialStep NextStep
	{
		get 
		{
			
			return getStep(_stepIndex + 1);
		}
	}
	public Tutorial NextTutorial
	{
		get {
			if (this._tutorialIndex + 1 < this._tutorials.Count)
			{
				return _tutorials[_tutorialIndex + 1];
			} 
			else 
			{
				return null;
			}
		}
	}
	
	public bool HasMessagePending
	{
		get {
			// A disabled tutorial waits for no message; a guide still waits for its own lines.
			if (CurrentStep == null || !CurrentStep.PreReqSatisfied || (Disabled && !_currentGuide)) { return false; }
			return CurrentStep.MessageConfirmRequired && !CurrentStep.MessageConfirmed;
		}
	}
	public bool AllTutorialsComplete
	{
		get {
			// Example: on the last step of the last tutorial, once every completion flag is set
			// and no message is waiting for confirmation, this becomes true.
			return CurrentTutorial == null || (IsTutorialSatisfied(CurrentTutorial) && NextStep == null && NextTutorial == null && !HasMessagePending);
		}
	}
	
	public override void Startup ()
	{
		// The null checks let a second Startup reuse the popup and prompts instead of making new
		// ones.
		if (_messagePopup == null) 
		{
			_messagePopup = Managers.ScreenMgr.DialogPopup;
		}
		if (_arrowPrompt == null) 
		{
			_arrowPrompt = (TutorialArrowPrompt)Object.Instantiate(this.ArrowPrompt);
			// The prompts are kept across scene loads and are hidden or shown per screen instead
			// of being recreated.
			Object.DontDestroyOnLoad(_arrowPrompt.gameObject);
		}
		if (_dragPrompt == null) 
		{
			_dragPrompt = (TutorialDragPrompt)Object.Instantiate(this.DragPrompt);
			Object.DontDestroyOnLoad(_dragPrompt.gameObject);
		}
		
		this.hiddenElements = new List<TutorialElement>();
		
		// ClearElements calls _messagePopup without a null check, so the popup must be assigned
		// above first.
		ClearElements();
		// Status stays below Started until OnDataLoaded runs, so SendEvent ignores events during
		// loading.
		StartCoroutine(LoadData(Managers.Data.GetData("tutorialdata"), OnDataLoaded));
	}
	public override void Shutdown ()
	{
		// Removes the three listeners that OnDataLoaded added.
		Messenger.RemoveListener("SCREEN_LOADED", OnScreenLoaded);
		Messenger.RemoveListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		
		ClearElements();
		_status = TManagerStatus.Shutdown;
	}
	
	private IEnumerator LoadData(string tutorialData, System.Action callback)
	{
		Debug.Log("tutorial data starting to load...");
		// Waits a frame before parsing and again before the callback. Both providers read the same
		// data string.
		yield return 0;
		this._tutorialDS = new StaticDataProvider<Tutorial,TutorialMapper>(tutorialData);
		// A null result becomes an empty list, so later Count checks and foreach loops don't fail.
		this._tutorials = this._tutorialDS.SelectAll() ?? new List<Tutorial>();
		
		this._guideDS = new StaticDataProvider<Guide,GuideMapper>(tutorialData);
		this._guides = this._guideDS.SelectAll() ?? new List<Guide>();
		
		yield return 0;
		callback.Invoke();
	}
	
	private void OnDataLoaded()
	{
		Debug.Log("tutorials loaded");
		// A negative saved setting leaves CurrentTutorial null.
		this._tutorialIndex = Managers.Player.TutorialSetting;
		this._stepIndex = 0;
		setDirty();
		
		Messenger.AddListener("SCREEN_LOADED", OnScreenLoaded);
		Messenger.AddListener("SCREEN_NAVIGATING_AWAY", OnScreenNavigatingAway);
		Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		// Run now so that Disabled reflects the saved setting before the campaign check below
		// reads it.
		OnPlayerSettingUpdated();
		
		// Only a tutorial that is still running (setting 0 or more) is turned off here, once
		// getCampaignProgress(1) reaches 1.
		if (!Disabled && Managers.Mission.getCampaignProgress(1) >= 1 && Managers.Player.TutorialSetting >= 0) {
			Debug.Log("disabling tutorials. past first mission");
			this.disableTutorial();
		}
		
		_status = TManagerStatus.Started;
	}
	private void disableTutorial()
	{
		// -2 sets this apart from the -1 that UpdateTutorial writes on completion. Both are
		// negative, so OnPlayerSettingUpdated treats each as disabled.
		Managers.Player.TutorialSetting = -2;
		Disabled = true;
	}
	void OnScreenNavigatingAway()
	{
		// Removes the current screen's prompts, popup and highlights before the screen changes.
		ClearElements();
	}
	void OnScreenLoaded()
	{
		if (CurrentTutorial != null && CurrentStep != null) {
			Debug.Log("tutorial screen loaded. refreshing UI for tutorial " + CurrentTutorial.ID + ", step " + CurrentStep.ID);
		}
		UpdateTutorial();
	}
	private void UnlockUI()
	{
		// Turns back on only the elements LockUI hid, then empties the list so the next lock
		// starts fresh.
		foreach (TutorialElement element in hiddenElements)
		{
			element.gameObject.SetActive(true);
		}
		hiddenElements.Clear();
		Managers.ScreenMgr.UnlockUI();
	}
	
	private void LockUI()
	{
        // FindObjectsOfType returns only active objects. Elements marked hiddenElement are turned
        // off unless they are in _exceptions.
        foreach (TutorialElement element in FindObjectsOfType(typeof(TutorialElement)) as TutorialElement[])
        {
			if (element.hiddenElement && !_exceptions.Contains(element.gameObject))
			{
				element.gameObject.SetActive(false);
				hiddenElements.Add(element);
			}
        }
		Managers.ScreenMgr.LockUI(_exceptions);
	}
	void OnPlayerSettingUpdated() 
	{
		// Any negative setting, -1 or -2, disables the tutorial, and so does ForceDisabled.
		this.Disabled = ForceDisabled || Managers.Player.TutorialSetting < 0;
		// A running guide keeps its prompts and lock.
		if (Disabled && !_currentGuide) 
		{
			ClearElements();
			UnlockUI();
		} 
	}
	
	// conditions/tutorial flags
	protected bool IsTutorialSatisfied(Tutorial tutorial)
	{
		// A null tutorial counts as satisfied, and so does one with an empty Completion list.
		if (tutorial == null) { 
			return true;
		}
		foreach (TutorialFlagReq condition in tutorial.Completion)
		{
			if (!condition.Satisfied) {
				return false;	
			}
		}
		return true;
	}
	protected bool IsNextStepSatisfied(TutorialStep step)
	{
		// No next step means there is nothing to move to, so this returns false, unlike the other
		// two checks, which return true on null.
		if (step == null) { 
			return false;
		}
		foreach (TutorialFlagReq condition in step.Requirements)
		{
			if (!condition.Satisfied) {
				return false;	
			}
		}
		return true;
	}
	protected bool IsCurrentStepSatisfied(TutorialStep step)
	{
		if (step == null) { 
			return true;
		}
		// Only message confirmation counts here; the step's flag requirements are checked
		// separately.
		return (step.MessageConfirmRequired ? step.MessageConfirmed : true);
	}
	
	// tutorial management
	protected void GotoNextTutorial()
	{
		ClearElements();
		// The new index is saved to TutorialSetting. When it reaches Count, CurrentTutorial
		// becomes null and AllTutorialsComplete turns true.
		if (_tutorialIndex < _tutorials.Count)
		{
			this._tutorialIndex++;
			this._stepIndex = 0;
			setDirty();
			Managers.Player.TutorialSetting = _tutorialIndex;
			Debug.Log("New tutorial " + CurrentStep);
			this.LogAnalytics();
		}
		else
		{
			this._tutorialIndex = -1;
		}
	}
	protected void GotoNextStep()
	{
		ClearElements();
		// On the last step, only the elements are cleared and the index stays put.
		if (NextStep != null)
		{
			this._stepIndex++;
			Debug.Log("New tutorial step" + CurrentStep);
			setDirty();
			this.LogAnalytics();
		}
	}
	protected void GotoNextGuideStep()
	{
		ClearElements();
		if (NextStep != null)
		{
			this._stepIndex++;
			setDirty();
			this.LogGuideAnalytics();			
		}
		else 
		{
            // The last guide step ends the guide and unlocks the UI. _stepIndex is reset when the
            // next guide starts in SendEvent.
            this._currentGuide = null;
			UnlockUI();
		}
	}
	
	protected void LogAnalytics()
	{
		if (CurrentTutorial != null && CurrentStep != null)
		{
			Managers.Analytics.logCortexEvent("tutorial", CurrentTutorial.ID.ToString(), CurrentStep.ID.ToString());
		}
	}
	
	protected void LogGuideAnalytics()
	{
		if (_currentGuide)
		{
			Managers.Analytics.logCortexEvent("guide", _currentGuide.ID.ToString(), CurrentStep.ID.ToString());
		}
	}
	
	private void setDirty()
	{
		dirty = true;
	}
    public void UpdateTutorial()
    {
		// While disabled, only an active guide's elements are refreshed; the tutorial doesn't move
		// forward.
		if (Disabled)
		{
			if (_currentGuide) 
			{
				this.RefreshElements();	
			}
			return;
		}
		
		// Completion is checked first, so a tutorial whose completion flags are all set ends even
		// partway through its steps. Each call moves forward by at most one tutorial or one step.
		if (this.IsTutorialSatisfied(CurrentTutorial)) // first check if the current tutorial has all its flaqs set
		{
			this.GotoNextTutorial();
		}
		else if (this.IsCurrentStepSatisfied(CurrentStep)) // then check if the current tutorial step has satisfied it's flaqs and has been confirmed by the user 
		{
			if (this.IsNextStepSatisfied(NextStep)) // prequisists for the next tutorial step MUST be settled before showing it
			{
				this.GotoNextStep();
			}
			else if (CurrentStep.MessageConfirmRequired && NextStep == null) // if there are no more steps, go to the next tutorial
			{
				// the last step has no way of confirming (no message), so it would otherwise never go to the next tutorial
				this.GotoNextTutorial();
			}
		}
		// Setting Disabled here makes later calls return at the top, so this ending runs once.
		if (AllTutorialsComplete) 
		{
			this.Disabled = true;
			Managers.Player.TutorialSetting = -1;
			ClearElements();
			UnlockUI();
			Managers.Analytics.SendSimpleAdXEvent("first_tutorial_end", string.Empty, string.Empty);
		}
		else 
		{
			RefreshElements();
		}
    }
	
	// placeholder for nextGUI integration
	public void RepositionMessage(tk2dBaseSprite.Anchor anchorPos, Vector2 offset)
	{
	}
	
	// GUI management
	protected bool StepHasActiveMessage(TutorialStep step)
	{
		if (step == null) { 
			return false; 
		} 
		// The step is checked only for null; the fields are read from CurrentStep, which is the
		// step RefreshElements passes in.
		return CurrentStep.Messages.Count > 0 && (!CurrentStep.MessageConfirmRequired || !CurrentStep.MessageConfirmed);
	}
	protected void RefreshMessage(TutorialStep step)
	{
		if (StepHasActiveMessage(step))
		{
			this._messagePopup.loadTutorial(step.Messages, step.MessageConfirmRequired);
			// The popup is added to the exceptions so the lock leaves it usable.
			this._exceptions.Add(this._messagePopup.gameObject);
		}
		else 
		{
			this._messagePopup.ClosePopup();
		}
	}
	public TutorialElement getArrowTarget() {
		return _arrowPrompt.Origin;
	}
	protected void RefreshArrow(TutorialStep step)
	{
		// Only the first arrow is used. An arrow with no target is handled here as a pointing
		// arrow; one with a target is left to RefreshDrag as a drag.
		if (step.Arrows.Count == 0) 
		{
            this._arrowPrompt.Origin = null;
            this._arrowPrompt.gameObject.SetActive(false);
			return;
		}
        TutorialArrow arrow = CurrentStep.Arrows[0];
        if (!arrow.HasTarget) {
            // Prompt returns false when no element matches the arrow ID.
            bool success = _arrowPrompt.Prompt(arrow.ID);
            this._arrowPrompt.gameObject.SetActive(success);
            if (!success)
            {
                Debug.LogWarning("arrow not found: " + arrow.ID);
                _elementsNotFound = true;
            }
            else 
            {
                this._exceptions.Add(this._arrowPrompt.Origin.gameObject);
            }
        } else {
            this._arrowPrompt.gameObject.SetActive(false);     
        }
	}
	protected void RefreshDrag(TutorialStep step)
	{
		if (step.Arrows.Count == 0) 
		{
            this._dragPrompt.gameObject.SetActive(false);
			return;
		}
        TutorialArrow arrow = step.Arrows[0];
        if (arrow.HasTarget) {
            // On success, both ends of the drag are added to the exceptions so the player can use
            // them while the UI is locked.
            bool success = _dragPrompt.Prompt(arrow.ID, arrow.TargetID);
            this._dragPrompt.gameObject.SetActive(success);
            if (!success)
            {
                _elementsNotFound = true;
            }
            else 
            {
                this._exceptions.Add(this._dragPrompt.getOrigin().gameObject);
                this._exceptions.Add(this._dragPrompt.getTarget().gameObject);
            }
        } else {
            this._dragPrompt.gameObject.SetActive(false);
        }
	}
	protected void RefreshHighlights(TutorialStep step)
	{
		// With no message pending, highlights are cleared. A null step or one that needs
		// confirmation then gets none, so such steps show highlights only while their message is
		// pending.
		if (!HasMessagePending)
		{
			Messenger.Broadcast("TUTORIAL_DESELECT_ALL");
			if (!step || step.MessageConfirmRequired)
			{
				return;
			}
		}
		foreach (Tyrant.Data.TutorialHighlight highlight in step.Highlights)
		{
			Messenger<string>.Broadcast("TUTORIAL_HIGHLIGHT_ELEMENT", highlight.ID);
		}
	}
	protected void RefreshElements()
	{
		// Even if not dirty, the early return skips UnlockUI, so the current lock stays in place.
		if (!dirty)
		{
			return;
		}
		
		UnlockUI();
		
		// dirty is not cleared on this path, so a later call tries again once a step exists.
		if ((_currentGuide == null && CurrentTutorial == null) || CurrentStep == null)
		{
            Debug.LogWarning("no active tutorial or step");
			return;
		}
		
		dirty = false;
		
		this._exceptions = new List<GameObject>();
		this._elementsNotFound = false;
		
		// Guides and tutorials after the first always show their elements; step elements of
		// tutorial 0 wait for PreReqSatisfied.
		if (_currentGuide || _tutorialIndex > 0 || (_tutorialIndex == 0 && CurrentStep.PreReqSatisfied)) // refresh UI elements
		{
			this.RefreshMessage(CurrentStep);
			this.RefreshArrow(CurrentStep);
			this.RefreshDrag(CurrentStep);
			this.RefreshHighlights(CurrentStep);
		}
		
        // When an element is missing, the lock and the exception overrides are both skipped for
        // this rebuild.
        if (_elementsNotFound)
        {
            Debug.LogWarning("elements not found for " + (_currentGuide ? "guide " + _currentGuide.ID : "tutorial " + CurrentTutorial.ID) + ", step " + CurrentStep.ID);
		}
		else 
		{
			this.AddExceptionOverrides();
			if (Managers.Tutorial.InTutorial) {
				LockUI();
			}
		}
	}
	
	// utility
	protected void ClearElements()
	{
		if (this._dragPrompt != null && this._dragPrompt.gameObject != null)
		{
			// A prompt may hang under a screen object; removing its parent keeps it from being
			// destroyed along with that object.
			this._dragPrompt.transform.parent = null;
			this._dragPrompt.gameObject.SetActive(false);
		}
		if (this._arrowPrompt != null && this._arrowPrompt.gameObject != null)
		{
			this._arrowPrompt.transform.parent = null;
			this._arrowPrompt.gameObject.SetActive(false);
		}
		
		if (this._messagePopup.isOpen())
		{
			this._messagePopup.CloseTutorial();
		}
				
        Messenger.Broadcast("TUTORIAL_DESELECT_ALL");
	}
    protected void AddExceptionOverrides()
	{
        // Every active TutorialException object stays usable under the lock, whatever the step is.
        foreach (TutorialException exception in FindObjectsOfType(typeof(TutorialException)) as TutorialException[])
        {
			this._exceptions.Add(exception.gameObject);
        }
	}
	protected bool isGuideComplete(int guide)
	{
		// Example: guide 7 is stored as "guide.7"; 1 means done and a missing key reads as 0.
		if (PlayerPrefs.GetInt("guide." + guide, 0) == 1) 
		{
			return true;
		}
		else 
		{
			return false;
		}
	}
	protected void setGuideComplete(int guide)
	{
		PlayerPrefs.SetInt("guide." + guide, 1);
	}
	
	public void SendEvent(string id) 
	{
		// The overloads fill missing fields with empty strings; with two arguments the second
		// becomes Value and Key stays empty.
		this.SendEvent(id, string.Empty, string.Empty, string.Empty);
	}
	public void SendEvent(string id, string val) 
	{
		this.SendEvent(id, string.Empty, val, string.Empty);
	}
	public void SendEvent(string id, string key, string val)
	{
		this.SendEvent(id, key, val, string.Empty);
	}
	public void SendEvent(string id, string key, string val, string popup) 
	{
		// Events that come before OnDataLoaded finishes are dropped, not queued.
		if (this._status != TManagerStatus.Started) {
            return;
        }
		TutorialFlagReq req = new TutorialFlagReq()	
		{
			ID = id,
			Key = key,
			Value = val,
			Popup = popup
		};
		if (this.Disabled) // after the first mission
		{
			if (_currentGuide)
			{
				// we are in a guide -- now check if it's satisfied
				if (this.NextStep != null)
				{
					foreach (TutorialFlagReq condition in NextStep.Requirements) {
						if (!condition.Satisfied) {
							// Conditions only change from false to true: one already satisfied is
							// skipped, so a later event that doesn't match can't undo it.
							condition.Satisfied = condition.Equals(req);
						}
					}
				}
				// if current step is satisified and the next one's requirements are met, go to the next guide step
				if (this.IsCurrentStepSatisfied(CurrentStep) && (NextStep == null || this.IsNextStepSatisfied(NextStep))) {
					GotoNextGuideStep();
				}
			}
			else
			{
				// see if there is any guide that matches current
				foreach (Guide guide in _guides)
				{
					bool equal = true;
					foreach (TutorialFlagReq trigger in guide.Triggers)
					{
						if (isGuideComplete(guide.ID) || !trigger.Equals(req)) {
							equal = false;
						}
					}
					if (equal) {
						this._currentGuide = guide;
						this._stepIndex = 0;
						this.setDirty();
						this.setGuideComplete(guide.ID);
						break;
					}
				}
			}
			// update
			UpdateTutorial();
		}
		else 
		{
			if (this.CurrentTutorial != null) 
			{
				// Each event is matched against the tutorial's completion flags, the next step's
				// requirements and, while its prerequisites are still open, the current step's own
				// requirements.
				foreach (TutorialFlagReq condition in CurrentTutorial.Completion) 
				{
					if (!condition.Satisfied) {
						condition.Satisfied = condition.Equals(req);
					}
				}
				if (this.NextStep != null)
				{
					foreach (TutorialFlagReq condition in NextStep.Requirements) {
						if (!condition.Satisfied) {
							condition.Satisfied = condition.Equals(req);
						}
					}
				}
				if (this.CurrentStep != null && !this.CurrentStep.PreReqSatisfied) 
				{
					foreach (TutorialFlagReq condition in CurrentStep.Requirements) {
						if (!condition.Satisfied) {
							condition.Satisfied = condition.Equals(req);
						}
					}
				}
			}
			UpdateTutorial();
		}
		
	}
	
	public void ConfirmMessage()
	{
		if (this.CurrentStep != null) {
			// Marks the step as confirmed, then sends "confirm". That can satisfy "confirm" flags
			// and runs UpdateTutorial to move forward.
			this.CurrentStep.MessageConfirmed = true;
			this.SendEvent("confirm");
		}
	}
}
