/*
 * Holds a friend id and resource amounts by id; AddResources merges another map into it, creating
 * the map on first use and ignoring null.
 */
using System.Collections.Generic;

public class ResourcesFromFriendsData
{
	public string FID;
	public Dictionary<int, int> Resources;

	public void AddResources (Dictionary<int, int> resources)
	{
		if (resources == null)
			return;
		
		if (Resources == null)
			Resources = new Dictionary<int, int>();

		foreach (var item in resources) {
			if (Resources.ContainsKey(item.Key))
			{
				// Amounts add up: {5:2} merged with {5:3, 7:1} gives {5:5, 7:1}.
				Resources[item.Key] += item.Value;
			}
			else
			{
				Resources.Add(item.Key, item.Value);
			}
		}
	}
}
