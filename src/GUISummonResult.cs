/// <summary>
/// The summon result window; its quality sprites are shared by the citizen stats popups.
/// </summary>
public class GUISummonResult : Singleton<GUISummonResult>
{
    public static string GetQuilitySpriteName(int quility)
    {
        return "Icon_Quility" + quility;
    }
}
