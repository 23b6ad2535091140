/*
 * Lets a scene object carry a reference to its CombatEntity.
 */
using UnityEngine;

public class CombatComponent : MonoBehaviour
{
	public CombatEntity entity;	
}
