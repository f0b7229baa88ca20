/// <summary>
/// The small citizen list of a building (the citizen home).
/// </summary>
public class GUICitizenListNew_Mini : Singleton<GUICitizenListNew_Mini>
{
}
