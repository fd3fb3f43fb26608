/*
 * Arrow hint shown on the first gameplay window. 0.1 s after the action it pauses play and lifts
 * the HUD button chosen by type. When the HUD raises OnUsedArrow, it resumes play, drops the
 * button's override sorting and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class OnLevelStartArrowTutorial : BaseArrowTutorial
{
    [SerializeField]
    private Transform arrow;

    public int type;

    Canvas canvas;
    UnityEngine.UI.GraphicRaycaster raycaster;

    public override void StartTutorial(TutorialController tutorialController)
    {
        tutorialController.gameplayController.OnFirstWindow += OnTutorialStart;
        base.StartTutorial(tutorialController);
    }

    void Start()
    {
        tutorialController.gameHUDComponent.OnUsedArrow += RemoveRycaster;
    }

    public override void ShowArrowTutorial()
    {
        Invoke("ActivateArrow", 0.1f);
    }

    void ActivateArrow()
    {
        tutorialController.gameplayController.OnFirstWindow -= OnTutorialStart;
        tutorialController.gameplayController.gamePaused = true;
        arrow.DOLocalMoveX(50, 1f).SetLoops(-1, LoopType.Yoyo);
        AddCanvas(type, ref canvas, ref raycaster);
    }

    void RemoveRycaster()
    {
        tutorialController.gameplayController.gamePaused = false;
        // With overrideSorting off the button draws in its parent canvas order again; the added
        // Canvas and raycaster remain on the button.
        canvas.overrideSorting = false;
        tutorialController.gameHUDComponent.OnUsedArrow -= RemoveRycaster;
        Destroy(gameObject);
    }
}
