/// <summary>
/// Five picture floors, 0 to 4; FINAL + 1 gives PictureInfoMgr's floor count.
/// </summary>
public enum Floors
{
    FIRST,
    SECOND,
    THIRD,
    FOURTH,
    FINAL
}
