// Clears its row (the blue god's power).
public class Plazma : BoardAbility
{
	protected override void Awake()
	{
		base.Awake();
		SetPower(typeof(BlueDwarfGod));
	}
}
