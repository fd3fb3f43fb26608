/*
 * Moves a spawned gem along a hop to a landing slot with DOTween, starting each time the object is
 * enabled. The slot depends on how many siblings share the parent, so later gems take later slots
 * until the array runs out. The steps are chained: the sideways move and the rise start together,
 * the end of the rise starts the fall, landing sets the animator's HitGround flag, and two short
 * vertical moves then settle the gem on the slot.
 */
using DG.Tweening;
using UnityEngine;

public class GemFaceController : MonoBehaviour
{
    public Vector3[] targetPositions;
    private Vector3 targetPosition = Vector3.zero;

    public Animator animator;
    public float duration = 1.5f;
    public float downDuration = 1f;
    public float upDuration = 0.5f;
    public float hopHeight = 50f;
    public float yOffset = 25f;

    void StartJump()

    {

        // targetPosition keeps its value between enables, so each enable after a target with
        // positive y lowers yOffset by 10.
        if (targetPosition.y > 0)
        {
            yOffset -= 10;
        }
        // With 5 children, index 3 is used when the array has more than 3 entries; otherwise the
        // last entry is used.
        if (targetPositions.Length > transform.parent.childCount - 2)
        {
            targetPosition = targetPositions[transform.parent.childCount -2];
        }
        else
        {
            targetPosition = targetPositions[targetPositions.Length - 1];
        }        
        float yParabolaTop = transform.localPosition.y + hopHeight;

        

        transform.DOLocalMoveX(targetPosition.x, duration).SetEase(Ease.InSine);
        transform.DOLocalMoveY(yParabolaTop, upDuration).OnComplete(DownThrowDown).SetEase(Ease.InSine);
        // Becoming the first child means that, under a UI parent, this gem draws behind its
        // siblings.
        transform.SetAsFirstSibling();
    }

    void DownThrowDown()
    {
        // The fall stops 1.5 times yOffset above the target: with yOffset 25, that is 37.5 above.
        transform.DOLocalMoveY(targetPosition.y + yOffset + (yOffset / 2), downDuration).SetEase(Ease.InSine).OnComplete(OnGroundHit);
    }

    public void OnGroundHit()
    {
        animator.SetBool("HitGround", true);
        // After landing, it eases to yOffset above the target over 2.4 s, and OnGroundHitEnd then
        // drops it onto the target in 0.2 s.
        transform.DOLocalMoveY(targetPosition.y + yOffset, 2.4f).OnComplete(OnGroundHitEnd);
    }

    public void OnGroundHitEnd()
    {
        transform.DOLocalMoveY(targetPosition.y, 0.2f);
    }

    public Vector3 RandomizeTarget()
    {
        // The integer Random.Range excludes its upper bound, so every index can be chosen.
        return targetPositions[Random.Range(0, targetPositions.Length)];
    }

    void OnEnable()
    {
        StartJump();
    }
}
