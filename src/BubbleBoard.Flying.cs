using UnityEngine;

/// <summary>
/// The other half of BubbleBoard: a flying bullet that meets the board joins it.
/// </summary>
public partial class BubbleBoard
{
    /// <summary>
    /// Called on contact with a board bubble (BubbleHolder.LinkBuble) or the ceiling (AddFlyingBubbleToTop, Position set).
    /// </summary>
    public override void AddFlyingBubble(BubbleHolder b)
    {
        if (!b.CompareTag("flyingbubble"))
        {
            return;
        }
        if (b.Position == null && b.ShootedBubble.TheBubble is Bounce)
        {
            BounceOff(b, b.ShootedBubble);
            return;
        }
        b.StopForce();
        b.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        _shootController._flyingBubbles.Remove(b);
        if (b.Position == null)
        {
            b.Position = GetNearestBallPosition(b.transform.position, b.ShootedBubble);
        }
        b.transform.parent = base.transform;
        b.transform.position = CalculateLocalPosition(b.Position);
        b.gameObject.tag = "bubble";
        b.OnFlyingBubbleCollision = AddFlyingBubble;
        b.board = this;
        _bubbleList.Add(b);
        SetBubbleLinks(b);
        StartCoroutine(ShootImpact(b));
    }

    /// <summary>
    /// Reflects the bullet's velocity off the bounce bubble; it keeps flying and looking for contact.
    /// </summary>
    private void BounceOff(BubbleHolder b, BubbleHolder bounce)
    {
        b.linkedBubbles.Remove(bounce);
        Rigidbody2D body = b.GetComponent<Rigidbody2D>();
        Vector2 v = body.velocity;
        Vector2 n = b.transform.position - bounce.transform.position;
        float dot = (v.x * n.x + v.y * n.y) / (n.x * n.x + n.y * n.y);
        if (dot < 0f)
        {
            body.velocity = new Vector2(v.x - 2f * dot * n.x, v.y - 2f * dot * n.y);
        }
    }
}
