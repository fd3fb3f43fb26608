/*
 * Runs the dialog for opening a locked gate. Show fills in star totals and the coin price, then
 * starts the gate timer kept in GatePrefs. Each frame, Update shows the remaining time and opens
 * the gate when the timer runs out. _BuyOpenGate opens the gate early for coins, or shows the
 * store if there are too few.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class OpenGateScript : MonoBehaviour
{
	public GatesScript targetGate;
	public Text starsToOpenGateText;
	public Text starsMissingText;
	public Text timer;
	public Text priceText;

	DateTime targetTime;
	[SerializeField]
	TPDialog dialog;
	[SerializeField]
	TPDialog monetization;

	int price = 35;

	bool isTimerEnable = true;


	public void Show(GatesScript gate)
	{
		targetGate = gate;

		int starsCount = 0;
		int starsToOpenGate = targetGate.starsToContinue;
		foreach(var l in LevelPrefs.LevelList)
		{
			starsCount += l.Stars;
		}
		// Goes negative once earned stars exceed the target, for example 40 needed and 45 earned
		// gives -5.
		int starsMissing = starsToOpenGate - starsCount;
		starsToOpenGateText.text = "=  " + starsToOpenGate;
		starsMissingText.text = "=  " + starsMissing;
		priceText.text = price.ToString();

		GatePrefs.StartGateTrigger();
		if(!PromptDialogManager.CanShowLevelDialogs())
		{
			dialog.ShowDialog();
		}
	}
	void Update()
	{
		TimeSpan ts = GatePrefs.trigger.TimeToAction();
		// Clamps an overdue timer so it shows zeros and not negative parts.
		if (ts.TotalSeconds < 0)
			ts = TimeSpan.Zero;
		timer.text = string.Format("{0:D2}:{1:D2} : {2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

		// isTimerEnable is never set back to true, so the timer opens the gate at most once per
		// component.
		if (ts.TotalSeconds <= 0 && isTimerEnable)
		{
			OpenGate();
			isTimerEnable = false;
		}

	}

	public void _BuyOpenGate()
	{
		if (CreditsManager.Instance.Coins < price)
		{
			monetization.ShowDialog();
			var store = monetization.GetComponentInChildren<MonetisationDialogScript>();
			if (store != null) {
				store.ShowMonetisationDialogStore();
			}
		}
		else
		{
			CreditsManager.Instance.TakeCurrency(AnalyticsManager.Category.GamePlay, "OpenGate", price);
			OpenGate();
		}
	}
	public void OpenGate()
	{
		targetGate.OpenGate();
		// Queues the level after the last recorded one; with 10 recorded levels, level 11 is
		// queued.
		LevelSelectController.UpdateQueuedLevel(LevelPrefs.LevelList.Count + 1);
		transform.parent.GetComponent<FadeMenuScript>()._CloseDialog();
		GatePrefs.StopGateTrigger();
	}
}
