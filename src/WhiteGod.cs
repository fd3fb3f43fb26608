/*
 * Implements the hammer power. Apply hides its own bubble, marks every board bubble currently
 * visible to a camera to die with no delay, and shakes the main camera. It also starts two
 * coroutines: one spawns three temporary strike sprites with sound and vibration, and the other
 * vibrates once more after three seconds. ApplyEmulation reports the whole board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WhiteGod : SpecialAbility
{
    /// <summary>
    /// Set before each strike and cleared by ApplyVibrator, so each strike vibrates once.
    /// </summary>
    private bool isAnimated;

    public override DestroyRange Apply(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles, int _time = 2)
    {
        bubbleHolder.TheBubble.GetComponent<SpriteRenderer>().enabled = false;

        List<BubbleHolder> killed = new List<BubbleHolder>();

        StartCoroutine(DelayPunchGodPower());

        foreach (BubbleHolder neighbor in boardBubbles)
        {
            // Renderer.isVisible is true when any camera renders the holder, so bubbles off screen
            // are not killed.
            if (neighbor.GetComponent<Renderer>().isVisible)
            {
                neighbor.dieDelayCount = 0;
                neighbor.markedToKill = true;
                killed.Add(neighbor);
            }
        }
        // The main camera must carry a CameraShake component.
        Camera.main.GetComponent<CameraShake>().Activate();
        StartCoroutine(DealyWithVibration());

        return new DestroyRange(killed, 3f, 0.5f);
    }

    private IEnumerator DelayPunchGodPower()
    {
        for (int i = 0; i < 3; i++)
        {
            isAnimated = true;
            yield return new WaitForSeconds(0.8f);
            // Each strike object reuses this object's animator controller and plays it through the
            // isTouch trigger.
            GameObject go = new GameObject();
            SpriteRenderer newSprite = go.AddComponent<SpriteRenderer>();
            Animator animator = go.AddComponent<Animator>();
            go.AddComponent<WhiteGod>();
            animator.runtimeAnimatorController = GetComponent<Animator>().runtimeAnimatorController;
            go.transform.localScale = new Vector3(0.3f, 0.3f, 0);
            newSprite.sortingOrder = 3;
            animator.SetTrigger("isTouch");
            // Integer Random.Range excludes its maximum, so x is -2, -1, 0 or 1, and y lies 2 to
            // 3.2 units above the camera.
            go.transform.position = new Vector3(Random.Range(-2, 2), Random.Range(Camera.main.transform.position.y + 2, Camera.main.transform.position.y + 3.2f), 0);
            // Each strike object is destroyed 1.5 seconds after it appears.
            StartCoroutine(DestroyGameObj(go));
            HammerStrikeSound();
            ApplyVibrator();
        }
    }
    public void HammerStrikeSound()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxHammerHitWave);
        AudioHelper.CreatePlayAudioObject(AudioHelper.Type.Audio, BaseManager.GetInstance().sfxHammerStrike, 0.6f);
    }

    private IEnumerator DestroyGameObj(GameObject strike)
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(strike);
    }

    private IEnumerator DealyWithVibration()
    {
        yield return new WaitForSeconds(3f);
        Handheld.Vibrate();
    }

    private void ApplyVibrator()
    {
        while (isAnimated)
        {
            Handheld.Vibrate();
            isAnimated = false;
        }
    }

    public override List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles)
    {
        // Returns the board list itself, without the visibility filter Apply uses.
        return boardBubbles;
    }

    public override void Activate()
    {
        base.Activate();
        transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    }
}
