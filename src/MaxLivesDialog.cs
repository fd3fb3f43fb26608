/*
 * Opens one dialog and fills its label with one of two fixed full-lives messages, chosen by which
 * method is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxLivesDialog : MonoBehaviour {
    
    public Text text;
    public TPDialog dialog;
    

    public void AchievmentsText() {
        dialog.ShowDialog();
        text.text = "YOUR LIVES ARE FULL! CLAIM YOUR REWARD LATER";
    }
    public void FbApplyLifeText() {
        dialog.ShowDialog();
        text.text = "SORRY YOU LIVES ARE FULL!";
    }
}
