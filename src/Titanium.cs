/// <summary>
/// A shot that touches it is destroyed (ShootImpact).
/// </summary>
public class Titanium : Bubble
{
}
