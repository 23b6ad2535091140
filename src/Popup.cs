using UnityEngine;

[AddComponentMenu("Tyrant/UI/Popup")]
public class Popup : MonoBehaviour {
	public TextLabel TitleTextSlot;
	public TextLabel DetailTextSlot;
	public AudioClip ButtonTappedSound;
	public AudioClip CloseTappedSound;
	public bool HasCloseButton = false;
	public bool IsModal = false;
	public bool Overlay = false;
	public string HeaderName = "";
	public int priority = 1;
	public TooltipButton tooltipButton;

	protected PopupTransition transition;

	protected GameObject closeButton;

	private GameObject header;
	private bool initialized;

	protected System.Action _closeCallback;
	
	protected virtual void OnCreate()
	{
		if (!initialized)
		{
			initialized = true;
			// The popup starts hidden; the ScreenMgr shows it when it is opened.
			gameObject.SetActive(false);
		}
	}
	
	private void setupUI(){
		if(tooltipButton != null){
			attachTooltipButton();
		}
		if (HasCloseButton)
		{
			createCloseButton();
		}
		// An empty HeaderName means no header is made.
		if (HeaderName.Length > 0)
		{
			createHeader(HeaderName);
		}
		// Awake runs setupUI once and OpenPopup runs it again; the flag makes sure only the first
		// run hides the object.
		if (!initialized)
		{
			initialized = true;
			gameObject.SetActive(false);
		}
	}

	protected virtual void Awake()
	{
		setupUI();
	}

	// Use this for initialization
	protected virtual void Start () {
		transition = gameObject.GetComponent<PopupTransition>();
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	}

	protected virtual void OnDestroy ()
	{
	}

	public virtual void OpenPopup()
	{
		// ScreenMgr.Open runs before setupUI, so the close button and header are placed again on
		// every open.
		Managers.ScreenMgr.Open(this);

		setupUI();
	}

	public virtual void OpenPopup(string titleText, string detailText)
	{
		OpenPopup(titleText, detailText, null);
	}

	/// <summary>
	/// The callback replaces any earlier one and runs on every later ClosePopup.
	/// </summary>
	public virtual void OpenPopup(string titleText, string detailText, System.Action closeCallback)
	{
		_closeCallback = closeCallback;

		if (TitleTextSlot != null)
		{
			TitleTextSlot.SetText(titleText);
		}
		if (DetailTextSlot != null)
		{
			DetailTextSlot.SetText(detailText);
		}

		OpenPopup();
	}

	public virtual void ClosePopup()
	{
		Managers.ScreenMgr.Close(this);
		if (_closeCallback != null)
			_closeCallback();
	}

	public virtual void CloseButtonTapped()
	{
		ScaleIn scaleIn = gameObject.GetComponent<ScaleIn>();
		// Modal popups, or popups without ScaleIn, close at once; the rest close after the ScaleIn
		// hide animation.
		if (scaleIn == null ||
			IsModal)
		{
			ClosePopup();
		}
		else 
		{
			scaleIn.Disappear(ClosePopup);
		}
	}

	private void createCloseButton()
	{
		// The button is created only once and reused; it is positioned again on every call.
		if (closeButton == null)
		{
			closeButton = Instantiate(Resources.Load("UI/CloseButton")) as GameObject;
			tk2dButton button = closeButton.GetComponent<tk2dButton>();
			button.targetObject = gameObject;
		}
		closeButton.transform.parent = transform;
		Vector2 closeButtonSize = Tyrant.Utils.ScreenUtil.getSize(closeButton);
		Vector2 parentSize = Tyrant.Utils.ScreenUtil.getSize (gameObject);
		float scaling = 1f;
		// Places the button in the top-right corner, 2 units in from the right and 4 down from the
		// top, at z -495.
		closeButton.transform.localPosition = new Vector3((parentSize.x - (closeButtonSize.x * scaling)) / 2 - 2, (parentSize.y - (closeButtonSize.y * scaling)) / 2 - 4, -495);
		closeButton.transform.localScale = new Vector3(scaling, scaling, 1);
	}
	
	private void attachTooltipButton()
	{
		if(tooltipButton == null)
			return;
		
		tooltipButton.transform.parent = transform;
		Vector2 tooltipButtonSize = Tyrant.Utils.ScreenUtil.getSize(tooltipButton.gameObject);
		Vector2 parentSize = Tyrant.Utils.ScreenUtil.getSize (gameObject);
		float scaling = 1f;
		// Mirrors the close button: top-left corner, 2 units in from the left.
		tooltipButton.transform.localPosition = new Vector3((tooltipButtonSize.x*scaling - parentSize.x) / 2 + 2, (parentSize.y -(tooltipButtonSize.y*scaling )) / 2 - 4, -495);
		tooltipButton.transform.localScale = new Vector3(scaling, scaling, 1);
	}
	
	private void createHeader(string headerName)
	{
		if (header == null)
		{
			header = Instantiate(Resources.Load("UI/PopupHeader")) as GameObject;
		}
		header.transform.parent = transform;
		if (header != null)
		{
			PopupHeader headerScript = header.GetComponent<PopupHeader>();
			headerScript.TitleTextSlot.text = headerName;
			headerScript.TitleTextSlot.Commit();
		}
		Vector2 headerSize = Tyrant.Utils.ScreenUtil.getSize(header);
		Vector2 parentSize = Tyrant.Utils.ScreenUtil.getSize (gameObject);
		tk2dSlicedSprite headerSprite = header.GetComponent<tk2dSlicedSprite>();
		// The header spans the popup width less 2 and is placed at the top edge, 3 units down.
		headerSprite.dimensions = new Vector2(parentSize.x - 2, headerSize.y);
		header.transform.localPosition = new Vector3(1, ((parentSize.y - headerSize.y) / 2) - 3, -402);
		header.transform.localScale = new Vector3(1, 1, 1);
	}

	protected void setTitle(string headerName){
		createHeader (headerName);
	}

	//Show and Hide Functions to support multiple child popups
	//Is called when a popup is hidden from the stack or a new popup is opened
	public virtual void onShow(){
	}
	
	//Are not and apparently should not be called by Popup.cs but are used from other scripts to move popups around
	public void show(){
		// Reads the transition again because show can run before Start has set it.
		transition = gameObject.GetComponent<PopupTransition>();
		if(transition != null){
			transition.show ();
		}else{
			gameObject.SetActive(true);
		}
		onShow ();
	}
	
	//Is called when a popup is put back on the top of the stack or is the only popup left
	public virtual void onHide(){
	}
	
	/// <summary>
	/// hide uses the transition cached by show or Start; before either has run, it just deactivates
	/// the object.
	/// </summary>
	public void hide(){
		if(transition != null){
			transition.hide ();
		}else{
			gameObject.SetActive(false);
		}
		onHide ();
	}

	//Are not and apparently should not be called by Popup.cs but are used from other scripts to move popups around
	public void stack(){
		if(transition != null){
			transition.stack();
		}else{	
			//no transition for the stack is defined by default only called by the PopupTransition
		}
	}
	
	public void unstack(){
		if(transition != null){
			transition.unstack();
		}else{
			//no transition for the unstack is defined by default only called by the PopupTransition
		}
		onShow ();
	}
}
