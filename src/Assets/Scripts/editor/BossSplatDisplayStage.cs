/// <summary>
/// Display stages of the boss splat, from hidden, through showing and hiding, to movement.
/// </summary>
public enum BossSplatDisplayStage
{
	HIDDEN,
	MOVING_TO_BOSS,
	SHOWING,
	SHOWN,
	HIDING,
	MOVING_TO_PLAYER
}
