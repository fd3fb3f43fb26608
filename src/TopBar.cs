using UnityEngine;

/// <summary>
/// On the ceiling collider named "TopBar": a bullet reaching it sticks to the top row.
/// </summary>
public class TopBar : MonoBehaviour
{
    private BubbleBoard board;

    void Start()
    {
        board = FindObjectOfType<BubbleBoard>();
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("flyingbubble"))
        {
            board.AddFlyingBubbleToTop(col.gameObject.GetComponent<BubbleHolder>());
        }
    }
}
