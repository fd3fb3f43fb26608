/*
 * On wake, shows the background sprite loaded for the current level's stage.
 */
using UnityEngine;

public class UpdateBackGround : MonoBehaviour {
    public SpriteRenderer spriteRender;
    private static readonly int levelsPerStage = 25;

    private void Awake() {
	Init();	
    }

    public void Init() {

	// Levels 1 to 25 give stage 1, level 26 gives stage 2.
	int stageNum = (GlobalData.GetCurrentLevel()-1) /levelsPerStage +1;
	
	Sprite bgSprite = Resources.Load<Sprite>("GameBackground/stage_"+stageNum);
	spriteRender.sprite = bgSprite;
    }

}
