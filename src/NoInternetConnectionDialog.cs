/*
 * Keeps a single dialog for reporting lost connectivity and lets callers test reachability and
 * show the dialog in one call. The first instance to wake becomes the static instance and survives
 * scene loads, and later copies destroy themselves.
 */
using UnityEngine;

public class NoInternetConnectionDialog : MonoBehaviour {
    public static NoInternetConnectionDialog instance;
    public TPDialog dialog;
    
    public void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    public  void ShowDialog () {
        dialog.ShowDialog();
    } 
    
    public static bool InternetStatus() {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Returns the same result as InternetStatus and also shows the dialog when that result is
    /// false.
    /// </summary>
    public bool CheckInternetStatusWithShowDialog() {
        bool internet = InternetStatus();
        if (internet == false) {
            ShowDialog();
        }
        return internet;
    }
}
