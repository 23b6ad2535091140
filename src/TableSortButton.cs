/*
 * A rankings sort button that shows a check mark while selected. Tapping an unselected button
 * plays a sound and broadcasts RANKINGS_SORT_SELECTED with its board id and sort field. Every
 * listening button on the same board then selects itself if its field matches and deselects
 * otherwise. Listening starts in Awake and ends in OnDestroy.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Table Sort Button")]
public class TableSortButton : MonoBehaviour
{
    //	VARIABLES
    public tk2dSprite CheckMark;
    public tk2dSlicedSprite FrameSlot;

    public AudioClip TappedSound;

    public string BoardID;
    public string SortField;

    /// <summary>
    /// Mirrors the check mark and blocks repeat taps.
    /// </summary>
    protected bool _selected;

    // 	ACCESSORS
    public float Width
    {
        get
        {
            return FrameSlot.dimensions.x;
        }
    }

    public float Height
    {
        get
        {
            return FrameSlot.dimensions.y;
        }
    }
    //	GENERAL
    void Awake()
    {
        Messenger<string, string>.AddListener("RANKINGS_SORT_SELECTED", OnRankingsSortSelected);
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        Messenger<string, string>.RemoveListener("RANKINGS_SORT_SELECTED", OnRankingsSortSelected);
    }

    void OnRankingsSortSelected(string boardID, string sortField)
    {
        // Messages for other boards are ignored, so several tables can share this message.
        if (boardID != BoardID)
        {
            return;
        }

        if (sortField == SortField)
        {
            Select();
        }
        else
        {
            Deselect();
        }
    }
    //	TOGGLING
    public void Select()
    {
        _selected = true;
        CheckMark.gameObject.SetActive(true);
    }

    public void Deselect()
    {
        _selected = false;
        CheckMark.gameObject.SetActive(false);
    }
    //	TAPPED
    public void Tapped()
    {
        Debug.Log("sort field tapped: " + _selected);
        // Tapping the field that is already selected plays no sound and sends no broadcast.
        if (_selected)
        {
            return;
        }

        //	play the sound
        Managers.Audio.PlaySound(TappedSound);
        //	BROADCAST!
        Messenger<string, string>.Broadcast("RANKINGS_SORT_SELECTED", BoardID, SortField);
    }
}
