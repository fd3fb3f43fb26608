/*
 * Links the HUD buttons to the power and shop logic and keeps the score, shots and gems texts
 * current. Start gives every button its click handler, listens for god meters becoming FULL and
 * subscribes the texts to Game and GameplayController events. A click uses a held power through
 * PowerManager, or else pauses play and opens the buy dialog with a callback that runs after the
 * purchase. The +10 stones button follows the same pattern against the credits inventory.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game HUD: score, shots and gems, the god meters and booster buttons, +10 stones.
/// </summary>
public class GameHUDComponent : MonoBehaviour
{
    public Game game;
    public GameplayController gameplayController;
    public PowerManager powerManager;
    /// <summary>
    /// FindButton returns the first button in this array whose type matches, so each type should
    /// appear only once.
    /// </summary>
    public PowerUpButton[] buttons;
    public PlusTenStones plusTenStones;
    public PowerUpDialog powerUpDialog;
    public Text scoreText;
    public Text shotsText;
    public Text gemsText;

    /// <summary>
    /// A power or booster was used; AllGodArrow for the hammer; OnGodScaleFull when a god meter fills.
    /// </summary>
    public event Action OnUsedArrow = delegate { };
    public event Action AllGodArrow = delegate { };
    public event Action OnGodScaleFull = delegate { };

    void Start()
    {
        foreach (PowerUpButton button in buttons)
        {
            button.OnButtonClick = OnButtonClick;
            GodButton god = button as GodButton;
            if (god != null)
            {
                // Only god buttons get this listener, and it fires the event on every change into
                // FULL.
                god.OnStateChange += (GodButton.State state) =>
                {
                    if (state == GodButton.State.FULL)
                    {
                        OnGodScaleFull();
                    }
                };
            }
        }
        plusTenStones.OnButtonClick = OnPlusTenStones;
        game.OnUpdate += UpdateTexts;
        // The shots text follows each change directly; score and gems wait for Game's OnUpdate or
        // the first window.
        game.OnRemainShootChange += (int shots) => shotsText.text = shots.ToString();
        gameplayController.OnFirstWindow += UpdateTexts;
    }

    public PowerUpButton FindButton(int type)
    {
        foreach (PowerUpButton button in buttons)
        {
            if (button.GetPowerUpType() == type)
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Only booster buttons have counters; for a god button the cast gives null and nothing is
    /// refreshed.
    /// </summary>
    public void UpdateCounter(PowerType type)
    {
        BoosterButton button = FindButton((int)type) as BoosterButton;
        if (button != null)
        {
            button.Refresh();
        }
    }

    /// <summary>
    /// Uses the power when there is one and the dwarf holds a bullet; else offers to buy it.
    /// </summary>
    public void OnButtonClick(int type)
    {
        PowerUpButton button = FindButton(type);
        // The click is ignored after the game ends, while a power is already selected, when aim is
        // already on or when an extra swap is already active.
        if (gameplayController.gameEnded || powerManager.IsPowerSelected
            || (type == (int)PowerType.AIM && gameplayController._shootArrow.isAim)
            || (type == (int)PowerType.SWAP && powerManager.shoot.IsExtraSwapEnabled))
        {
            return;
        }
        if (button.IsAvaiable())
        {
            // A held power that cannot be used right now is neither spent nor offered for sale;
            // the click simply does nothing.
            if (powerManager.CanUsePower())
            {
                powerManager.SelectPower((PowerType)type);
                button.TakeOne();
                OnUsedArrow();
                if (type == (int)PowerType.HAMMER)
                {
                    AllGodArrow();
                }
            }
            return;
        }
        // Play is paused before the dialog opens; Refresh is the callback so that the counter
        // shows the bought amount.
        gameplayController.gamePaused = true;
        powerUpDialog.Init((PowerType)type, button.Refresh);
    }

    /// <summary>
    /// +10 stones from the inventory, or bought with coins when there is none.
    /// </summary>
    public void OnPlusTenStones(int type)
    {
        Power bag = Power.Get(type);
        if (CreditsManager.Instance.GetItemBalance(bag) > 0)
        {
            CreditsManager.Instance.TakeOne(bag);
            plusTenStones.AddTenStones();
            return;
        }
        gameplayController.gamePaused = true;
        // After a purchase the callback spends one bag from the new balance and adds the stones,
        // just like the inventory path above.
        powerUpDialog.Init(bag.Type, () =>
        {
            CreditsManager.Instance.TakeOne(bag);
            plusTenStones.AddTenStones();
        });
    }

    private void UpdateTexts()
    {
        scoreText.text = game.Score.ToString();
        shotsText.text = game.RemainShoot.ToString();
        // RequiredGems is int.MaxValue only on levels without gems, so the text is blanked; with 3
        // of 5 gems collected it shows "3/5".
        gemsText.text = game.RequiredGems == int.MaxValue ? string.Empty : game.CollectedGems + "/" + game.RequiredGems;
    }
}
