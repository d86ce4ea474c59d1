/// <summary>
/// Lists sound kinds: NONE takes the implicit value 0 and BUTTON takes 1.
/// </summary>
public enum SOUND_TYPE
{
    NONE,
    BUTTON
}
