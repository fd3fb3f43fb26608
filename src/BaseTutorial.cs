using UnityEngine;

/// <summary>
/// A level's tutorial. Child 0 is its window (with the button that calls DoAction), child 1 its
/// arrow part. The object stays inactive unless its level is played.
/// </summary>
public class BaseTutorial : MonoBehaviour
{
    public int level;
    [System.NonSerialized]
    public TutorialController tutorialController;

    public virtual void StartTutorial(TutorialController tutorialController)
    {
        this.tutorialController = tutorialController;
        gameObject.SetActive(true);
    }

    public virtual void DoAction()
    {
        transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// The window pauses play while it is up.
    /// </summary>
    public void Show()
    {
        tutorialController.gameplayController.gamePaused = true;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void Hide()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        tutorialController.gameplayController.gamePaused = false;
    }
}
