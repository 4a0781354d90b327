/// <summary>
/// Why a territory block window is shown: an event is needed or materials are needed.
/// </summary>
public enum TerritoryBlockWindowStateType
{
    NeedEvent,
    NeetMaterials
}
