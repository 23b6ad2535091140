/*
 * Replays one server combat action. DoSkill resolves the actor and targets through the
 * CombatPlayer and runs DoActionOnCard for each target, then hands block entries to skills from
 * CardSkillFactory and status entries to effects from CombatStatusEffectFactory. Each target stays
 * in the targets list until finishSkill removes it, either directly from DoActionOnCard or from a
 * ProjectileEntity made by createProjectile when that projectile ends. The skill counts as
 * finished once the list is empty, and subclasses override the animation hooks and DoActionOnCard.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSkill
{
	protected readonly CombatPlayer _controller;
	protected readonly string _skillID;
	
	protected ServiceCombatActionData action;
	protected CombatEntity actor;
	protected CombatEntity target;
	protected List<CombatEntity> targets = new List<CombatEntity>();
	
	protected bool finished;
	
	public CombatSkill(CombatPlayer controller, string skillID)
	{
		_controller = controller;
		_skillID = skillID;
		
		finished = false;
	}

	protected SkillType Skill
	{
		// Falls back to a blank SkillType when the ID has no entry, so the log line in DoSkill
		// never dereferences null.
		get { return Managers.Card.GetSkillTypeByID(_skillID) ?? new SkillType(); }
	}
	
	public virtual void DoSkill(ServiceCombatActionData action)
	{
		this.action = action;
		
		Debug.Log("skill " + Skill.SkillTypeID + " with actor: " + action.CardUID + " and value: " + action.Value);
		
		actor = _controller.GetEntity(this.action.CardUID);
		
		if(actor == null)
		{
			Debug.Log("cannot find skill actor");
		}
		else
		{
			// Only the first target ID is kept in the target field, but every ID is still handled
			// in the loop below.
			if(action.Targets.Count > 0) {
				target = _controller.GetEntity(action.Targets[0]);
			}
			
			if(!_controller.SkipAnimations) {
				PlayActorAnimation(actor);
			}
		}
		
		foreach(var targetID in action.Targets)
		{
			var targetEntity = _controller.GetEntity(targetID);
			targets.Add(targetEntity);
			DoActionOnCard(targetEntity, targetID);
		}
		
		foreach(var block in action.Block)
		{
			var blockCard = _controller.GetEntity(block.CardUID);
			
			var skill = CardSkillFactory.Create(_controller, block.SkillID);
			skill.DoBlock(blockCard, block.SkillID, block.Value);
		}

		foreach(var statusData in action.Status)
		{
			var statusCard = _controller.GetEntity(statusData.CardUID);
			var status = CombatStatusEffectFactory.Create(_controller, statusData.StatusFlag);
			status.DoEffect(statusCard, statusData.StatusValue);
		}
	}
	
	public virtual void finishSkill(CombatEntity target)
	{
		// Once the last target has been removed, later calls return without playing any animation.
		if(finished) {
			return;
		}
		
		PlayTargetAnimation(target);
		targets.Remove(target);
		if(targets.Count <= 0) {
			finished = true;
		}
	}
	
	public virtual void DoBlock(CombatEntity blockCard, string skillID, int val)
	{
	}
	
	/// <summary>
	/// The base version finishes the target at once when animations run and the action has a
	/// positive value or is a strike. With SkipAnimations the target stays in the list.
	/// </summary>
	protected virtual void DoActionOnCard(CombatEntity target, int targetID = 0)
	{
		if(_controller.SkipAnimations)
		{
			return;
		}

		if(target != null)
        {
            if (action.Value > 0 || action.SkillID == "strike")
			{
				finishSkill(target);
			}
		}
	}
		
	public virtual void HandleStopEffect(CombatEntity target, int statusValue)
	{
		if(target != null && statusValue == 0) {
			target.removeStatusEffect(_skillID);
		}
	}
	
	protected virtual void PlayActorAnimation(CombatEntity actor)
	{
	}

	protected virtual void PlayTargetAnimation(CombatEntity target)
	{
	}
	
	protected ProjectileEntity createProjectile(CombatEntity target, string effectName)
	{
		Vector3 attackerPoint;
		if(actor == null) {
			Debug.Log("Actor does not exist while trying to create effect " + effectName);
			attackerPoint = Vector3.zero;
		}
		else {
			attackerPoint = actor.getWeaponPoint();
		}
		
		var projectile = ScriptableObject.CreateInstance<ProjectileEntity>();
		projectile.init(this, target, effectName, attackerPoint);
		Managers.Entity.addEntity(projectile);
		return projectile;
	}
}
