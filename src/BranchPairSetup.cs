using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One segment of the map: its level icons (a lock, or the stars won, from LevelPrefs) and the
/// player marker on the last unlocked level.
/// </summary>
public class BranchPairSetup : MonoBehaviour
{
    public int firstLevel = 1;
    public Image[] levelIcons;
    public Sprite lockedSprite;
    /// <summary>
    /// By stars won, 0 to 3.
    /// </summary>
    public Sprite[] starSprites;
    public Transform theifDwarf;

    /// <summary>
    /// Nothing is cached: the segments read LevelPrefs each time.
    /// </summary>
    public static void ResetAllValue()
    {
    }

    public void UpdateIcons()
    {
        for (int i = 0; i < levelIcons.Length; i++)
        {
            LevelData level = LevelPrefs.GetLevel(firstLevel + i);
            levelIcons[i].sprite = level == null ? lockedSprite : starSprites[level.Stars];
        }
    }

    /// <summary>
    /// The marker shows only on the segment holding the last unlocked level.
    /// </summary>
    public void SetTheifDwarfPosition()
    {
        int index = LevelPrefs.LevelList.Count - firstLevel;
        bool isHere = index >= 0 && index < levelIcons.Length;
        theifDwarf.gameObject.SetActive(isHere);
        if (isHere)
        {
            theifDwarf.position = levelIcons[index].transform.position;
        }
    }

    /// <summary>
    /// Level icon button; locked levels do nothing.
    /// </summary>
    public void _OnLevelClick(int index)
    {
        int level = firstLevel + index;
        if (LevelPrefs.GetLevel(level) != null)
        {
            LevelSelectController.ShowPlayDialog(level);
        }
    }
}
