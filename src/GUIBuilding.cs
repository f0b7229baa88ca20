/// <summary>
/// The building window: the template of the building shown and whether it has a guard.
/// </summary>
public class GUIBuilding : Singleton<GUIBuilding>
{
    public S_Unit_Tmp m_UnitTemplete;
    public bool isHaveguard;
}
