/*
 * Kills any flying bubble that hits this collider, removes it from the shoot controller's
 * in-flight list and raises a static event shared by all instances.
 */
using UnityEngine;

public class OutOfSceneCollider : MonoBehaviour {

	[SerializeField]
	private ShootController controller;

	public static System.Action OnBubbleOutOfScreen = () => { };

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.CompareTag ("flyingbubble")) 
		{
			BubbleHolder bubbleHolder = col.gameObject.GetComponent<BubbleHolder> ();
			bubbleHolder.StopForce ();
			// The kill coroutine runs on this component, not on the bubble.
			StartCoroutine(bubbleHolder.kill ());
            controller._flyingBubbles.Remove(bubbleHolder);
			OnBubbleOutOfScreen ();
		}
	}
}
