/// <summary>
/// The account login screen of the develop version.
/// </summary>
public class GUIAccountLogin : Singleton<GUIAccountLogin>
{
}
