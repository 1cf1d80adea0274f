using System;
using UnityEngine;

/// <summary>
/// Message dialog; OK closes it, then runs the callback.
/// </summary>
public class StateDialog : SingletonMonoBehaviour<StateDialog>
{
    public UILabel messageLabel;

    public Action callback = null;

    public void OkButtonEvent()
    {
        Destroy(gameObject);
        if (callback != null)
        {
            callback();
        }
    }
}
