/*
 * Pauses play when the level's first window appears and shows two bouncing arrows, handing type1,
 * type2 and type3 to AddCanvas. StartTutorial hooks the first-window event, ShowArrowTutorial
 * defers ActivateArrow, and RemoveRycaster, subscribed in Start, clears the pause and sorting and
 * then destroys this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class OnLevelStartThreeArrow : BaseArrowTutorial
{
	[SerializeField]
	private Transform arrow1;

	[SerializeField]
	private Transform arrow2;

	public int type1;

	public int type2;

	public int type3;

	private Canvas canvas;

	private GraphicRaycaster raycaster;

	private Canvas canvas2;

	private GraphicRaycaster raycaster2;

	private GraphicRaycaster raycaster3;

	private Canvas canvas3 = new Canvas();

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
		// Invoke looks up ActivateArrow by its name, so renaming that method silently stops the
		// tutorial from appearing.
		Invoke("ActivateArrow", 0.1f);
	}

	private void ActivateArrow()
	{
		// Unhooking here keeps later first-window events from starting this tutorial again.
		tutorialController.gameplayController.OnFirstWindow -= base.OnTutorialStart;
		tutorialController.gameplayController.gamePaused = true;
		// The arrow tweens to local x 50 over one second and back, and a loop count of -1 repeats
		// this forever.
		arrow1.DOLocalMoveX(50f, 1f).SetLoops(-1, LoopType.Yoyo);
		arrow2.DOLocalMoveX(50f, 1f).SetLoops(-1, LoopType.Yoyo);
		// The fields go by ref so AddCanvas can store the canvas and raycaster it uses, which
		// RemoveRycaster reads later.
		AddCanvas(type1, ref canvas, ref raycaster);
		AddCanvas(type2, ref canvas2, ref raycaster2);
		AddCanvas(type3, ref canvas3, ref raycaster3);
	}

	private void RemoveRycaster()
	{
		tutorialController.gameHUDComponent.OnUsedArrow -= RemoveRycaster;
		tutorialController.gameplayController.gamePaused = false;
		canvas.overrideSorting = false;
		canvas2.overrideSorting = false;
		canvas3.overrideSorting = false;
		tutorialController.gameHUDComponent.OnUsedArrow -= RemoveRycaster;
		Object.Destroy(base.gameObject);
	}
}
