using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows queued tutorial steps one at a time; Next runs the shown step's action and moves on, and the
/// dialog closes after the last.
/// </summary>
public class StateDialogTutorial : SingletonMonoBehaviour<StateDialogTutorial>
{
    public UILabel messageLabel;

    public Transform target;

    private Queue<StateDialogTutorialModel> tutorialQueue = new Queue<StateDialogTutorialModel>();

    public void SetTutorialQueue(StateDialogTutorialModel tutorial)
    {
        tutorialQueue.Enqueue(tutorial);
        if (tutorialQueue.Count == 1)
        {
            show(tutorial);
        }
    }

    public void NextButtonEvent()
    {
        var current = tutorialQueue.Dequeue();
        if (tutorialQueue.Count == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            show(tutorialQueue.Peek());
        }
        if (current.action != null)
        {
            current.action();
        }
    }

    private void show(StateDialogTutorialModel tutorial)
    {
        messageLabel.text = tutorial.tutorialMessage;
        target.localPosition = new Vector3(tutorial.targetPosition.x, tutorial.targetPosition.y, 0);
        target.localScale = new Vector3(tutorial.targetSize, tutorial.targetSize, 1);
    }
}
