/*
 * Runs the same flow with two highlighted items: pause on the level's first window, two bouncing
 * arrows, then on the first power used, unpause, drop the sorting override on both canvases and
 * destroy the tutorial object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class OnLevelStartTwoArrow : BaseArrowTutorial
{
	[SerializeField]
	private Transform arrow1;

	[SerializeField]
	private Transform arrow2;

	public int type1;

	public int type2;

	private Canvas canvas;

	private GraphicRaycaster raycaster;

	private Canvas canvas2;

	private GraphicRaycaster raycaster2;

	public override void StartTutorial(TutorialController tutorialController)
	{
		tutorialController.gameplayController.OnFirstWindow += base.OnTutorialStart;
		base.StartTutorial(tutorialController);
	}

	private void Start()
	{
		tutorialController.gameHUDComponent.OnUsedArrow += RemoveRycaster;
	}

	public override void ShowArrowTutorial()
	{
		// ActivateArrow is found by name, so a rename breaks this call without a compile error.
		Invoke("ActivateArrow", 0.1f);
	}

	private void ActivateArrow()
	{
		tutorialController.gameplayController.OnFirstWindow -= base.OnTutorialStart;
		tutorialController.gameplayController.gamePaused = true;
		arrow1.DOLocalMoveX(50f, 1f).SetLoops(-1, LoopType.Yoyo);
		arrow2.DOLocalMoveX(50f, 1f).SetLoops(-1, LoopType.Yoyo);
		AddCanvas(type1, ref canvas, ref raycaster);
		AddCanvas(type2, ref canvas2, ref raycaster2);
	}

	private void RemoveRycaster()
	{
		tutorialController.gameplayController.gamePaused = false;
		// Turning overrideSorting off returns each item to its parent canvas order, so both fields
		// must already be filled by ActivateArrow.
		canvas.overrideSorting = false;
		canvas2.overrideSorting = false;
		tutorialController.gameHUDComponent.OnUsedArrow -= RemoveRycaster;
		// The handler is removed before destroying, so the HUD event no longer calls into a
		// destroyed object.
		Object.Destroy(base.gameObject);
	}
}
