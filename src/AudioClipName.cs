/// <summary>
/// Effect clip names, passed to SoundMgr.PlayEfx through nameof.
/// </summary>
public enum AudioClipName
{
    item_click
}
