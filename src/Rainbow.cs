// Rainbow bullet: takes the colour group of every neighbour it lands by (ShootImpact).
public class Rainbow : Bubble
{
}
