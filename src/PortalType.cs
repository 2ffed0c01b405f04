/// <summary>
/// Kinds of portal in a level.
/// </summary>
public enum PortalType
{
    Blue,
    Yellow,
    StartLevel,
    EndLevel
}
