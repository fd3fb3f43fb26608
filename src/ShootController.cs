/*
 * Runs the bubble launcher with three slots: loaded (next to fire), waiting and an optional extra.
 * While play runs and is not paused, Update refills an empty waiting slot, promotes the waiting
 * bubble into the loaded slot once it stops moving, advances flying bubbles and recolors queued
 * bubbles when flagged. ShootBubble spends one of game.RemainShoot, hands the loaded bubble to
 * _flyingBubbles and sets CanShoot false. CanCreateBubble ties slot refills to the remaining shot
 * count, and ManageShoots hides slots as that count runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShootController : MonoBehaviour
{
    [SerializeField]
    private GameplayController gameplayController;
    public BubbleFactory bubbleFactory;
    public bool IsExtraSwapEnabled = false;
    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check; ShootBubble invokes
    /// it only on the shot that flips _isFirstShot.
    /// </summary>
    public Action OnFirstThrow = () => { };
    public List<BubbleHolder> _flyingBubbles;
    public Colored.Color lastBulletColor;
    public Collider2D swapBubbleArea;
    public bool needUpdateBullet;
    private bool _isFirstShot;
    private Game game;
    public ArrowController _shootArrow;
    [SerializeField]
    private PowerManager powerManager;
    [SerializeField]
    private SpriteRenderer image;

    public BubbleHolder _loadedBubble;        // cannon bubble
    public BubbleHolder _waitingBubble;       // swap bubble 
    public BubbleHolder _extraBubble;         // extra swap bubble
    public GameObject PlayerDwarf;

    //bubbles up this are for swap;
    public Transform LoadedPosition;
    public Transform WaitingPosition;
    public Transform ExtraBubblePosition;

    public int _FlyingSpeedDiv = 6;

    public Action OnBubbleShoot = () => { };

    /// <summary>
    /// Set true in Awake and false after each launch; nothing in this class sets it back to true.
    /// </summary>
    public bool CanShoot;

    public Vector3 GetLoadedPosition()
    {
        // Falls back to the fixed slot position when no bubble is loaded, so aiming still has an
        // origin.
        return _loadedBubble != null ? _loadedBubble.transform.position : LoadedPosition.position;
    }

    public void setExtraBubble(BubbleHolder bubble)
    {
        _extraBubble = bubble;
    }

    public BubbleHolder getExtraBubble()
    {
        return _extraBubble;
    }

    public bool isFirstShot
    {
        get { return _isFirstShot; }
        set { _isFirstShot = value; }
    }

    public BubbleHolder GetLoadedBubble()
    {
        return _loadedBubble;
    }

    private void Awake()
    {
        CanShoot = true;
        // Overwrites any serialized reference with the first GameplayController found in the
        // scene.
        gameplayController = FindObjectOfType<GameplayController>();
        _shootArrow = gameplayController._shootArrow;
        game = gameplayController.GetComponent<Game>();
        RotateSwapArrow();
    }

    /// <summary>
    /// Accumulates half turns for RotateSwapArrow: 180, then 360, after which it is reset.
    /// </summary>
    private int rotation;

    void Update()
    {
        if (gameplayController.gameStarted && !gameplayController.gameEnded && !gameplayController.gamePaused)
        {
            if (_waitingBubble == null)
            {
                CreateBubbleBullet();
            }

            // The waiting bubble must finish its move before it is promoted, so a bubble still
            // travelling is never loaded.
            if (_loadedBubble == null && _waitingBubble != null && !_waitingBubble.isMoving)
            {
                LoadBubbleBullet();
            }

            UpdateFlyingBubbles();

            if (needUpdateBullet) UpdateBulletBubbles();
        }
    }

    /// <summary>
    /// Each step waits 15 s, turns the swap arrow to the next half turn over 2 s, then calls itself
    /// again from OnComplete. Trace: 0 to 180, 180 to 360; at 360 the transform and counter go back
    /// to 0 before the next step to 180. Killing by id first keeps only one of these tweens alive.
    /// </summary>
    void RotateSwapArrow()
    {
        if (rotation == 360)
        {
            image.transform.rotation = Quaternion.Euler(Vector3.zero);
            rotation = 0;
        }
        DOTween.Kill("RotateSwapArrow", false);
        rotation = rotation + 180;
        image.transform.DORotate(new Vector3(0f, 0f, rotation), 2f)
            .SetDelay(15f)
            .SetEase(Ease.InSine)
            .OnComplete(RotateSwapArrow)
            .SetId("RotateSwapArrow");
    }

    /// <summary>
    /// An id of 0 means a board-chosen color; any other id overrides it. When extra swap is on and
    /// the extra slot is empty, this call fills the extra slot and returns, so the waiting slot is
    /// filled on a later call, such as Update on the next frame.
    /// </summary>
    public void CreateBubbleBullet(int id = 0)
    {
        if (!CanCreateBubble())
            return;

        if (IsExtraSwapEnabled && _extraBubble == null)
        {
            EnableExtraSwap();
            return;
        }

        int rand = gameplayController._bubbleBoard.GetRandomColor(lastBulletColor);

        if (id != 0)
        {
            rand = id;
        }

        if (rand != -1)
        {
            _waitingBubble = bubbleFactory.CreateBulletBubble(rand, WaitingPosition);
        }
        else
        {
            // A result of -1 from GetRandomColor leaves the waiting slot empty.
            _waitingBubble = null;
        }
    }

    public bool CanCreateBubble()
    {
        // Example: with RemainShoot at 2, a new bubble is allowed normally but refused while extra
        // swap is on, which needs 3.
        int needBallsForSwap = !IsExtraSwapEnabled ? 2 : 3;
        return game.RemainShoot >= needBallsForSwap;
    }

    void UpdateFlyingBubbles()
    {
        for (int i = 0; i < _flyingBubbles.Count; i++)
        {
            BubbleHolder flyingBubble = _flyingBubbles[i];
            flyingBubble.UpdateMove();

            if (flyingBubble.markedToKill)
            {
                _flyingBubbles.RemoveAt(i);
                // Stepping back after RemoveAt keeps the element that slid into index i from being
                // skipped.
                i--;
            }
        }
    }

    public void LoadBubbleBullet()
    {
        if (_shootArrow.isAim)
        {
            // Aim is switched off while slots change and switched on again at the end with the new
            // bubble's id.
            _shootArrow.DisableAim();
        }
        if (_waitingBubble == null) return;
        //SIe jest extra bubel
        if (_extraBubble != null)
        {
            // Extra path: waiting becomes loaded and extra moves up to waiting. IsExtraSwapEnabled
            // is still true and the extra slot is now empty, so the CreateBubbleBullet below
            // creates a new extra bubble rather than a waiting one.
            _loadedBubble = _waitingBubble;
            _waitingBubble = _extraBubble;
            // The former extra bubble was drawn at order -1; this brings it up to the normal
            // layer.
            _waitingBubble.TheBubble.GetComponent<SpriteRenderer>().sortingOrder = 0;
            _waitingBubble.moveTo(WaitingPosition.transform, 0.3f, new Vector3(0, 2.5f, 0));
            _extraBubble = null;
            CreateBubbleBullet();
        }
        else
        {
            _loadedBubble = _waitingBubble;
            // Normal path: extra swap ends here, and lastBulletColor is recorded so GetRandomColor
            // can choose the next color relative to it.
            IsExtraSwapEnabled = false;
            lastBulletColor = _waitingBubble.TheBubble.GetColor();
            _waitingBubble = null;
            CreateBubbleBullet();
        }
        PlayerDwarf.GetComponent<DwarfController>().SetBubble(_loadedBubble);
        _loadedBubble.moveTo(LoadedPosition, 0.3f, new Vector3(0, 2.5f, 0));
        _shootArrow.UpdateDotColor(_loadedBubble.TheBubble);

        if (_shootArrow.isAim)
        {
            if (_loadedBubble != null)
            {
                // The aim's currentID is one below the bubble's ID.
                _shootArrow.currentID = _loadedBubble.ID - 1;
            }
            _shootArrow.EnableAim();
        }

    }

    /// <summary>
    /// Waits 2 s, then does the same aim refresh as the end of LoadBubbleBullet.
    /// </summary>
    IEnumerator UpdateAimWithDelay()
    {
        yield return new WaitForSeconds(2);
        if (_loadedBubble != null)
        {
            _shootArrow.currentID = _loadedBubble.ID - 1;
        }
        _shootArrow.EnableAim();
    }

    public void UpdateBulletBubbles()
    {
        // On an empty board this returns before clearing needUpdateBullet, so Update retries on
        // the next frame.
        if (gameplayController._bubbleBoard.getBubbleList().Count <= 0)
            return;
        //waiting
        if (_waitingBubble != null)
        {
            // A queued bubble whose ID no longer appears among the board bubbles gets a new random
            // color; IDs 19 and 20 always count as found and keep theirs. Only the waiting and
            // loaded slots are checked.
            bool foundW = false;
            //less than bomb and stone
            if (_waitingBubble.ID == 19 || _waitingBubble.ID == 20)
                foundW = true;
            else
            {
                foreach (var bubble in gameplayController._bubbleBoard.getBubbleList())
                {
                    if (_waitingBubble.ID == bubble.ID)
                    {
                        foundW = true;
                        break;
                    }
                }
            }
            if (!foundW)
            {
                _waitingBubble.SetBubble(gameplayController._bubbleBoard.GetRandomColor(lastBulletColor));
            }
        }
        if (_loadedBubble != null)
        {
            bool foundL = false;
            //less than bomb and stone
            if (_loadedBubble.ID == 19 || _loadedBubble.ID == 20)
                foundL = true;
            else
            {
                foreach (var bubble in gameplayController._bubbleBoard.getBubbleList())
                {
                    if (_loadedBubble.ID == bubble.ID)
                    {
                        foundL = true;
                        break;
                    }
                }
            }
            if (!foundL)
            {
                _loadedBubble.SetBubble(gameplayController._bubbleBoard.GetRandomColor(lastBulletColor));
            }
        }
        needUpdateBullet = false;
        if (_loadedBubble != null)
            _shootArrow.UpdateDotColor(_loadedBubble.TheBubble);
    }

    public void ShootBubble(Vector3 pos)
    {
        if (CanShoot == false)
            return;

        if (_loadedBubble == null) return;

        // The first launch of a level takes a life and raises OnFirstThrow; _isFirstShot keeps
        // later launches from doing either.
        if (!_isFirstShot)
        {
            //send live request
            LifeManager.instance.TakeLife(EventLifeTake.Levels);
            _isFirstShot = true;

            if (_isFirstShot && CanShoot) this.OnFirstThrow();
        }

        game.RemainShoot -= 1;

        // The direction is measured from the loaded position before the slot is cleared below.
        Vector3 dir = pos - GetLoadedPosition();

        _shootArrow.ChangePosition(pos, GetLoadedPosition());
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxStoneShoot);
        _loadedBubble.StartFly();
        // Zero gravity makes the bubble travel in a straight line along dir.
        _loadedBubble.GetComponent<Rigidbody2D>().gravityScale = 0;
        _loadedBubble.AddForce(dir, 120);
        _flyingBubbles.Add(_loadedBubble);
        _loadedBubble = null;
        OnBubbleShoot();
        PlayerDwarf.GetComponent<DwarfController>().StartShootAnim();
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxThrows[UnityEngine.Random.Range(0, BaseManager.GetInstance().sfxThrows.Length)]);
        CanShoot = false;
    }

    public void ManageShoots(int manageShootsCount)
    {
        // Checks the count after the change before applying it. Example: RemainShoot 3 with -2
        // gives 1, so the waiting and extra bubbles are hidden. CanCreateBubble then refuses below
        // 2 and Update cannot promote an empty waiting slot, so they stay hidden. At 0 or below
        // the loaded bubble goes too.
        if (game.RemainShoot + manageShootsCount == 1)
        {
            HideExtraAndWaitBubble();
        }
        else if (game.RemainShoot + manageShootsCount <= 0)
        {
            HideBullets();
        }
        game.RemainShoot += manageShootsCount;
    }

    public void Swap()
    {
        // No swap while a power is selected, or while either bubble is still moving.
        if (powerManager.IsPowerSelected)
            return;

        if (_waitingBubble != null && _loadedBubble != null && !_waitingBubble.isMoving && !_loadedBubble.isMoving)
        {
            if (_extraBubble == null) // normal swap
            {
                BubbleHolder temp = _waitingBubble;
                _waitingBubble = _loadedBubble;
                _loadedBubble = temp;
                _waitingBubble.moveTo(WaitingPosition.transform, 0.3f, new Vector3(0, 2.5f, 0));
                _loadedBubble.moveTo(LoadedPosition.transform, 0.3f, new Vector3(0, 2.5f, 0));
            }
            else //extra swap
            {
                ExtraSwap();
            }
            PlayerDwarf.GetComponent<DwarfController>().SetBubble(_loadedBubble);
            _shootArrow.UpdateDotColor(_loadedBubble.TheBubble);

            // Toggling aim off and on refreshes it for the newly loaded bubble.
            if (_shootArrow.isAim)
            {
                _shootArrow.DisableAim();
                _shootArrow.EnableAim();
            }
        }
    }

    /// <summary>
    /// Rotates the three slots. Trace: loaded A, waiting B, extra C become loaded B, waiting C,
    /// extra A. The extra bubble is drawn at order -1, behind the other two.
    /// </summary>
    void ExtraSwap()
    {
        BubbleHolder tempLoadedBubble = _loadedBubble;
        BubbleHolder tempExtraBubble = _extraBubble;

        _extraBubble = tempLoadedBubble;
        _loadedBubble = _waitingBubble;
        _waitingBubble = tempExtraBubble;

        _loadedBubble.moveTo(LoadedPosition.transform, 0.3f, new Vector3(0, 2.5f, 0));
        _waitingBubble.moveTo(WaitingPosition.transform, 0.3f, new Vector3(0, 2.5f, 0));
        _extraBubble.moveTo(ExtraBubblePosition.transform, 0.3f, new Vector3(0, 2.5f, 0));

        _waitingBubble.TheBubble.GetComponent<SpriteRenderer>().sortingOrder = 0;
        _loadedBubble.TheBubble.GetComponent<SpriteRenderer>().sortingOrder = 0;
        _extraBubble.TheBubble.GetComponent<SpriteRenderer>().sortingOrder = -1;
    }

    public void EnableExtraSwap()
    {
        IsExtraSwapEnabled = true;

        // A bubble already in the extra slot is kept; only an empty slot gets a new one.
        if (_extraBubble == null)
        {
            _extraBubble = bubbleFactory.CreateBulletBubble(gameplayController._bubbleBoard.GetRandomColor(lastBulletColor), ExtraBubblePosition);
            _extraBubble.TheBubble.GetComponent<SpriteRenderer>().sortingOrder = -1;
        }
    }

    /// <summary>
    /// Bubbles are deactivated, not destroyed, and their slots cleared.
    /// </summary>
    public void HideBullets()
    {
        if (_loadedBubble != null)
        {
            _loadedBubble.gameObject.SetActive(false);
            _loadedBubble = null;
        }
        HideExtraAndWaitBubble();
    }

    public void HideExtraAndWaitBubble()
    {
        if (_waitingBubble != null)
        {
            _waitingBubble.gameObject.SetActive(false);
            _waitingBubble = null;
        }
        if (_extraBubble != null)
        {
            _extraBubble.gameObject.SetActive(false);
            _extraBubble = null;
        }
    }
}
