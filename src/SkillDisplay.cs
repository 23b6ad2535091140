/*
 * Combat skill slot showing an icon and a description. SetSkill stores both and activates the
 * object. Refresh applies them to the sprite and label and hides the object when both are empty.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Skill Display")]
public class SkillDisplay : MonoBehaviour
{
	public tk2dSprite Icon;
	public tk2dTextMesh SkillLabel;
	
	protected bool _isHidden;
	protected string _iconSpriteName;
	protected string _skillDescription;

    ////////////////////////////////////
    // MonoBehavior Lifecycle
    ////////////////////////////////////
    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Hide is followed by Refresh, which hides again because both fields are now empty. The icon
    /// and label keep their old contents.
    /// </summary>
    public void Reset()
    {
        SetSkill(string.Empty, string.Empty);
        Hide();
		Refresh();
    }
	
	public  void SetSkill(string iconSpriteName, string skillDescription)
	{
        _iconSpriteName = iconSpriteName;
        _skillDescription = skillDescription;

        Show();
	}

    public void Highlight(bool isHighlighted)
    {
        if (isHighlighted)
        {
            SkillLabel.color = Color.green;
        }
        else
        {
            SkillLabel.color = Color.white;
        }
    }
	
	public void Refresh()
	{
        if (!(string.IsNullOrEmpty(_iconSpriteName) && string.IsNullOrEmpty(_skillDescription)))
        {
            Show();
        }
        else
        {
            Hide();
        }

		// Empty fields are skipped rather than cleared, so a previous icon or text stays until
		// overwritten.
		if ((Icon != null) && (!string.IsNullOrEmpty(_iconSpriteName)))
		{
			Managers.Sprite.SwapSprite(Icon, TSprite.UI, _iconSpriteName);
			Icon.scale = Vector3.one;
		}

		if ((SkillLabel != null) && (!string.IsNullOrEmpty(_skillDescription)))
		{
			SkillLabel.text = _skillDescription;
		}
	}

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }	
}

/// <summary>
/// Plain holder for a skill ID, a status flag and an integer value.
/// </summary>
public class StatusEffectDisplay
{
    public string SkillID { get; set; }
    public string StatusFlag { get; set; }
    public int Value { get; set; }
}
