using System.Collections.Generic;

namespace Networking.Data
{
    /// <summary>
    /// The fields of one action, as the form fields the server expects.
    /// </summary>
    public interface IActionData
    {
        Dictionary<string, string> GetDictionary();
    }
}
