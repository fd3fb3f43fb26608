public enum EventLifeTake
{
	Levels
}
