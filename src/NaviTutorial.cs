/*
 * Dialog entry whose Back closes the dialog and reports success only while AllowClose is set.
 */
using UnityEngine;

public class NaviTutorial : NaviDialog
{
    public NaviTutorial(TPDialog dialog) : base(dialog)
    {
        
    }

    public bool AllowClose { get; set; }

    public override bool Back()
    {
        if (AllowClose)
        {
            Dialog().Disable();
        }
        return AllowClose;
    }

}
