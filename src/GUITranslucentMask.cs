/// <summary>
/// The dimming layer behind an open window.
/// </summary>
public class GUITranslucentMask : Singleton<GUITranslucentMask>
{
}
