/// <summary>
/// Open or closed state of a Caged bubble, toggled after each landed shot.
/// </summary>
public enum CageState
{
    OPENED,
    CLOSED
}
