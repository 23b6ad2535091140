/*
 * Holds entities keyed by UID and calls each one's loop with the frame's delta time every Update.
 * Shutdown clears the map without calling any onDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityManager : GameManager
{
	private Dictionary<string,Entity> entityMap;
	public EntityManager()
	{
		entityMap = new Dictionary<string, Entity>();
	}
	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
		entityMap.Clear();
	}
	
	/// <summary>
	/// monobehavior update loop
	/// </summary>

	public void Update()
	{
		// async friendly
		Entity[] entities = new Entity[entityMap.Count];
		// Copying to an array first lets an entity's loop add or remove entities without breaking
		// the iteration.
		entityMap.Values.CopyTo(entities, 0);
		foreach (Entity entity in entities) {
			entity.loop(Time.deltaTime);
		}
	}

	public void addEntity(Entity entity) {
		// A repeated UID is only warned about. The new entity replaces the old one, and the old
		// one gets no onDestroy.
		if (entityMap.ContainsKey(entity.UID)) {
			Debug.LogWarning("Entity "+entity.UID+" already exists.");
		}
		entityMap[entity.UID] = entity;
	}
	public void removeEntity(Entity entity) {
		if (entityMap.ContainsKey(entity.UID)) {
			// onDestroy runs while the entity is still registered. An unknown UID does nothing.
			entity.onDestroy();
			entityMap.Remove(entity.UID);
		}
	}

	public Entity getEntity(string uid) {
		if (hasEntity(uid)) {
			return entityMap[uid];
		}
		return null;
	}

	public bool hasEntity(string uid) {
		return entityMap.ContainsKey(uid);
	}

	/// <summary>
	/// Filters by runtime type, so asking for a base type also returns its subclasses.
	/// </summary>
	public List<T> getEntities<T>() where T :  Entity {
		List<T> list = new List<T>();
		foreach (Entity entity in entityMap.Values) {
			if (entity is T) {
				list.Add(entity as T);
			}
		}
		return list;
	}
}
