/*
 * Uses EnemyAI behaviour unchanged and requires the character and Seeker components.
 */
using UnityEngine;
using Pathfinding;



[RequireComponent(typeof(PlatformerCharacter2D))]
[RequireComponent (typeof (Seeker))]
public class AllyAI : EnemyAI
{
}
