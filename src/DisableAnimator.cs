/*
 * Caches the object's Animator and legacy Animation in Start so other code can switch both off on
 * demand, or destroy the whole object after 0.1 seconds.
 */
using UnityEngine;

public class DisableAnimator : MonoBehaviour {
    Animator animator;
    Animation animationA;
    public DisableAnimator() {
    }

    void Start() {
        animator = GetComponent<Animator>();
        animationA = gameObject.GetComponent<Animation>();
    }

    public void disableAnimator() {
        if (animator != null) {
            animator.enabled = false;
        }
        if (GetComponent<Animation>() != null) {
            animationA.enabled = false;
        }
    }

    public void Suicide() {
        Destroy(gameObject, 0.1f);
    }

}
