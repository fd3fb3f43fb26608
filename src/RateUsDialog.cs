/*
 * Either opens the app's store page for rating or schedules a later reminder through RateUsScript,
 * then closes the dialog.
 */
using UnityEngine;

public class RateUsDialog : MonoBehaviour
{
    public TPDialog dialog;

	public void _AgreeRateUs()
	{
        Application.OpenURL("https://play.google.com/store/apps/details?id=evvodor.treasurepop");
        dialog.CloseDialog();
	}

    public void _RemindLater()
    {
        RateUsScript.Instance.SetTimeToRemindLater();
        dialog.CloseDialog();
    }
}
