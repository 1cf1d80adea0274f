using System;
using UnityEngine;

/// <summary>
/// Question dialog; Yes or No closes it, then runs that answer's callback.
/// </summary>
public class StateDialogYesNo : SingletonMonoBehaviour<StateDialogYesNo>
{
    public UILabel messageLabel;

    public Action yesCallback = null;

    public Action noCallback = null;

    public void YesButtonEvent()
    {
        Destroy(gameObject);
        if (yesCallback != null)
        {
            yesCallback();
        }
    }

    public void NoButtonEvent()
    {
        Destroy(gameObject);
        if (noCallback != null)
        {
            noCallback();
        }
    }
}
