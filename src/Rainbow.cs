/// <summary>
/// Rainbow bullet: takes the colour group of every neighbour it lands by (ShootImpact).
/// </summary>
public class Rainbow : Bubble
{
}
