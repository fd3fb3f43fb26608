/*
 * Holds one bubble, on the board or in flight, and drives its life cycle. The factory fills it
 * with a Bubble component, physics and tweens move it, and coroutines pop, drop or fling it away.
 * Neighbours are kept in linkedBubbles and read when a bubble dies, to trigger chameleon, white
 * and gift neighbours. A flying holder searches each frame for a board bubble close enough to
 * attach to. That board bubble adds itself to the flyer's links and raises
 * OnFlyingBubbleCollision. kill and drop set markedToKill so a dying holder is not triggered
 * twice.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleHolder : MonoBehaviour
{
	/// <summary>
	/// Grid step that BubbleFactory.CreateBubbleAt uses to lay out rows and columns.
	/// </summary>
	public const float BUBBLE_RADIUS = 0.425f;
	public const float BUBBLE_COLLIDE_RADIUS = 0.19f;

	public bool titaniumIsTouch;
	const float POP_WAIT = 1.0f;
	private const int speed = 120;

	public BubbleFactory bubbleFactory;
	public BubbleBoard board;

	[NonSerialized]
	public GameObject ShowingPart;
	public int ID;
	public bool markedToKill;
	public List<BubbleHolder> linkedBubbles;
	public Bubble TheBubble { get; set; }
	public BubbleHolder ShootedBubble { get; set; }
	public Collider2D Collider { get; set; }
	public bool isMoving;
	private Vector3 shootPosition;
	private Rigidbody2D rb;
	public RandomPhrase RandomPhrase
	{
		get { return GetComponent<RandomPhrase>(); }
	}

	public Position Position { get; set; }

	private IEnumerator nearestBallCoroutine;
	/// <summary>
	/// Starts as a no-op so it can be invoked without a null check when nobody listens.
	/// </summary>
	public Action<BubbleHolder> OnFlyingBubbleCollision = (a) => { };

	/// <summary>
	/// Multiplies POP_WAIT in kill, so the pause before teardown is PopDelay seconds.
	/// </summary>
	public int PopDelay = 1;

	public void SetShootPosition(float newPosition)
	{
		SetShootPosition(new Vector3(newPosition, transform.localPosition.y, transform.localPosition.z));
	}

	public void SetShootPosition(Vector3 newPosition)
	{
		transform.localPosition = shootPosition = newPosition;
	}

	public Vector3 GetShootPosition()
	{
		return shootPosition;
	}

	public void ResetBubbleProperties()
	{
		ID = 0;
		markedToKill = false;
		linkedBubbles.Clear();
	}

	public bool IsNormal()
	{
		// Ids 1 to 4 are the plain-colour codes in BubbleFactory.IdDict.
		return (ID >= 1 && ID <= 4);
	}

	public void SetBubble(int newID, bool animateTouch = false)
	{
		ID = newID;
		bubbleFactory.CreateBubble(gameObject, ID);
		if (animateTouch)
			TheBubble.Touch();
	}

	private void SetPartVisible()
	{
		ShowingPart.transform.localScale = new Vector3(1, 1, 1);
	}
	
	private void Awake()
	{
		isMoving = false;
		rb = GetComponent<Rigidbody2D>();
		Collider = GetComponent<Collider2D>();
	}

	private void CreateLabel()
	{
		var newObject = new GameObject();
		var newText = newObject.AddComponent<TextMesh>();
		newText.characterSize = 0.1f;
		newText.color = Color.white;
		newText.text = Position.GetX() + ":" + Position.GetY();
		newText.alignment = TextAlignment.Center;
		newObject.transform.parent = transform;
		newObject.transform.position = transform.position;
		newObject.GetComponent<Renderer>().sortingOrder = 100;
	}

	/// <summary>
	/// Makes the body dynamic and enables the collider before pushing. The direction is normalised,
	/// so only force sets the strength. Does nothing when either component is missing.
	/// </summary>
	public void AddForce(Vector2 direction, int force = speed)
	{
		if (Collider != null && rb != null)
		{
			Collider.enabled = true;
			rb.isKinematic = false;
			rb.AddForce(direction.normalized * force);
		}
	}

	public Vector2 KickVelocity()
	{
		return -rb.velocity;
	}

	public void StopForce()
	{
		rb.isKinematic = true;
		StopFly();
	}

	public void UpdateMove()
	{
		// A moving bubble that has left the camera view is killed. kill clears isMoving and sets
		// markedToKill, so later calls don't start it again.
		if (isMoving && !markedToKill && GetComponent<Renderer>().isVisible == false)
		{
			StartCoroutine(kill());
		}
	}

	/// <summary>
	/// Removes this holder from each neighbour's list but leaves its own list as it is.
	/// </summary>
	public void DisconnectBubble(bool isKilled = false)
	{
		foreach (var linkedBubble in linkedBubbles)
		{
			if (linkedBubble == null)
				continue;
			if (linkedBubble.linkedBubbles.Contains(this))
				linkedBubble.linkedBubbles.Remove(this);
		}
	}

	public int dieDelayCount;

	/// <summary>
	/// Pops after a stagger of dieDelayCount × 0.08 s, so a count of 5 waits 0.4 s. It then
	/// triggers neighbours and clears the children of ShowingPart. After POP_WAIT × PopDelay more
	/// seconds the renderer and collider go, and the object is destroyed POP_WAIT later. The this
	/// != null test uses Unity's overloaded equality, which reports a destroyed object as null.
	/// </summary>
	public IEnumerator kill()
	{
		isMoving = false;
		markedToKill = true;

		Collider.enabled = false;

		yield return new WaitForSeconds(dieDelayCount * 0.08f);
		TheBubble.Kill();
		KillChameleonsAround();
		WhiteBallCheck();

		DestroyBubble();

		yield return new WaitForSeconds(POP_WAIT * PopDelay);

		//отдельный список удаляет меня из своего списка, перебор идет дальше
		//удаляю себя до получения исключения
		if (this != null)
		{
			Destroy(TheBubble.Renderer);
			Destroy(Collider);
			Destroy(gameObject, POP_WAIT);
		}
	}

	public BubbleHolder rootDelay;

	/// <summary>
	/// Each White or Gift neighbour not yet marked is applied once and then marked. Gifts are also
	/// killed at once, with no stagger.
	/// </summary>
	public void WhiteBallCheck()
	{
		foreach (var linkedBubble in linkedBubbles)
		{
			if (linkedBubble.TheBubble is White && !linkedBubble.markedToKill)
			{
				(linkedBubble.TheBubble as White).Apply();
				linkedBubble.markedToKill = true;
			}
			if (linkedBubble.TheBubble is Gift && !linkedBubble.markedToKill)
			{
				(linkedBubble.TheBubble as Gift).Apply();
				linkedBubble.dieDelayCount = 0;
				linkedBubble.markedToKill = true;
				(linkedBubble.TheBubble as Gift).Kill();
			}
		}
	}

	/// <summary>
	/// Does nothing when this bubble's power is BlueDwarfGod or titaniumIsTouch is set. Otherwise
	/// each unmarked chameleon neighbour is converted using this holder.
	/// </summary>
	private void KillChameleonsAround()
	{
        if (this.TheBubble.GetPower() is BlueDwarfGod)
            return;

        foreach (var linkedBubble in linkedBubbles)
		{
            if (linkedBubble.markedToKill || linkedBubble.TheBubble == null || !(linkedBubble.TheBubble is Chameleon) || this.titaniumIsTouch)
                continue;

            (linkedBubble.TheBubble as Chameleon).ChameleonToBubble(linkedBubble, this);
		}
	}

	/// <summary>
	/// Detaches from the board and waits 0.3 s. It then pushes the bubble with strength 20 in a
	/// direction with y −50 and a random integer x from −50 to 49.
	/// </summary>
	public IEnumerator drop()
	{

		isMoving = false;
		markedToKill = true;
		transform.parent = null;
		Collider.enabled = false;

		yield return new WaitForSeconds(0.3f);

		AddForce(new Vector2(UnityEngine.Random.Range(-50, 50), -50), 20);
		Collider.enabled = false;
		TheBubble.Drop();
		DestroyBubble();

		yield return new WaitForSeconds(POP_WAIT);

		Destroy(ShowingPart.GetComponent<Renderer>());
		Destroy(Collider);
		Destroy(gameObject);

	}

	private void DestroyBubble()
	{
		var gameObjects = new List<GameObject>();
		foreach (Transform child in ShowingPart.transform)
		{
			gameObjects.Add(child.gameObject);
		}

		gameObjects.ForEach(child => Destroy(child));
	}

	/// <summary>
	/// Flings the bubble up and right with strength 80, using x 60 to 139 and y 310 to 399 before
	/// normalising. After one second it freezes and pops, and a second later it is destroyed.
	/// </summary>
	public IEnumerator ShootUp()
	{
		isMoving = false;
		transform.parent = null;
		Vector2 forceDirection = new Vector2(UnityEngine.Random.Range(60, 140), UnityEngine.Random.Range(310, 400));
		AddForce(forceDirection, 80);
		Collider.enabled = false;
		yield return new WaitForSeconds(1f);
		StopForce();
		TheBubble.Kill();
		yield return new WaitForSeconds(1f);
		Destroy(ShowingPart.GetComponent<Renderer>());
		Destroy(Collider);
		Destroy(gameObject);
	}

	public void moveTo(Transform destination, float duration, Vector3 manipulate = default(Vector3))
	{
		// Stops every coroutine on this holder, including a running fly search or kill, before
		// starting the tween.
		StopAllCoroutines();
		StartCoroutine(tweenTo(destination, duration, manipulate));
	}

	private IEnumerator tweenTo(Transform destination, float duration, Vector3 manipulate = default(Vector3))
	{
		isMoving = true;

		float timeThrough = 0.0f;
		Vector3 initialPosition = transform.position;

		// Ends within 0.1 units of the target or once duration has passed, then snaps exactly onto
		// it. destination is re-read each frame, so a moving target is followed.
		while (Vector3.Distance(transform.position, destination.position) >= 0.1 && timeThrough < duration) // while we are far and while we still have time
		{
			timeThrough += Time.deltaTime; // add time to our timer
			Vector3 target = Vector3.Lerp(initialPosition, destination.position, timeThrough / duration);
			// PingPong of the share of time passed peaks at half time, so the offset rises to half
			// its strength and drops back.
			Vector3 manip = Vector3.Lerp(Vector3.zero, manipulate, Mathf.PingPong(timeThrough / duration, 0.5f));

			transform.position = target + manip;
			yield return null;
		}
		transform.position = destination.position;

		isMoving = false;
	}

	public void StartFly()
	{
		nearestBallCoroutine = GetNearestBallContact();
		StartCoroutine(nearestBallCoroutine);
	}

	public void StopFly()
	{
		if (nearestBallCoroutine != null)
		{
			StopCoroutine(nearestBallCoroutine);
		}
		nearestBallCoroutine = null;
	}

	private float overlapCircleRadius = 0.5f;

	/// <summary>
	/// Loops every frame until stopped. Among colliders within 0.5 units it keeps a board bubble
	/// closer than 0.28, skipping TopBar and flying bubbles. With several candidates, the last in
	/// the array wins rather than the nearest.
	/// </summary>
	public IEnumerator GetNearestBallContact()
	{
		while (true)
		{
			Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, overlapCircleRadius);
			var minLinkDistance = 0.28f;

			Collider2D col2dMin = null;
			foreach (var col in colliders)
			{
			    if (col.gameObject.tag != "bubble" || col.gameObject.name == "TopBar" || col.tag == "flyingbubble")
				{
					continue;
				}

				if (!(Vector2.Distance(transform.position, col.transform.position) < minLinkDistance))
				    continue;

			    col2dMin = col;
			}

			if (col2dMin)
			{
			    ShootedBubble = col2dMin.GetComponent<BubbleHolder>();
			    col2dMin.GetComponent<BubbleHolder>().LinkBuble(GetComponent<BubbleHolder>());
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Called on the board bubble: the flyer gains this holder as a neighbour, and listeners
	/// receive the flyer.
	/// </summary>
	public void LinkBuble(BubbleHolder holder)
	{
		holder.linkedBubbles.Add(this);
		OnFlyingBubbleCollision(holder);
		StopFly();
	}

	void OnCollisionEnter2D(Collision2D col)
	{
        // Only a board bubble with an enabled collider reacts, and only to a holder tagged
        // flyingbubble.
        if (!this.Collider.enabled || col.gameObject.tag != "flyingbubble" || this.gameObject.tag == "flyingbubble")
            return;

        var holder = col.gameObject.GetComponent<BubbleHolder>();
        holder.ShootedBubble = this;
        LinkBuble(holder);
	}
}
