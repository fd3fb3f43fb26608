/// <summary>
/// Clears its row (the blue god's power).
/// </summary>
public class Plazma : BoardAbility
{
    protected override void Awake()
    {
        base.Awake();
        SetPower(typeof(BlueDwarfGod));
    }
}
