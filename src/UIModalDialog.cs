using System;

/// <summary>
/// A yes/no confirmation, asked through the modal panel.
/// </summary>
public static class UIModalDialog
{
    public static void Show(string message, Action onAccept, Action onReject)
    {
        ModalPanel.instance.ShowModal(message, "No", onReject, "Yes", onAccept);
    }
}
