/// <summary>
/// Callback that UIGameSceneController calls when either button closes its rate-app dialog.
/// </summary>
public interface IDialogBoxDelegate
{
    void DialogBoxDismissed();
}
