/// <summary>
/// Marks units whose placing can go on with a copy next to the placed one (Unit.CheckForDuplicate:
/// decor and fields bought from the shop).
/// </summary>
public interface IDuplicated
{
}
