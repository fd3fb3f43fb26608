// Blasts around itself (the red god's power).
public class Fireball : BoardAbility
{
	protected override void Awake()
	{
		base.Awake();
		SetPower(typeof(RedDwarfGod));
	}
}
