/*
 * Holds fixed multipliers for health, speed, projectile speed, projectile range and weapon damage,
 * grouped for enemies, the player and allies. Every player and ally value is 1 except projectile
 * range.
 */
using UnityEngine;

public class GlobalSettings
{
	public const float ENEMY_HEALTH_MOD = 1.666f;
	public const float ENEMY_SPEED_MOD = 0.45f;
	public const float ENEMY_PROJECTILE_SPEED_MOD = 0.5f;
	public const float ENEMY_PROJECTILE_RANGE_MOD = 0.5f;
	
	public const float ENEMY_WEAPON_DAMAGE_MOD = 1.366f;
	
	public const float PLAYER_HEALTH_MOD = 1.0f;
	public const float PLAYER_SPEED_MOD = 1.0f;
	public const float PLAYER_PROJECTILE_SPEED_MOD = 1f;
	public const float PLAYER_PROJECTILE_RANGE_MOD = 0.45f;
	public const float PLAYER_WEAPON_DAMAGE_MOD = 1f;
	
	public const float ALLY_HEALTH_MOD = 1.0f;
	public const float ALLY_SPEED_MOD = 1.0f;
	public const float ALLY_PROJECTILE_SPEED_MOD = 1f;
	public const float ALLY_PROJECTILE_RANGE_MOD = 0.6f;
	public const float ALLY_WEAPON_DAMAGE_MOD = 1f;
}
