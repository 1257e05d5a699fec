/*
 * Provides the shared yes/no dialog: callers open it, set its text and store one callback with
 * SetAction. Accepting closes the dialog and then runs the callback. Backing out raises OnCanceled
 * and does not run the callback.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PromptMenu : SimpleMenu<PromptMenu>
{
    [SerializeField]
    private TextMeshProUGUI _promptText;
    [SerializeField]
    private TextMeshProUGUI _titleText;
    [SerializeField]
    private Button _acceptB;

    /// <summary>
    /// Stays set after it runs and is replaced only by the next SetAction call.
    /// </summary>
    private Action _executeAction;

    public event Action OnCanceled;

    public void ExecuteAction()
    {
        // Closes before invoking, so the callback runs with the dialog already closed.
        Close();
        _executeAction?.Invoke();
    }

    public void SetPromptText(in string text)
    {
        _promptText.text = text;
    }

    public void SetTitleText(in string text)
    {
        _titleText.text = text;
    }

    public void SetAction(Action deleteAction)
    {
        _executeAction = deleteAction;
    }

    public override void OnBackPressed()
    {
        // Subscribers are notified before the base back-press handling runs.
        OnCanceled?.Invoke();
        base.OnBackPressed();
    }
}
