using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level map: sets up the gates and segments, unlocks the level after a win, and starts a level
/// from the play dialog.
/// </summary>
public class LevelSelectController : MonoBehaviour
{
    public static int NewUnlockedLevel = 0;
    public static bool needUpdateMoveSquirrelIcon = false;

    private static LevelSelectController instance;
    private static int queuedLevel = 1;
    private const float DOWNLOAD_WAIT_SECONDS = 10f;

    public GatesScript[] gates;
    public BranchPairSetup[] branches;
    public TPDialog playDialog;
    public Text playLevelText;
    public TPDialog livesDialog;

    private int selectedLevel = 1;
    private bool isStarting = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (!PlayerPrefs.HasKey("GateData"))
        {
            GatePrefs.GatesInit(gates);
        }
        for (int i = 0; i < gates.Length; i++)
        {
            GateData gate = GatePrefs.GetCurrentGate(i + 1);
            gates[i].currentIndex = gate.Number;
            gates[i].state = gate.State;
            gates[i].Init(LevelPrefs.LevelList.Count, AchievementsPrefs.TotalStars(), gate.Number, gate.State == GatesScript.COMPLETED);
        }
        // Set by Game when the last unlocked level was won.
        if (NewUnlockedLevel > LevelPrefs.LevelList.Count)
        {
            LevelPrefs.NextLvlInit();
        }
        NewUnlockedLevel = 0;
        ImmortalLives.Instance.CheckLevel(() => Debug.Log("Unlimited lives for a milestone level"));
        UpdateMap();

        NotificationManager.Instance.RunAchievementNotifications();
        NotificationManager.Instance.ClosestAchievementNotification();
        AchievementsItemScript.OnUpdateCountAchievement();
        AnalyticsManager.Instance.LogScreen("LevelSelect");
    }

    void Update()
    {
        if (needUpdateMoveSquirrelIcon)
        {
            UpdateMap();
        }
    }

    private void UpdateMap()
    {
        needUpdateMoveSquirrelIcon = false;
        foreach (BranchPairSetup branch in branches)
        {
            branch.UpdateIcons();
            branch.SetTheifDwarfPosition();
        }
    }

    public static void ShowPlayDialog(int level)
    {
        instance.selectedLevel = level;
        instance.playLevelText.text = "LEVEL " + level;
        instance.playDialog.ShowDialog();
    }

    /// <summary>
    /// The level queued to play next; never past the last unlocked one.
    /// </summary>
    public static void UpdateQueuedLevel(int level)
    {
        queuedLevel = Mathf.Min(level, LevelPrefs.LevelList.Count);
    }

    /// <summary>
    /// Play button of the play dialog.
    /// </summary>
    public void _Play()
    {
        if (LifeManager.instance.getCurrentLife() <= 0 && ImmortalLives.Instance.ShouldDie())
        {
            livesDialog.ShowDialog();
            return;
        }
        if (!isStarting)
        {
            isStarting = true;
            StartCoroutine(PlayLevel(selectedLevel));
        }
    }

    /// <summary>
    /// A newer version of the level is downloaded first, waiting at most DOWNLOAD_WAIT_SECONDS.
    /// </summary>
    private IEnumerator PlayLevel(int level)
    {
        PlatformManager.Instance.CheckLevel(level);
        float waited = 0;
        while (PlatformManager.Instance.isDownloadActive && waited < DOWNLOAD_WAIT_SECONDS)
        {
            waited += Time.deltaTime;
            yield return null;
        }
        GlobalData.SetCurrentLevel(level);
        Navigate.Gameplay();
    }
}
