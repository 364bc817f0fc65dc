/// <summary>
/// Visibility states of the boss HUD, including its two transition states.
/// </summary>
public enum BossHUDState
{
	HIDDEN,
	SHOWING,
	SHOWN,
	HIDING
}
