/*
 * Animator state behaviour that shrinks the animated object to 0.7 scale whenever the state is
 * entered.
 */
using UnityEngine;

public class BubleState : StateMachineBehaviour
{
    public GameObject bublePrefub;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
    }
}
