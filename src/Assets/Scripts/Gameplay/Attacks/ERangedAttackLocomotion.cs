/// <summary>
/// How a ranged attack's projectile travels. STRAIGHT_LINE is another name for LINE.
/// </summary>
public enum ERangedAttackLocomotion
{
	LINE,
	ARC,
	LAZER,
	HOMING,
	RANDOM,
	STRAIGHT_LINE = LINE
}
