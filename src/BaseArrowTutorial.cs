/*
 * Base for arrow hints: DoAction hides the tutorial's own view and hands over to
 * ShowArrowTutorial, which subclasses override to point at a HUD element.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseArrowTutorial : BaseTutorial
{
    public override void StartTutorial(TutorialController tutorialController)
    {
        base.StartTutorial(tutorialController);
    }

    public virtual void OnTutorialStart()
    {
        Show();
    }

    public override void DoAction()
    {
        base.DoAction();
        Hide();
        ShowArrowTutorial();
    }

    public virtual void ShowArrowTutorial()
    {
    }

    /// <summary>
    /// Lifts the HUD button of the given type by giving it its own sorting Canvas, 15 above its
    /// current order, plus a raycaster so it still takes clicks; both come back by ref for later
    /// cleanup.
    /// </summary>
    protected void AddCanvas(int type, ref Canvas canvas, ref GraphicRaycaster raycaster)
    {
        canvas = tutorialController.gameHUDComponent.FindButton(type).gameObject.AddComponent<Canvas>();
        raycaster = tutorialController.gameHUDComponent.FindButton(type).gameObject.AddComponent<GraphicRaycaster>();
        canvas.overrideSorting = true;
        canvas.sortingOrder += 15;
    }
}
