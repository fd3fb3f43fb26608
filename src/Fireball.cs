/// <summary>
/// Blasts around itself (the red god's power).
/// </summary>
public class Fireball : BoardAbility
{
    protected override void Awake()
    {
        base.Awake();
        SetPower(typeof(RedDwarfGod));
    }
}
