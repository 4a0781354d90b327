/*
 * Outcome of a free-node search; Default is 0, the value before any result is set.
 */
namespace FreeNodeSearching
{
	public enum SearchResult
	{
		Default = 0,
		NotFound,
		Success,
		GridError,
	}
}
