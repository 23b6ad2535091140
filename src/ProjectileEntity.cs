/*
 * Moves a skill's effect from a start point toward the target's hull point on each loop. It can
 * fly straight, turn like a missile, draw a collapsing line, or stay put as a fixed emitter. It
 * ends when within THRESHOLD units of the target or after DURATION seconds, then hides its
 * emitters, leaves the effect object to be destroyed two seconds later, unregisters itself and
 * calls finishSkill on its parent skill. init must run before the set methods, which reshape the
 * trajectory.
 */
using UnityEngine;
using Tyrant.Utils;

public class ProjectileEntity : Entity {
	protected const int THRESHOLD = 25; //an acceptable range to consider the projectile touching the target already.
	
	//NOTE: do not change the ordering of these enums, they are in sync with the data xml enums
	public enum TrajectoryType { DIRECT, MISSILE, LINE_RENDERER, NONE };
	
	/// <summary>
	/// Shared by all instances, and each constructor increments it so UIDs read "projectile1",
	/// "projectile2" and so on.
	/// </summary>
	protected static int COUNT = 0;
	
	protected Transform effect;
	protected CombatEntity actor;
	protected CombatEntity target;
	
	protected Vector3 destPos;
	protected float speed;
	
	protected float angleSpeed;
	protected float angleVelocity;
	
	protected TrajectoryType trajectory;
	protected float DURATION = 3f;
	protected float mainDuration = 1f; //only for lightning, DURATION = mainDuration + endDuration;
    protected CombatSkill parentSkill;
	
	protected float time;
	
	public ProjectileEntity()
	{
        COUNT++;
		UID = "projectile" + COUNT;
	}
	
	public ProjectileEntity(CombatSkill parentSkill, CombatEntity target, string effectName, Vector3 startPos)
	{
        COUNT++;
		UID = "projectile" + COUNT;
		init(parentSkill, target, effectName, startPos);
	}
	
	public void init(CombatSkill parentSkill, CombatEntity target, string effectName, Vector3 startPos)
	{
        this.parentSkill = parentSkill;
		this.target = target;
		trajectory = TrajectoryType.DIRECT; //default straight proj
		speed = 1f; //should be quick normally
		
		effect = Managers.Effects.GetInstance(TEffect.Skill, effectName, 1);
		// With no effect instance a blank object stands in for it, so the projectile still
		// travels and finishes the skill.
		if(effect == null) {
			effect = new GameObject(effectName).transform;
		}
		
		// Emission is off while the effect is reparented and moved to startPos, then turned back
		// on, so no particles appear at its previous spot.
		showAllEmitters(false);
		effect.parent = target.getParent();
		ScreenUtil.setToLayer(effect.gameObject, LayerMask.NameToLayer("GameAux1"));
		effect.position = startPos;
		destPos = target.getHullPoint();
		
		showAllEmitters(true);
	}

	public void setActor(CombatEntity actor)
	{
		this.actor = actor;
	}
	
	public void setDirect(float speed)
	{
		trajectory = TrajectoryType.DIRECT;
		
		this.speed = speed;
	}
	
	public void setMissile(float angleSpeed, float speed, float angleVelocity)
	{
		trajectory = TrajectoryType.MISSILE;
		
		this.speed = speed;
		this.angleSpeed = angleSpeed;
		this.angleVelocity = angleVelocity;
		
		// The missile starts pointing straight up and turns toward the target in loop.
		effect.forward = Vector3.up;
	}
	
	public void setEmitter(Transform parent, float duration)
	{
		DURATION = duration;
		trajectory = TrajectoryType.NONE;
		// Needs setActor first; without an actor it warns and keeps the NONE trajectory unrotated.
		if(actor == null) {
			Debug.LogWarning("Error: attacker is missing");
			return;
		}
		
		// Turns the emitter sideways, +90 or -90 degrees around Y depending on the actor's side.
		effect.Rotate(0f, actor.isAttacker ? 90f : -90f, 0f);
		
		showAllEmitters(true);
	}
	
	public void setLine(float mainDuration, float endDuration)
	{
		// setLine(1, 0.5) gives a 1.5 second lifetime: the line tracks the actor for 1 second,
		// then collapses toward the target over 0.5 seconds.
		DURATION = mainDuration + endDuration;
		this.mainDuration = mainDuration;
		trajectory = TrajectoryType.LINE_RENDERER;
		
		var line = effect.GetComponent<LineRenderer>();
		if(line != null) {
			line.SetPosition(0, effect.position);
			line.SetPosition(1, target.getHullPoint());
		}
		showAllEmitters(true);
	}
	
	public override void loop(float timeElapsed)
	{
		// Recomputed each frame so the projectile follows a moving target.
		destPos = target.getHullPoint();
		Vector3 vect = destPos - effect.position;
		
		time += timeElapsed;
		if(vect.magnitude < THRESHOLD || time >= DURATION) {
			onDestroy();
			return;
		}

		float adjSpeed = speed*timeElapsed;
		switch (trajectory)
		{
		case TrajectoryType.DIRECT:
			// Each step is capped at speed × timeElapsed, so speed 400 at 0.02 s moves 8 units,
			// and a target closer than that is reached in one step.
			if(vect.magnitude > adjSpeed) {
				vect.Normalize();
				vect *= adjSpeed;
			}
			effect.Translate(vect);
			break;
		case TrajectoryType.MISSILE:
			Quaternion lookRotation = Quaternion.LookRotation(vect);
			float anglev = Vector3.Angle(vect, effect.forward);
			if(anglev > 1) {
				effect.rotation = Quaternion.Slerp(effect.rotation, lookRotation, timeElapsed * angleSpeed);
			}
			// angleSpeed grows by angleVelocity per second, so the turn toward the target tightens
			// the longer the missile flies.
			angleSpeed += angleVelocity*timeElapsed;
			
			vect = effect.forward;
			if(vect.magnitude > adjSpeed) {
				vect.Normalize();
				vect *= adjSpeed;
			}
			
			effect.Translate(Vector3.forward*adjSpeed);
			break;
		case TrajectoryType.LINE_RENDERER:
			var line = effect.GetComponent<LineRenderer>();
			if(line != null) {
				if(time > mainDuration) {
					// portion runs from 0 to 1 over the end phase, sliding the line start from the
					// effect toward the hull point.
					float portion = (time - mainDuration)/(DURATION - mainDuration);
					line.SetPosition(0, effect.position*(1-portion) + target.getHullPoint()*portion);
				}
				else if(actor != null) {
					line.SetPosition(0, actor.getWeaponPoint());
				}
			}
			break;
		}
	}

	public void onDestroy()
	{
		showAllEmitters(false);
		showLights(false);
		//time before we cleanup, this is for particle cleanup of the emitter itself
		GameObject.Destroy(effect.gameObject, 2f);
		Managers.Entity.removeEntity(this);
		
		if(parentSkill != null) {
			parentSkill.finishSkill(target);
		}
	}
	
	private void showAllEmitters(bool active)
	{
		var emitters = effect.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(var emitter in emitters) {
			emitter.enableEmission = active;
		}

		// These LineRenderers sit on the effect's own object, so toggling them activates or
		// deactivates the whole effect object.
		var lines = effect.gameObject.GetComponents<LineRenderer>();
		foreach(var line in lines) {
			line.gameObject.SetActive(active);
		}
	}
	
	private void showLights(bool active)
	{
        Light[] lights = effect.gameObject.GetComponentsInChildren<Light>();
        foreach(var light in lights) {
	        light.gameObject.SetActive(active);
	    }
	}
}
