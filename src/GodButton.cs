/*
 * Ability meter shown as an image that empties as the count rises: fillAmount is 1 - count/17, so
 * 0 means full and 1 means empty. Combos and flasks add to the count, reaching 17 sets FULL with a
 * sound, and using the ability sets EMPTY. Each state change raises OnStateChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class GodButton : PowerUpButton
{

	/// <summary>
	/// The values double as fillAmount in SetState: FULL shows 0 and EMPTY shows 1.
	/// </summary>
	public enum State
	{
		FULL = 0,
		EMPTY = 1
	}

	private const int maxFillCount = 17;
	private const int flaskCount = 6;

	[SerializeField]
	public Image image;

	[SerializeField]
	private Animator animator;

	public int currentFillCount;
	public System.Action<State> OnStateChange = (State a) => {};

	void Update()
	{
        // The animator's object shows only while the meter is full.
        if (image.fillAmount == 0)
        {
            animator.gameObject.SetActive(true);
        }
        else
        {
            animator.gameObject.SetActive(false);
        }
	}

	public virtual void AddCombo(int amount)
	{
        // Only counts while the button is active; a full meter takes no more but can be drained.
        if (!((image.fillAmount == 0 && amount > 0) || !gameObject.activeSelf))
        {
            // Adds only while below 17 or when draining, so the count can pass 17: 15 plus a flask
            // of 6 gives 21, which is still FULL.
            if (currentFillCount < maxFillCount || amount < 0)
            {
                currentFillCount += amount;
            }

            if (currentFillCount <= 0)
            {
                SetState(State.EMPTY);
                return;
            }

            if (currentFillCount >= maxFillCount)
            {
                AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxAbilityFull);
                SetState(State.FULL);
            }
            else
            {
                // For example, a count of 11 gives 1 - 11/17 ≈ 0.35.
                image.fillAmount = 1 - currentFillCount / (float)maxFillCount;
                animator.gameObject.SetActive(false);
            }
        }
	}

	public void AddFlask()
	{
		AddCombo (flaskCount);
	}

	public void TakeFlask()
	{
		AddCombo (-flaskCount);
	}

	public void SetEmpty()
	{
		// Subtracts 15; from a count of 17 this leaves 2, so EMPTY follows only from a count of 15
		// or less.
		AddCombo(-15);
	}


	public override void Refresh() {
		SetState(State.FULL);
	}

	public override bool IsAvaiable() {
		return IsFull();
	}

	public override void TakeOne() {
		SetState (State.EMPTY);
        AudioHelper.CreatePlayAudioObject(AudioHelper.Type.Audio, BaseManager.GetInstance().sfxAbilityActivate, 0.5f);
		base.TakeOne ();
	}

	private void SetState(State state)
	{
		if(state.Equals(State.EMPTY))
		  currentFillCount = 0;
		image.fillAmount = (int)state;
		OnStateChange (state);
	}

	public virtual bool IsFull()
	{
		return image.fillAmount == 0;
	}
}
