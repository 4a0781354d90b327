/// <summary>
/// Empty base type for the data passed to a container's Initialize.
/// </summary>
public abstract class UIContainerInitData
{
}
