/// <summary>
/// The direction in which a spark discharge fires.
/// </summary>
public enum SparkDischargeType {
    SHOOT_FORWARD,
    SHOOT_UP,
    SHOOT_DOWN
};
