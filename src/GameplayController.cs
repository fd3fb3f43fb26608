/*
 * Runs a level as a per-frame state machine. Update waits until the board reports that it has
 * loaded, then StartGame sets the gem target and the board-size baseline. On each frame after that
 * it announces the first loaded bullet once, recolours plain bullets when the board shrinks, and
 * handles touches unless play is paused. A press decides between aiming and swapping, and the
 * release either swaps, shoots or resets the dwarf. When shots run out, the board's static hook
 * pauses play and shows the lose popup. Closing the popup ends the level only if no shots were
 * added. Both the win path and the lose path set gameEnded and schedule LeaveLevel.
 */
using System;
using UnityEngine;

/// <summary>
/// Runs a level: starts it once the board has loaded, turns touches into aim, shots and swaps, and
/// ends it as won or lost. Lives on one object with Game and BubbleDestroyer.
/// </summary>
public class GameplayController : MonoBehaviour
{
    /// <summary>
    /// Heights relative to the camera: the top row rests at TopLimit, a tall board's lowest row at BotLimit.
    /// </summary>
    public static float TopLimit = 4.2f;
    public static float BotLimit = -1.2f;
    public static float BotWall = -6f;

    public IBubbleBoard _bubbleBoard;
    public ArrowController _shootArrow;
    public Collider2D swapBubbleArea;
    public LosePopupShowScript losePopup;
    public Lose lose;
    /// <summary>
    /// Seconds between the end of a level and the return to the map.
    /// </summary>
    public float leaveDelay = 3f;

    /// <summary>
    /// gameEnded is shared by the win and lose paths, so whichever runs first blocks the other.
    /// gamePaused stops touch handling but not bullet updates.
    /// </summary>
    public bool gameStarted;
    public bool gameEnded;
    public bool gamePaused;
    public bool levelWon;
    /// <summary>
    /// Set by other code to re-aim at the last touch on a frame with no input; HandleTouch clears
    /// it at the end of every frame it runs.
    /// </summary>
    public bool needUpdateArrowPosition;
    public float LowestBubblePos;

    public event Action OnFirstWindow = delegate { };
    public event Action OnClickSwapArea = delegate { };

    private Game game;
    private ShootController shootController;
    private DwarfController dwarf;
    /// <summary>
    /// Makes OnFirstWindow fire only once, on the first frame that has a loaded bullet.
    /// </summary>
    private bool firstWindowShown;
    private bool aiming;
    /// <summary>
    /// Keeps the lose popup from reopening. The listener in Start clears it once shots go above
    /// zero again.
    /// </summary>
    private bool loseShown;
    private Vector3 touch;
    /// <summary>
    /// Board size on the previous frame, used to detect pops and drops.
    /// </summary>
    private int boardCount;

    void Awake()
    {
        // Game is fetched in Awake so that Start can subscribe to it; it must sit on this same
        // object.
        game = GetComponent<Game>();
    }

    void Start()
    {
        shootController = FindObjectOfType<ShootController>();
        dwarf = shootController.PlayerDwarf.GetComponent<DwarfController>();
        // Static hooks are overwritten here, so the most recent controller receives the
        // end-of-shots and popup-close calls.
        BubbleBoard.OnBubbleEnd = OnBubbleEnd;
        LosePopupShowScript.OnCloseDialog = LoseGame;
        game.OnRemainShootChange += (int shots) =>
        {
            if (shots > 0)
            {
                loseShown = false;
            }
        };
        _bubbleBoard.InitBubbleBoard();
        AudioHelper.PlayMusic(BaseManager.GetInstance().gameMusic);
    }

    void Update()
    {
        // Until loading is done, nothing else runs, including input.
        if (!gameStarted)
        {
            if (_bubbleBoard.isDoneLoading())
            {
                StartGame();
            }
            return;
        }
        if (gameEnded)
        {
            return;
        }
        if (!firstWindowShown && shootController.GetLoadedBubble() != null)
        {
            firstWindowShown = true;
            OnFirstWindow();
        }
        // Runs even while paused so that boardCount stays current and a drop during the pause is
        // not counted twice.
        UpdateBullets();
        if (gamePaused)
        {
            return;
        }
        HandleTouch();
    }

