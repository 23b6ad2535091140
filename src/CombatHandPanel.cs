using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's cards in hand during combat, one thumbnail each, in a row. A card is played by
/// tapping its thumbnail (UNIT_TAPPED, then the info popup's play button) or dragging it to a slot.
/// </summary>
public class CombatHandPanel : MonoBehaviour
{
	public UnitInfoThumbnail cardPrefab;
	public float cardSpacing = 120f;

	private List<UnitInfoThumbnail> _cards = new List<UnitInfoThumbnail>();

	void Awake()
	{
		cardPrefab.gameObject.SetActive(false);
	}

	public void AddCardToHand(int uid, ServiceCombatCardMapData cardData)
	{
		GameObject card = (GameObject)Instantiate(cardPrefab.gameObject);
		card.name = "Card " + uid;
		card.transform.parent = transform;
		card.transform.localScale = Vector3.one;
		card.SetActive(true);
		UnitInfoThumbnail thumbnail = card.GetComponent<UnitInfoThumbnail>();
		thumbnail.Refresh(cardData);
		thumbnail.setUID(uid);
		_cards.Add(thumbnail);
		layout();
	}

	public void RemoveCardFromHand(int uid)
	{
		UnitInfoThumbnail thumbnail = _cards.Find(c => c.getUID() == uid);
		if (thumbnail != null)
		{
			_cards.Remove(thumbnail);
			Destroy(thumbnail.gameObject);
			layout();
		}
	}

	/// <summary>
	/// Selects one card at random, with no slot chosen (-1), as the player's own pick would.
	/// </summary>
	public void PlayRandomCard()
	{
		if (_cards.Count == 0)
		{
			return;
		}
		UnitInfoThumbnail thumbnail = _cards[Random.Range(0, _cards.Count)];
		Messenger<int, int>.Broadcast("COMBAT_CARD_SELECTED", thumbnail.getUID(), -1);
	}

	public void ShowHand()
	{
		gameObject.SetActive(true);
	}

	public void HideHand()
	{
		gameObject.SetActive(false);
	}

	public int getNumCards()
	{
		return _cards.Count;
	}

	private void layout()
	{
		for (int i = 0; i < _cards.Count; i++)
		{
			_cards[i].transform.localPosition = new Vector3((i - (_cards.Count - 1) / 2f) * cardSpacing, 0, -1);
		}
	}
}
