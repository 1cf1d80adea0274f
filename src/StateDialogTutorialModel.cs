using System;
using UnityEngine;

/// <summary>
/// One tutorial step: the highlight's place and size, the message, and what runs when it is dismissed.
/// </summary>
public class StateDialogTutorialModel
{
    public Vector2 targetPosition;
    public int targetSize;
    public string tutorialMessage;
    public Action action;
}
