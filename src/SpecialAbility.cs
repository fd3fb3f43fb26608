/*
 * Base Unity component for board abilities. Subclasses decide which bubbles an ability affects,
 * returning a DestroyRange from Apply or a plain list from ApplyEmulation. The base class caches
 * the Animator and SpriteRenderer in Awake and drives the animation, sound and active state.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class SpecialAbility : MonoBehaviour
{
    protected Animator _animator;
    protected SpriteRenderer _spriteRenderer;
    
    public abstract DestroyRange Apply(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles, int _time = 2);
    public abstract List<BubbleHolder> ApplyEmulation(BubbleHolder bubbleHolder, List<BubbleHolder> boardBubbles);
    
    void Awake()
    {
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _animator.enabled = true;
    }

    /// <summary>
    /// Hides the static sprite so only the animator's idle state is visible.
    /// </summary>
    public virtual void StartIdleAnimation()
    {
        _spriteRenderer.enabled = false;
        _animator.enabled = true;
        _animator.Play("BaseGodIdle");
    }

    

    /// <summary>
    /// The null check covers an object that never became active, since Awake would not have run to
    /// cache the Animator.
    /// </summary>
    public void Explode()
    {
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxAbilityActivate);
        if (_animator != null)
        {
            _animator.SetTrigger("isTouch");
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public virtual void Activate()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads the object's own active flag and ignores whether its parents are active.
    /// </summary>
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void StartPower()
    {
        Explode();
    }
}
