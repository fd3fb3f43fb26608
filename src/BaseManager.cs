/*
 * Keeps one persistent component that holds the game's music and sound-effect clips and a fade
 * animation clip, all assigned in the inspector and reached through a static instance. The first
 * copy to be enabled claims the static slot and survives scene loads, and GetInstance returns that
 * copy to callers.
 */
using UnityEngine;




public class BaseManager : MonoBehaviour
{
    //
    // Singleton
    //
    public static BaseManager instance = null;

    //
    // Music
    //
    public AudioClip menuMusic;
    public static GameObject globalMenuMusic;
    public AudioClip gameMusic;
    public static GameObject globalGameMusic;
    /// <summary>
    /// Shared by every instance; starts at 1.0, which is full volume for background music.
    /// </summary>
    public static float musicVolume = 1.0f; //BG music loudness

    public AnimationClip fadeClip;

    //Sounds
    public AudioClip sfxSwap;
    public AudioClip sfxTouched;
    public AudioClip sfxStonePoped;
    public AudioClip sfxReadyGo;
    public AudioClip sfxVictory;
    public AudioClip sfxFailed;
    public AudioClip[] sfxThrows;
    public AudioClip sfxTreasurePoped;
    public AudioClip sfxAbilityFull;
    public AudioClip[] sfxScoreGiven;
    public AudioClip sfxButtonClick;
    public AudioClip sfxWindowPopupSlide;
    public AudioClip sfxAbilityActivate;
    public AudioClip sfxBlueGod;
    public AudioClip sfxRedGod;
    public AudioClip sfxYellowGod;
    public AudioClip sfxGreenGod;
    public AudioClip sfxCyanGod;
    public AudioClip sfxHammerStrike;
    public AudioClip sfxHammerHitWave;
    public AudioClip sfxScoreCounter;
    public AudioClip sfxStoneShoot;
    public AudioClip sfxChargeHummer;
    public AudioClip sfxDwarfHahaha;
    public AudioClip sfxFacepalm;
    public AudioClip sfxTreasureChest;
    public AudioClip sfxConfetti;
    public AudioClip sfxOpenGate;
    public AudioClip sfxPurchaseAndRewardClaimed;
    public AudioClip sfxWinWindow;
    public AudioClip sfxLoseWondow;
    public AudioClip sfxWarningHorn;
    public AudioClip sfxChainsBreak;
    public AudioClip sfxDeathExplosion;
    public AudioClip sfxDeathStone;
    public AudioClip sfxHydraAttack;
    public AudioClip sfxHydraSuck;
    public AudioClip sfxGift;


    //
    // Initial configuration
    //
    void OnEnable()
    {
        //
        // Get instance
        //
        if (instance == null)
        {
            // Only the first enabled copy is stored; a later copy leaves the existing instance in
            // place.
            instance = this;
            // Keeps this object alive when a new scene loads, so the clips stay reachable.
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Returns null until some copy has been enabled.
    /// </summary>
    public static BaseManager GetInstance()
    {
        return instance;
    }

}
