using UnityEngine;

/// <summary>
/// Starts the tutorials of the level being played and hands out its tutorial gift.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public GameplayController gameplayController;
    public ShootController shootController;
    public GameHUDComponent gameHUDComponent;
    public HammerButton hammerButton;
    public BaseTutorial[] tutorials;
    public AddPowerUpInTutorial powerUpGift;

    void Start()
    {
        int level = GlobalData.GetCurrentLevel();
        foreach (BaseTutorial tutorial in tutorials)
        {
            if (tutorial.level == level)
            {
                tutorial.StartTutorial(this);
            }
        }
        gameplayController.OnFirstWindow += powerUpGift.AddPowerUpTutorial;
    }
}
