// Stand-in for two members of the LitJson fork the game was written against that the NuGet
// LitJson 0.19.0 lacks, supplied beside the package as extension members on LitJson.JsonData:
// GetString() (the value of a JSON string) and IsNatural (the value is a whole number).
namespace LitJson
{
	public static class JsonDataExtensions
	{
		extension(JsonData data)
		{
			/// <summary>
			/// The text of a JSON string value; any other kind of value throws InvalidOperationException.
			/// </summary>
			public string GetString()
			{
				return ((IJsonWrapper)data).GetString();
			}

			public bool IsNatural
			{
				get { return data.IsInt || data.IsLong; }
			}
		}
	}
}
