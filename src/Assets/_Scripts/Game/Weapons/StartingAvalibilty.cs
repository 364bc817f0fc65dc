/// <summary>
/// Whether an item starts owned or not owned by default.
/// </summary>
public enum StartingAvalibilty
{
    NOT_OWNED_BY_DEFAULT,
    OWNED_BY_DEFAULT
}
