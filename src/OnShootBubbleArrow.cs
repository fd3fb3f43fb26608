/*
 * Counts bubble shots and, 0.7 seconds after the tenth, starts a tutorial that pauses play,
 * bounces one arrow and hands type to AddCanvas. The next power used unpauses play, resets sorting
 * and destroys this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class OnShootBubbleArrow : BaseArrowTutorial
{
	[SerializeField]
	private Transform arrow;

	private int counter;

	public int type;

	private Canvas canvas;

	private GraphicRaycaster raycaster;

	public override void StartTutorial(TutorialController tutorialController)
	{
		tutorialController.shootController.OnBubbleShoot += Counter;
		base.StartTutorial(tutorialController);
	}

	private void Counter()
	{
		counter++;
		// Equality fires once: shots eleven onward pass it by, even before ShowArrowTutorial
		// unhooks Counter.
		if (counter == 10)
		{
			// OnTutorialStart is looked up by name, so renaming it stops the hint.
			Invoke("OnTutorialStart", 0.7f);
		}
	}

	private void Start()
	{
		tutorialController.gameHUDComponent.OnUsedArrow += RemoveRycaster;
	}

	public override void ShowArrowTutorial()
	{
		tutorialController.shootController.OnBubbleShoot -= Counter;
		tutorialController.gameplayController.gamePaused = true;
		arrow.DOLocalMoveX(50f, 1f).SetLoops(-1, LoopType.Yoyo);
		AddCanvas(type, ref canvas, ref raycaster);
	}

	private void RemoveRycaster()
	{
		// A power used before the hint was shown leaves it waiting for the next one.
		if (canvas == null)
		{
			return;
		}
		tutorialController.gameHUDComponent.OnUsedArrow -= RemoveRycaster;
		tutorialController.gameplayController.gamePaused = false;
		canvas.overrideSorting = false;
		Object.Destroy(base.gameObject);
	}
}
