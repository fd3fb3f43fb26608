/// <summary>
/// A board ability whose Awake runs the base Awake, then sets its power to SunPower.
/// </summary>
public class Sun : BoardAbility
{
    protected override void Awake()
    {
        base.Awake();
        SetPower(typeof(SunPower));
    }
}
