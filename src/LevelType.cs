/// <summary>
/// Level categories in unlock order; the value is also the hint cost, and the name is shown to the
/// player.
/// </summary>
public enum LevelType
{
    Easy,
    Normal,
    Hard,
    Expert,
    Master
}
