using UnityEngine;
using DG.Tweening;

public class OnGodScaleFullArrowTutorial : BaseArrowTutorial
{
    [SerializeField]
    private Transform arrow;

    public int type;
    Canvas canvas;
    UnityEngine.UI.GraphicRaycaster raycaster;

    public override void StartTutorial(TutorialController tutorialController)
    {
        tutorialController.gameHUDComponent.OnGodScaleFull += OnTutorialStart;
        base.StartTutorial(tutorialController);
    }

    void Start()
    {
        tutorialController.gameHUDComponent.OnUsedArrow += RemoveRycaster;
    }

    /// <summary>
    /// Shown once when the god scale fills; the handler is removed so a later fill does not show it
    /// again.
    /// </summary>
    public override void ShowArrowTutorial()
    {
        tutorialController.gameHUDComponent.OnGodScaleFull -= OnTutorialStart;
        tutorialController.gameplayController.gamePaused = true;
        arrow.DOLocalMoveX(50, 1f).SetLoops(-1, LoopType.Yoyo);
        AddCanvas(type, ref canvas, ref raycaster);
    }

    /// <summary>
    /// Resumes play and lowers the button once the HUD reports the arrow was used, then removes
    /// this tutorial; a power used before the hint was shown leaves it waiting for the next one.
    /// </summary>
    void RemoveRycaster()
    {
        if (canvas == null)
        {
            return;
        }
        tutorialController.gameHUDComponent.OnUsedArrow -= RemoveRycaster;
        tutorialController.gameplayController.gamePaused = false;
        canvas.overrideSorting = false;
        Destroy(gameObject);
    }
}
