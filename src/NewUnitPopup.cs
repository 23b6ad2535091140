/*
 * Presents a newly received unit with a falling crate. Opening the popup clears the previous crate
 * and stats, spawns a crate mesh chosen from the last store item, and starts a coroutine that
 * lowers the crate until it lands, shows dust, waits, and then plays the crate animation. The
 * crate's controller calls DisplayCard through a callback to fill the stat panel, title and
 * portrait. Update applies currentHeight to the portrait transform every frame. After the drop, a
 * buy-again panel is offered for the same item when it is not a bundle and no tutorial is running;
 * otherwise a button leads to the squad screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

public class NewUnitPopup : Popup
{
	protected const int CARD_UID = 555;
	public GenericInfoPanel statPanel;
	
	public Transform portraitTransform;
	
	public HomeBaseController controller;
	
	public GameObject cratePrefab;
	
	public StoreController storeController;
	public GameObject viewButton;
	public GameObject buyAgainPanel;
	public tk2dButton buyAgainButton;
	public tk2dSprite buyAgainIcon;
	public tk2dTextMesh buyAgainCost;
	public UnitPortrait unitMesh;
	
	protected ServiceStoreItemData item;
	protected GameObject crate;
	
	[SerializeField]
	protected GameObject DustCloud;
	
	protected float currentHeight;
	[SerializeField]
	protected float BoxOpenDelay = 0.5f;
	[SerializeField]
	protected float DropHeight = 600f;
	[SerializeField]
	protected float DropSpeed = 1f;
	
	/// <summary>
	/// This is the landing spot of the portrait transform; the crate starts DropHeight units above
	/// it and sinks down to it.
	/// </summary>
	protected Vector3 finalPosition = new Vector3(-250f, 0f, -600f);
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
		this.portraitTransform.localPosition = this.finalPosition + Vector3.up * this.currentHeight;
	}
	
	public void OpenPopupWithCard(ServiceCardData card)
	{
		this.ClearCard();
		base.OpenPopup();
		// This is read before SetupDrop because the crate mesh name comes from this item;
		// RefreshBuyAgain reads it again and may clear it in the controller.
		this.item = this.storeController.getLastItem();
		this.SetupDrop(card);
		Managers.Audio.PlaySound("new_unit");
		Managers.Tutorial.SendEvent("popup", "newUnit", "1");
		Managers.Tutorial.SendEvent("receivedNewUnit", "1");
		Card cardByID = Managers.Card.GetCardByID(card.CardID);
		Managers.Achievement.recordUnitAcquired(cardByID.Rarity);
		this.RefreshBuyAgain();
	}
	
	protected virtual void RefreshBuyAgain()
	{
		this.item = this.storeController.getLastItem();
		if (this.item != null && string.IsNullOrEmpty(this.item.Bundle) && !Managers.Tutorial.InTutorial)
		{
			// Bundle items never get a buy-again offer; the icon shows whether the item costs
			// premium or soft currency.
			Managers.Sprite.SwapSprite(this.buyAgainIcon, TSprite.UI, this.item.UsesWarBonds ? "icon_currency_hard" : "icon_currency_soft");
			this.buyAgainCost.text = string.Empty + this.item.Cost;
			this.viewButton.gameObject.SetActive(false);
			this.buyAgainPanel.gameObject.SetActive(true);
			// Clearing the controller's last item keeps the offer local to this popup, while
			// this.item still holds the item for onBuyAgainTapped.
			this.storeController.clearLastItem();
		}
		else
		{
			this.viewButton.gameObject.SetActive(true);
			this.buyAgainPanel.gameObject.SetActive(false);
		}
	}
	
	public void onBuyAgainTapped()
	{
		this.buyAgainButton.gameObject.SetActive(false);
		this.storeController.BuyStoreItem(this.item, false);
	}
	
	public override void ClosePopup()
	{
		this.ClearCard();
		base.ClosePopup();
		Managers.Tutorial.SendEvent("popup", "newUnit", "0");
	}
	
	public void onViewSquad()
	{
		this.ClosePopup();
		Managers.ScreenMgr.ClearPopupQueue();
		this.controller.onTapSquads(true);
	}
	
	protected virtual void SetupDrop(ServiceCardData card)
	{
		this.currentHeight = this.DropHeight;
		string fallbackMesh = "crate/T1_crate";
		// With no last item the default crate is used, and the same name is passed to the mesh
		// pool as its fallback.
		string meshName = (this.item == null) ? fallbackMesh : ("crate/" + this.item.MeshName);
		this.crate = Managers.meshPool.getMesh(meshName, fallbackMesh);
		OpenCrateController openCrateController = this.crate.GetComponent<OpenCrateController>() ?? this.crate.AddComponent<OpenCrateController>();
		openCrateController.Callback_DisplayUnit = delegate()
		{
			this.DisplayCard(card);
		};
		openCrateController.VFXName = "crate/crate_fx_T" + Managers.Card.GetCardByID(card.CardID).Rarity;
		// The local scale is saved and restored so that reparenting under the portrait does not
		// change the crate's size.
		Vector3 localScale = this.crate.transform.localScale;
		this.crate.transform.parent = this.portraitTransform;
		this.crate.transform.localScale = localScale;
		this.crate.transform.localPosition = Vector3.zero;
		this.crate.transform.localRotation = Quaternion.identity;
		this.portraitTransform.localPosition = this.finalPosition + Vector3.up * this.currentHeight;
		this.StartCoroutine(this.Drop(card));
	}
	
	protected virtual IEnumerator Drop(ServiceCardData card)
	{
		this.buyAgainButton.gameObject.SetActive(false);
		while (this.currentHeight > 0f)
		{
			// Height falls by DropSpeed per second. With the defaults of 600 and 1, landing takes
			// about 600 seconds; the last step goes below zero, and the line after the loop snaps
			// it back to zero.
			this.currentHeight -= this.DropSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		this.currentHeight = 0f;
		this.DustCloud.SetActive(true);
		yield return new WaitForSeconds(this.BoxOpenDelay);
		this.crate.animation.Play();
		// The null checks let the loop stop waiting if ClearCard destroys the crate while its
		// animation runs.
		while (this.crate != null && this.crate.animation != null && this.crate.animation.isPlaying)
		{
			yield return null;
		}
		this.buyAgainButton.gameObject.SetActive(true);
		yield break;
	}
	
	protected virtual void ClearCard()
	{
		this.statPanel.Clear();
		this.setTitle(this.HeaderName);
		if (this.crate != null)
		{
			UnityEngine.Object.Destroy(this.crate);
		}
		this.crate = null;
		this.unitMesh.Clear();
		this.DustCloud.SetActive(false);
	}
	
	protected virtual void DisplayCard(ServiceCardData card)
	{
		this.statPanel.LoadCard(card);
		// The title becomes the header name plus the unit's name, and ClearCard resets it to the
		// header alone.
		this.setTitle(this.HeaderName + " - " + Managers.Card.getCardName(card.CardID));
		this.unitMesh.Clear();
		this.unitMesh.LoadCard(card.CardID);
	}
}
