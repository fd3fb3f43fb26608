/// <summary>
/// Reason a life is taken; LifeManager records its name as the item.
/// </summary>
public enum EventLifeTake
{
    Levels
}
