using UnityEngine;

/// <summary>
/// this class tries to determine the best initial quality setting for the user based on their hardwares specs
/// </summary>
public class GameQuality : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // systemMemorySize is in megabytes; under 900 picks quality index 0.
        if (SystemInfo.systemMemorySize < 900)
        {
            SetQualityLevel(0);
        }
        else
        {
            SetQualityLevel(1);
        }
    }
    void SetQualityLevel(int quality)
    {
        // Avoids reapplying a level that is already active.
        if (QualitySettings.GetQualityLevel() != quality)
        {
            QualitySettings.SetQualityLevel(quality);
        }
    }
}