    private void StartGame()
    {
        // For example, 4 gems on the board gives a target of 4.
        int gems = _bubbleBoard.getBubbleList().FindAll(h => h.TheBubble is Gem).Count;
        // With no gems the target is never reached, so the board must be cleared.
        game.RequiredGems = gems > 0 ? gems : int.MaxValue;
        game.StartLevel();
        // Baseline for UpdateBullets, so the first frame does not see a shrink.
        boardCount = _bubbleBoard.getBubbleList().Count;
        gameStarted = true;
        AnalyticsManager.Instance.LogLevelStart(GlobalData.GetCurrentLevel());
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxReadyGo);
    }

    /// <summary>
    /// Plain bullets whose colour left the board are recoloured; special or powered ones are kept.
    /// </summary>
    private void UpdateBullets()
    {
        int count = _bubbleBoard.getBubbleList().Count;
        BubbleHolder loaded = shootController.GetLoadedBubble();
        BubbleHolder waiting = shootController._waitingBubble;
        // For example, the board going from 40 to 37 holders triggers a recolour, but only when
        // the bullets are plain and no power is selected.
        if (count < boardCount && loaded != null && loaded.IsNormal() && (waiting == null || waiting.IsNormal())
            && !PowerManager.Instance.IsPowerSelected)
        {
            shootController.needUpdateBullet = true;
        }
        boardCount = count;
    }

    private void HandleTouch()
    {
        bool down = Input.GetMouseButtonDown(0);
        bool up = Input.GetMouseButtonUp(0);
        if (down || up || Input.GetMouseButton(0))
        {
            touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // ScreenToWorldPoint keeps the camera's depth; z is flattened to 0 for the 2D overlap
            // test and for aiming.
            touch = new Vector3(touch.x, touch.y, 0f);
            bool inSwapArea = InSwapArea(touch);
            if (down)
            {
                // Aiming is decided only on the press, so a drag that starts in the swap area
                // never aims.
                aiming = !inSwapArea;
            }
            // Aims on the press frame and while the button is held, but not on the release frame.
            if (aiming && !up)
            {
                Aim();
            }
            if (up)
            {
                Release(inSwapArea);
            }
        }
        else if (aiming && needUpdateArrowPosition)
        {
            Aim();
        }
        needUpdateArrowPosition = false;
    }

    private bool InSwapArea(Vector3 point)
    {
        // OverlapPoint returns a single collider, so another collider over the point hides the
        // swap area; an inactive area never counts.
        return swapBubbleArea != null && swapBubbleArea.gameObject.activeSelf && Physics2D.OverlapPoint(point) == swapBubbleArea;
    }

    private void Aim()
    {
        if (CanAimAt(touch))
        {
            _shootArrow.ChangePosition(touch, shootController.GetLoadedPosition());
            dwarf.ChangeDirection(touch);
        }
        else
        {
            _shootArrow.Hide();
        }
    }

    private bool CanAimAt(Vector3 point)
    {
        // The target must lie more than 0.2 units above the loaded bullet; with the bullet at y
        // -4, a touch at -3.9 is rejected and one at -3.7 is accepted.
        return shootController.GetLoadedBubble() != null && point.y > shootController.GetLoadedPosition().y + 0.2f;
    }

    private void Release(bool inSwapArea)
    {
        _shootArrow.Hide();
        // Swaps only when the press started inside the area and the release also ends there.
        if (inSwapArea && !aiming)
        {
            shootController.Swap();
            OnClickSwapArea();
        }
        else if (aiming && CanAimAt(touch))
        {
            // Whether a power was selected is read before the shot, since ShootBubble may change
            // it; if a powered shot leaves no bullet loaded, the power bubble is disabled.
            bool power = PowerManager.Instance.IsPowerSelected;
            shootController.ShootBubble(touch);
            if (power && shootController.GetLoadedBubble() == null)
            {
                PowerManager.Instance.DisabledBubble();
            }
        }
        else
        {
            // A release too low to shoot turns the dwarf back to its rest direction.
            dwarf.ResetDirection();
        }
        aiming = false;
    }

    /// <summary>
    /// Shots left, counting one still in flight.
    /// </summary>
    public bool HasAnyChance()
    {
        return game.RemainShoot > 0 || shootController._flyingBubbles.Count > 0;
    }

    /// <summary>
    /// Shots ran out with bubbles left: offer more shots first.
    /// </summary>
    private void OnBubbleEnd()
    {
        // Ignored after the game has ended and while the popup is already showing.
        if (gameEnded || loseShown)
        {
            return;
        }
        loseShown = true;
        gamePaused = true;
        _shootArrow.Hide();
        losePopup.Show();
    }

    /// <summary>
    /// The lose offer was declined.
    /// </summary>
    private void LoseGame()
    {
        // Returns if shots were added from the popup, so play continues instead of ending.
        if (gameEnded || game.RemainShoot > 0)
        {
            return;
        }
        gameEnded = true;
        int level = GlobalData.GetCurrentLevel();
        shootController.HideBullets();
        dwarf.PLayLoseAnimation();
        lose.LoseGame();
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxFailed);
        AnalyticsManager.Instance.LogLevelFail(level);
        AnalyticsManager.Instance.LogRemainedStones(level, _bubbleBoard.getBubbleList().Count);
        // Invoke calls LeaveLevel by name after leaveDelay seconds.
        Invoke("LeaveLevel", leaveDelay);
    }

    public void AnnounceVictory()
    {
        if (gameEnded)
        {
            return;
        }
        gameEnded = true;
        levelWon = true;
        int level = GlobalData.GetCurrentLevel();
        shootController.HideBullets();
        _shootArrow.Hide();
        dwarf.PLayWinAnimation();
        AudioHelper.CreatePlayAudioObject(BaseManager.GetInstance().sfxVictory);
        AnalyticsManager.Instance.LogRemainedShots(level, game.RemainShoot);
        // StarTargets are the three star scores from the level file's first line.
        game.CalculateResults(GlobalData.LoadLevelData().StarTargets);
        Invoke("LeaveLevel", leaveDelay);
    }

    public void LeaveLevel()
    {
        Navigate.Back(Navigate.LevelScreen);
    }
}
