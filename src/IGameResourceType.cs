/// <summary>
/// Marks the resource kind a TDataAsset holds (GameResourceType_DBF, _Language, _Sound ...).
/// </summary>
public class IGameResourceType
{
}
