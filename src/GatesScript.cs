/*
 * Drives a level-select gate button. Init shows the star requirement and, if the gate is already
 * open, swaps in the unlocked look and disables clicks. A click shows the open-gate dialog only
 * once level lastLevelNumber is completed. Opening plays a sound, marks this gate COMPLETED in
 * GatePrefs and refreshes the level list. A coroutine then starts the gate animation and, three
 * seconds later, hands the next level to the level-select screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GatesScript : MonoBehaviour {
    public static int LOCKED = -1;
    public static int OPEN = 0;
    public static int COMPLETED = 1;
    public int lastLevelNumber;
    public int starsToContinue;
    public OpenGateScript openGateDialog;
    public BranchPairSetup branchSetup;
    public Sprite unlockedSprite;
    public int state = LOCKED;
    public int currentIndex = 1;

    public void Init(int lastCompletedLevel, int starsCount, int gateNumber, bool isOpened) {

        // gate is unlocked
        if (isOpened) {
            Open();
        }
        // Child 0 must carry a Text component; it always shows starsToContinue, whether or not the
        // gate is open.
        transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = starsToContinue.ToString();
    }

    private void Open() {
        UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
        image.sprite = unlockedSprite;
        image.raycastTarget = false;
        GetComponent<UnityEngine.UI.Button>().enabled = false;
        // Child 1 is hidden once open, so an opened gate needs at least two children.
        transform.GetChild(1).gameObject.SetActive(false);
    }

    public void _OnClicked() {
    LevelData level = LevelPrefs.GetLevel(lastLevelNumber);

        if (level != null && level.Completed) {
            openGateDialog.Show(this);
        }

    }

    public void OpenGatesWithDelay(float delay) {
        AudioHelper.CreatePlayAudioObject( BaseManager.GetInstance().sfxOpenGate );
        OpenFirstNextLevel();

        //update level list
        LevelPrefs.NextLvlInit();
        StartCoroutine(OpenGatesWithDelayCoroutine(delay));
    }

    public void OpenGate( float delay = 0f ) {
        AudioHelper.CreatePlayAudioObject( BaseManager.GetInstance().sfxOpenGate );
        OpenFirstNextLevel();

        //update level list
        LevelPrefs.NextLvlInit();
        StartCoroutine(OpenGatesWithDelayCoroutine(delay));
    }

    private IEnumerator OpenGatesWithDelayCoroutine(float delay) {
        branchSetup.SetTheifDwarfPosition();
        yield return new WaitForSeconds(delay);
        GetComponent<Animator>().enabled = true;
        GetComponent<UnityEngine.UI.Button>().enabled = false;
        yield return new WaitForSeconds(3);
        // The newly unlocked level is the one after the gate's last level, e.g. lastLevelNumber 20
        // gives 21, while the play dialog receives the level list's count.
        LevelSelectController.NewUnlockedLevel = lastLevelNumber + 1;
        int lastLevel = LevelPrefs.LevelList.Count;
        LevelSelectController.ShowPlayDialog(lastLevel);

        BranchPairSetup.ResetAllValue();
        branchSetup.UpdateIcons();
        LevelSelectController.needUpdateMoveSquirrelIcon = true;
    }
    private void OpenFirstNextLevel() {
        SocialManager.GetInstance().PublishStageCompletion();
        state = COMPLETED;

        // currentIndex picks which stored gate record gets the COMPLETED state before the whole
        // gate list is saved.
        GateData gate = GatePrefs.GetCurrentGate(currentIndex);
        gate.State = state;
        GatePrefs.SaveGateList();
    }
}
