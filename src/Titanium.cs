// A shot that touches it is destroyed (ShootImpact).
public class Titanium : Bubble
{
}
