/*
 * Base behaviour for every bubble kind. Subclasses override the colour, rotation, drop and
 * shot-end hooks, while this class plays the kill and touch animations with their sounds and
 * manages at most one attached power. The power lives on a child object. Awake adopts an active
 * power already present, and SetPower swaps it, first disabling the old one, then reusing or
 * creating a child that holds the requested type.
 */
using System;
using UnityEngine;

/// <summary>
/// One bubble's look and kind, on the holder's ShowingPart. A power rides on it as a child object.
/// </summary>
public class Bubble : MonoBehaviour
{
    public enum Rotation
    {
        NONE,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Animator state that Kill plays; stays "Kill" unless SetKillAnim changes it.
    /// </summary>
    private string killAnim = "Kill";
    private SpecialAbility power;

    public Animator Animator
    {
        get { return GetComponent<Animator>(); }
    }

    public SpriteRenderer Renderer
    {
        get { return GetComponent<SpriteRenderer>(); }
    }

    protected BubbleHolder Holder
    {
        // Expects the bubble to sit directly under its BubbleHolder; any other parent gives null.
        get { return transform.parent.GetComponent<BubbleHolder>(); }
    }

    protected virtual void Awake()
    {
        // The ShowingPart is reused when a holder changes kind: keep a power it already carries.
        foreach (Transform child in transform)
        {
            SpecialAbility ability = child.GetComponent<SpecialAbility>();
            // If several active children carry powers, the last one enumerated wins.
            if (ability != null && ability.IsActive())
            {
                power = ability;
            }
        }
    }

    public virtual Colored.Color GetColor()
    {
        return Colored.NONE;
    }

    public virtual void SetColor(Colored.Color color)
    {
    }

    public bool Equals(Bubble other)
    {
        // Colourless bubbles never match, not even each other, so only coloured bubbles group.
        return other != null && GetColor() != Colored.NONE && GetColor() == other.GetColor();
    }

    public SpecialAbility GetPower()
    {
        return power;
    }

    public bool HasPower()
    {
        return power != null;
    }

    public void SetPower(Type t)
    {
        if (power != null)
        {
            power.Disable();
        }
        power = null;
        if (t == null)
        {
            return;
        }
        foreach (Transform child in transform)
        {
            // Reuses an existing child of that type instead of adding another; if several match,
            // the last one wins.
            if (child.GetComponent(t) != null)
            {
                power = (SpecialAbility)child.GetComponent(t);
            }
        }
        if (power == null)
        {
            GameObject go = new GameObject();
            go.name = t.Name;
            go.transform.SetParent(transform, false);
            go.AddComponent<SpriteRenderer>();
            // The new child shares the bubble's animator controller, so its animations use the
            // same states.
            go.AddComponent<Animator>().runtimeAnimatorController = Animator.runtimeAnimatorController;
            power = (SpecialAbility)go.AddComponent(t);
        }
        power.Activate();
    }

    public void SetKillAnim(string anim)
    {
        killAnim = anim;
    }

    /// <summary>
    /// The chain and lock sprites turn by their code (Colored.SetSpriteRotation).
    /// </summary>
    public virtual void SetRotation(Rotation rotation)
    {
    }

    public virtual void Kill()
    {
        // Enabling the animator first lets Play take effect even if the animator was switched off.
        Animator.enabled = true;
        Animator.Play(killAnim);
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxStonePoped);
    }

    public virtual void Drop()
    {
    }

    public virtual void Touch()
    {
        Animator.enabled = true;
        Animator.Play("Touch");
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxTouched);
    }

    public virtual void OnShootEnd()
    {
    }

    /// <summary>
    /// The god meter button of a colour (BLUE_GOD..YELLOW_GOD), or null.
    /// </summary>
    protected static GodButton GodButtonOf(Colored.Color color)
    {
        PowerType[] gods = { PowerType.BLUE_GOD, PowerType.GREEN_GOD, PowerType.YELLOW_GOD, PowerType.RED_GOD };
        GameHUDComponent hud = FindObjectOfType<GameHUDComponent>();
        if (hud == null || color == Colored.NONE)
        {
            return null;
        }
        // The colour value minus one indexes the table, so value 1 picks BLUE_GOD and 4 picks
        // RED_GOD; the result is null if the found button is not a GodButton.
        return hud.FindButton((int)gods[(int)color - 1]) as GodButton;
    }
}
