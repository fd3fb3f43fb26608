/*
 * Decides when to raise the rate-us prompt through OnTimeRateUs: after a stored remind-later timer
 * runs out, or when the level list holds exactly eleven entries and the level fetched with
 * LEVEL_SHOW is completed.
 */
using System;
using UnityEngine;

public class RateUsScript : BasePrefs {
	const string REMIND_KEY = "REMIND_DATE";
	const double REMIND_TIME = 2;
	const int LEVEL_SHOW = 10;

	/// <summary>
	/// Starts as an empty delegate so Show can invoke it with no subscribers.
	/// </summary>
	public static Action OnTimeRateUs = ()=>{};

	TimeTrigger trigger = new TimeTrigger(REMIND_KEY);

	static RateUsScript _instance;
	public static RateUsScript Instance {
		get {
			if (_instance == null) {
				_instance = new RateUsScript();
			}
			return _instance;
		}
	}

	public void SetTimeToRemindLater() {
		trigger.AddDays(REMIND_TIME);
	}

	public void Show() {
		if (PlayerPrefs.HasKey(REMIND_KEY)) {
			if (!trigger.HasTimer()) {
				OnTimeRateUs();
				
				// Removing the key makes a remind-later prompt fire only once, and later calls
				// fall through to the level check.
				PlayerPrefs.DeleteKey(REMIND_KEY);
			}
		}
		else {
			var lvl = LevelPrefs.GetLevel(LEVEL_SHOW);
			// With LEVEL_SHOW at 10, this needs exactly 11 levels, so it stops firing once the
			// list grows.
			if (LevelPrefs.LevelList.Count == LEVEL_SHOW + 1 && lvl.Completed) {
				OnTimeRateUs();
			}
		}
	}

	public bool isRateUsHasKey() {
        return PlayerPrefs.HasKey(REMIND_KEY);
    }
}
