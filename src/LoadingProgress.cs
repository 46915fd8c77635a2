/// <summary>
/// Holds a loading operation's done flag and progress value, and any caller can set both.
/// </summary>
public class LoadingProgress
{
    public bool IsDone { get; set; }
    public float Progress { get; set; }
}
