/// <summary>
/// Anything that carries a sort order which can be read and set.
/// </summary>
public interface ISortable
{
    int SortOrder { get; set; }
}
