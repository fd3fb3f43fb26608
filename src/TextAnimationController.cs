/*
 * Plays HUD text effects from the first instance, kept in ins; later instances destroy their
 * object. TenMovesLeft plays a horn, grows the warning text from zero over 2 s, fades it out over
 * 0.5 s and shrinks it back to zero. The plus and minus effects move the cart text from a ball to
 * the cart over 2 s while fading it in over 0.5 s and out over 1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextAnimationController : MonoBehaviour {
    public static TextAnimationController ins;
    public Text tenRemainsShots;
    public Text cartText;
    public Transform cart;
    public GameHUDComponent gameHudComponent;

    void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // Runs on every instance, including one being destroyed, since Destroy takes effect only
        // at the end of the frame.
        ResetScaleTextToZero();
    }

    public void TenMovesLeft()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxWarningHorn);
        tenRemainsShots.color = Color.white;
        tenRemainsShots.transform.DOScale(Vector3.one, 2f).OnComplete(FadeTenMoves);
    }

    void FadeTenMoves()
    {
        DOTween.ToAlpha(() => tenRemainsShots.color, x => tenRemainsShots.color = x, 0, 0.5f).OnComplete(ResetScaleTextToZero);
    }

    void ResetScaleTextToZero()
    {
        tenRemainsShots.transform.localScale = Vector3.zero;
    }

    public void PlusAnimation(Vector3 ballPosition)
    {
        // The shown amount is fixed at +2 whatever the caller did.
        cartText.text = string.Format("+{0}", 2);
        cartText.transform.position = ballPosition;
        cartText.transform.DOMove(cart.transform.position, 2f);
        // Starts fully transparent green so the 0.5 s alpha tween fades it in; the 1.5 s fade in
        // SmoothHide then ends as the 2 s move reaches the cart.
        cartText.color = new Color(0f, 1f, 0f, 0f);
        DOTween.ToAlpha(() => cartText.color, x => cartText.color = x, 1, 0.5f).OnComplete(SmoothHide);
    }

    public void MinusAnimation(Vector3 ballPosition)
    {
        cartText.text = string.Format("{0}", -2);
        cartText.transform.position = ballPosition;
        cartText.transform.DOMove(cart.transform.position, 2f);
        cartText.color = new Color(1f, 0f, 0f, 0f);
        DOTween.ToAlpha(() => cartText.color, x => cartText.color = x, 1, 0.5f).OnComplete(SmoothHide);
    }

    public void SmoothHide()
    {
        DOTween.ToAlpha(() => cartText.color, x => cartText.color = x, 0, 1.5f);
    }
}
