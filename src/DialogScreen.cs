/*
 * A yes/no dialog: SetText fills the label, and confirming or cancelling raises an event for
 * whoever subscribed; Escape cancels.
 */
using UnityEngine;
using System;

public class DialogScreen : MonoBehaviour {

    public UILabel textLabel;
    public void SetText(string text)
    {
        textLabel.text = text;
    }

    public event Action OnConfirmed;
    public event Action OnCanceled;

    private void Confirmed()
    {
        if (OnConfirmed != null)
            OnConfirmed();
    }

    private void Canceled()
    {
        if (OnCanceled != null)
            OnCanceled();
        // Only cancelling hides the dialog itself, so confirm subscribers must hide it.
        gameObject.SetActive(false);
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Canceled();
        }
    }
}
