/*
 * Wraps a dialog as a navigation entry that activates it on Go and disables it on Back.
 */
using UnityEngine;

public class NaviDialog : Naviable
{
    private TPDialog dialogRef;
    private string dialogName;

    public NaviDialog(TPDialog reference)
    {
        dialogName = reference.name;
        dialogRef = reference;
        dialogRef.Navi = this;
    }

    public void Go()
    {
        if (dialogRef != null)
            dialogRef.Activate();
    }

    public TPDialog Dialog()
    {
        return dialogRef;
    }

    /// <summary>
    /// Always returns true, so closing a plain dialog is always reported as done.
    /// </summary>
    public virtual bool Back()
    {
        if (dialogRef != null)
            dialogRef.Disable();
        return true;
    }

    public override string ToString()
    {
        return dialogName;
    }
}
