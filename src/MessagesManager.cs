/*
 * Shows queued toast messages one at a time through a pop animation, and runs a single yes/no
 * dialog whose answer goes to a callback. Instance points to the most recently awakened manager.
 * Update starts the next message only after the pop animation has finished and is not in
 * transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessagesManager : MonoBehaviour
{
    public static MessagesManager Instance { get; private set; }

    public Animator MessageAnimator;

    public Text MessageText;

    public GameObject Dialog;
    public Text DialogTitle;
    public Text DialogText;
    public Text DialogYes;
    public Text DialogNo;

    private Action<bool> dialogResult;

    private readonly Queue<string> messages = new Queue<string>();

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogWarning("Two MessageManagers on scene");
        }
        Instance = this;
        // Starting the pop at its end makes the animator look idle, so the first queued message
        // can show at once.
        MessageAnimator.Play("Message Pop", 0, 1);
    }

    private void Update()
    {
        if (MessageAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 || MessageAnimator.IsInTransition(0))
        {
            return;
        }

        if (messages.Count > 0)
        {
            MessageText.text = messages.Dequeue();
            MessageAnimator.Play("Message Pop", 0, 0);
        }
    }

    public void ShowMessage(string text)
    {
        // Up to four messages can wait at once, and a text already waiting is not queued again;
        // any others are dropped.
        if (messages.Count <= 3 &&
            !messages.Contains(text))
        {
            messages.Enqueue(text);
        }
    }

    public void ShowDialog(string title, string text, string yesButton, string noButton, Action<bool> result)
    {
        DialogTitle.text = Localizer.Get(title);
        DialogText.text = Localizer.Get(text);
        DialogYes.text = Localizer.Get(yesButton);
        DialogNo.text = Localizer.Get(noButton);
        // Only one callback is kept, so a second ShowDialog before closing replaces the first.
        dialogResult = result;

        Dialog.SetActive(true);
    }

    public void CloseDialog(bool res)
    {
        // The callback runs before the dialog hides; with none set, the dialog just hides.
        if (dialogResult != null)
        {
            dialogResult(res);
        }

        Dialog.SetActive(false);
    }
}
