/// <summary>
/// What may close a screen GUIRoot keeps open: a release of the pointer on no UI item, the device's
/// back key, or both.
/// </summary>
public enum UICloseCondition
{
    Both,
    MouseUp,
    BackKey,
}
