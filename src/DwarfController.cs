/*
 * Drives the dwarf who holds and throws the next bubble. ChangeDirection turns aim input into an
 * angle, which sets the animator, the dwarf's facing and the sideways shoot position of the held
 * bubble. StartShootAnim and ResetDirection put that bubble back at the centre. The
 * remaining-shots event from Game switches the sweat animation and announces ten moves left.
 * SetBubble must come first, since the position methods do nothing while no bubble is held.
 */
using System;
using UnityEngine;

public class DwarfController : MonoBehaviour {

	private Animator _animator;
	[SerializeField] private Animator _sweatAnimator;
	private BubbleHolder bubbleInHands;
	[SerializeField] private GameplayController gameplayController;
	[SerializeField] private Transform _CenterPosition;
    [SerializeField] private Game game;

    /// <summary>
    /// Sweating shows at this many remaining shots or fewer.
    /// </summary>
    private int shootsForSweat = 10;

    // The angle when Dwarf turn left
    private static readonly int LEFT_ANGLE_LIMIT = 100;

    // The angle when Dwarf turn right
    private static readonly int RIGHT_ANGLE_LIMIT = 80;

    // The cord offset when Dwarf in right side
    private static readonly float RIGHT_OFFSET = 0.14f;

    // The cord offset when Dwarf in left side
    private static readonly float LEFT_OFFSET = -0.12f;
	
	void Start()
	{
		_animator = gameObject.GetComponent<Animator>();
	}

    private void OnEnable()
    {
        // Unsubscribed in OnDisable, and subscribed again when the object is re-enabled.
        game.OnRemainShootChange += CheckRemainShoots;
    }

    private void OnDisable()
    {
        game.OnRemainShootChange -= CheckRemainShoots;
    }

	public void SetBubble(BubbleHolder bubble) {
		bubbleInHands = bubble;
	}
    
    /// <summary>
    /// Sweat is updated even after the game ends. The ten-moves announcement fires only at exactly
    /// 10, and only while the game is running.
    /// </summary>
    public void CheckRemainShoots(int shoots)
    {
        SweatAnimation((shoots <= shootsForSweat) ? true : false);
        if (gameplayController.gameEnded) return;

        if (shoots == 10)
        {
            TextAnimationController.ins.TenMovesLeft();
        }
    }

    public void SweatAnimation(bool state)
    {
        if (state)
        {
            _sweatAnimator.Play("Sweat", 0);
        }
        else
        {
            _sweatAnimator.Play("Default", 0);
        }
    }

	public void ChangeDirection(Vector3 touchPosition)
	{
		Vector3 aimDirection = touchPosition - _CenterPosition.position;
		
			// Degrees around the centre point: 0 is right, 90 straight up, 180 left.
			float angle = Mathf.Atan2(aimDirection.y, aimDirection.x) * Mathf.Rad2Deg;

	        // Below 90° the dwarf is mirrored by a 180° turn about y, except while the TurnUp
	        // state plays, which always faces the default way.
	        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("TurnUp") == false) {
    	            if (angle < 90) {
        	            transform.localRotation = Quaternion.Euler(0, 180, 0);
            	    }
            	    else {
                	    transform.localRotation = Quaternion.Euler(0, 0, 0);
	                }
    	    }
        	else {
           	    transform.localRotation = Quaternion.Euler(0, 0, 0);
        	}
		
		_animator.SetFloat("angle", angle);
		// From 80° to 100° the bubble stays centred. For example, 45° uses centre x + 0.14 and
		// 135° uses centre x − 0.12.
		if (angle < RIGHT_ANGLE_LIMIT)
		{
		    ChangeBubblePosition(_CenterPosition.position.x + RIGHT_OFFSET);
		}
		else if (angle > LEFT_ANGLE_LIMIT)
		{
		    ChangeBubblePosition(_CenterPosition.position.x + LEFT_OFFSET);
		}
		else
		{
            ChangeBubblePosition(_CenterPosition.position.x);
		}
	}

    public void ResetDirection()
    {
        // Rebind returns the animator to its default state and parameters before the bubble is
        // centred.
        _animator.Rebind();
        ChangeBubblePosition(_CenterPosition.position.x);
    }

	public void ChangeBubblePosition(float position)
	{
		if (bubbleInHands == null)
			return;

		// Change fly start position
		bubbleInHands.SetShootPosition(position);
	}
	
	public void StartShootAnim()
	{
		_animator.SetTrigger("isThrow");
		_animator.SetFloat("angle", 0f);
		ChangeBubblePosition(_CenterPosition.position.x);
	}

	public void UseAbility(Type ability)
	{
		if (bubbleInHands == null)
			return;


	    bubbleInHands.TheBubble.SetPower(ability);
        gameplayController._shootArrow.UpdateArrow(bubbleInHands.TheBubble, 4);
	}

	public void ChangeBubble(int ID)
	{
		bubbleInHands.SetBubble(ID);
	}

	public void PLayWinAnimation()
	{
        _sweatAnimator.Play("Default", 0);
		_animator.Play("Victory");
		_animator.GetComponent<SpriteRenderer>().sortingOrder = 2;
        gameObject.transform.localPosition = new Vector3(0, -2, 0);
	}
	
	public void PLayLoseAnimation()
	{
        _sweatAnimator.Play("Default", 0);
		_animator.Play("LoseGame");
		_animator.GetComponent<SpriteRenderer>().sortingOrder = 2;
	}

    public Boolean HasBubble()
    {
        return bubbleInHands != null;
    }
}
