/*
 * Arrow hint for a HUD button, shown when the hammer button raises OnAllGodShow. It pauses play,
 * starts the arrow bounce and lifts the button of the configured type with AddCanvas. When the HUD
 * raises AllGodArrow, RemoveRycaster resumes play, turns off the button's override sorting and
 * destroys the hint.
 */
using UnityEngine;
using DG.Tweening;

public class OnAllGodArrowTutorial : BaseArrowTutorial
{
    [SerializeField]
    private Transform arrow;

    public int type;

    Canvas canvas;
    UnityEngine.UI.GraphicRaycaster raycaster;

    public override void StartTutorial(TutorialController tutorialController)
    {
        tutorialController.hammerButton.OnAllGodShow += OnTutorialStart;
        base.StartTutorial(tutorialController);
    }

    void Start()
    {
        tutorialController.gameHUDComponent.AllGodArrow += RemoveRycaster;
    }

    public override void ShowArrowTutorial()
    {
        tutorialController.hammerButton.OnAllGodShow -= OnTutorialStart;
        tutorialController.gameplayController.gamePaused = true;
        arrow.DOLocalMoveX(50, 1f).SetLoops(-1, LoopType.Yoyo);
        AddCanvas(type, ref canvas, ref raycaster);
    }

    void RemoveRycaster()
    {
        tutorialController.gameHUDComponent.AllGodArrow -= RemoveRycaster;
        tutorialController.gameplayController.gamePaused = false;
        canvas.overrideSorting = false;
        Destroy(gameObject);
    }
}
