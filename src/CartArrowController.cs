/*
 * Arrow hint for the cart's swap button, shown on the first gameplay window. After the action it
 * waits 0.1 s, pauses play, enables the swap area and raises the switch button and counter above
 * the overlay. A click on the swap area, caught in Update or reported by OnClickSwapArea, ends the
 * hint: ResetOrdering resumes play, restores sorting and destroys the hint, and the Update path
 * also swaps bubbles through ShootController.
 */
using UnityEngine;
using DG.Tweening;

public class CartArrowController : BaseArrowTutorial
{
    [SerializeField]
    private Transform arrow;
    private GameObject switchButton;

    private GameObject textCounter;

    public override void StartTutorial(TutorialController tutorialController)
    {
        tutorialController.gameplayController.OnFirstWindow += OnTutorialStart;
        base.StartTutorial(tutorialController);
    }

    void Start()
    {
        // Needs tutorialController set by StartTutorial before Unity calls Start, since both cart
        // children are found through it by name.
        switchButton = tutorialController.shootController.transform.FindChild("Cart").FindChild("switch_btn_bg").gameObject;
        textCounter = tutorialController.shootController.transform.FindChild("Cart").FindChild("CounterText").gameObject;
        tutorialController.gameplayController.OnClickSwapArea += ResetOrdering;
    }
    public override void ShowArrowTutorial()
    {
        Invoke("ActivateArrow", 0.1f);
    }

    void ActivateArrow()
    {
        tutorialController.gameplayController.OnFirstWindow -= OnTutorialStart;
        tutorialController.gameplayController.gamePaused = true;
        tutorialController.gameplayController.swapBubbleArea.gameObject.SetActive(true);
        // Bounces the arrow back and forth between its start x and 50 every second, with no end to
        // the loop count.
        arrow.DOLocalMoveX(50f, 1f).SetLoops(-1, LoopType.Yoyo);
        switchButton.GetComponent<SpriteRenderer>().sortingOrder = 11;
        // ResetOrdering later sets this to 1 rather than taking the 11 back off.
        textCounter.GetComponent<Canvas>().sortingOrder += 11;
    }

    void Update()
    {
        // Clicks are handled only while the second child is active, so the child order in the
        // hierarchy matters.
        if (transform.GetChild(1).gameObject.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Assigning to Vector2 drops the z of the world point, so OverlapPoint tests the
                // 2D position under the pointer.
                Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D col = Physics2D.OverlapPoint(position);
                if (col != null && col.gameObject.name.Equals("SwapBubbleArea"))
                {
                    tutorialController.shootController.Swap();
                    ResetOrdering();
                }
            }
        }
    }

    /// <summary>
    /// Runs once, from the click above or from OnClickSwapArea, and stops listening to the swap area.
    /// </summary>
    void ResetOrdering()
    {
        tutorialController.gameplayController.OnClickSwapArea -= ResetOrdering;
        tutorialController.gameplayController.gamePaused = false;
        switchButton.GetComponent<SpriteRenderer>().sortingOrder = 1;
        textCounter.GetComponent<Canvas>().sortingOrder = 1;
        Destroy(gameObject);
    }
}
