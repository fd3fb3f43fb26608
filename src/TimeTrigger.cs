/*
 * Tracks a deadline kept under one preferences key as a DateTime's binary form written as text.
 * The constructor loads it, falling back to zero; the Add methods and SaveTime update field and
 * storage together, and the other methods compare the field with the local clock.
 */
using System;
using UnityEngine;

public class TimeTrigger : BasePrefs
{
    private string key;
    private DateTime respawnTime;

    public TimeTrigger(string key)
    {
        this.key = key;
        long savedTime;
        // Unparsable text is removed so the key no longer counts for HasTimer.
        if (!long.TryParse(Get<string>(key), out savedTime))
        {
            // Invalid Long
            PlayerPrefs.DeleteKey(key);
            savedTime = 0;
        }
        respawnTime = DateTime.FromBinary(savedTime);
    }

    public TimeSpan TimeToAction()
    {
        DateTime currentDate = DateTime.Now;
        // Positive while the deadline is ahead; TimeToRespawn returns the opposite sign.
        TimeSpan difference = respawnTime.Subtract(currentDate);
        return difference;

    }

    public TimeSpan TimeToRespawn()
    {
        DateTime currentDate = DateTime.Now;
        TimeSpan difference =  currentDate.Subtract(respawnTime);
        return difference;

    }

    public void AddMinutes(double minutes) {
	SaveTime(DateTime.Now.AddMinutes(minutes));
    }

    public void AddHours(double hours) {
	SaveTime(DateTime.Now.AddHours(hours));
    }

    public void AddDays(double days) {
	SaveTime(DateTime.Now.AddDays(days));
    }

    public void SaveTime(DateTime time) {
	respawnTime = time;
	Set<string>(key, respawnTime.ToBinary().ToString());
    }

    public DateTime GetTime() {
	long savedTime = Convert.ToInt64((Get<string>(key)));
	return DateTime.FromBinary(savedTime);
    }

    public bool HasTimer() {
	if (!PlayerPrefs.HasKey(key)) {
	    return false;
	}
	TimeSpan timeFromStart = TimeToAction();
	// True when any component is positive, so under one second left counts as no timer.
	bool result = !(timeFromStart.Days <= 0 && timeFromStart.Hours <= 0 && timeFromStart.Minutes <= 0 && timeFromStart.Seconds <= 0);
	return result;
    }
}
