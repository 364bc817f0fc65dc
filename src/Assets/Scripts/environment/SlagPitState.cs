/// <summary>
/// Open, closing, closed and opening states of a slag pit.
/// </summary>
public enum SlagPitState
{
    OPEN,
    CLOSING,
    CLOSED,
    OPENING
}
