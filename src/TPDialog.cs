/*
 * Base for dialogs opened through Navigate: ShowDialog plays a popup sound, stores the close
 * callback and opens the dialog, though a dialog needing internet opens only if the connection
 * check passes. CloseDialog runs the callback before closing Navi.
 */
using System;
using UnityEngine;

public abstract class TPDialog : MonoBehaviour {
    public bool requireInternetConnection = false;
    private Action _onClose = null;
    public Naviable Navi { get; set; }

    public void ShowDialog(Action onClose = null) {
        _onClose = onClose;
        AudioHelper.CreatePlayAudioObject( BaseManager.GetInstance().sfxWindowPopupSlide );
        if (requireInternetConnection ) {
            if (NoInternetConnectionDialog.instance.CheckInternetStatusWithShowDialog()) {
                Navigate.Go(this);
            }
        } else {
            Navigate.Go(this);
        }
    }

    public void CloseDialog() {
        if (_onClose != null) {
            _onClose.Invoke();
        }
        Navigate.Close(Navi);
    }
   
    public abstract void Activate();
    public abstract void Disable();
}
