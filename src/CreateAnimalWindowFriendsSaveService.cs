/*
 * Lazily created singleton that stores, for each friend id, the time when that friend's energy can
 * be used again, and saves the map to prefs as JSON. AddFriends stamps ids and saves;
 * ReadFriendData reloads the map before it is queried.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

using SaveManagerNamespace;

public class CreateAnimalWindowFriendsSaveService
{
    /// <summary>
    /// Maps friend id to the GetNowTime value at which the reload ends.
    /// </summary>
    private Dictionary<string, int> _friendData;
    /// <summary>
    /// Added to the current time when a friend is used.
    /// </summary>
    private readonly int _reloadTime = 86400;
    private readonly int _energyCount = 5;
    private readonly UnixTime _serverTime;
    private static CreateAnimalWindowFriendsSaveService _instance;

    public static CreateAnimalWindowFriendsSaveService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CreateAnimalWindowFriendsSaveService();
            }

            return _instance;
        }
    }

    private CreateAnimalWindowFriendsSaveService()
    {
        _friendData = new Dictionary<string, int>();
        _serverTime = UnixTime.instance;
    }

    public int GetReloadTime(string facebookId)
    {
        var reloadTime = 0;

        if (_friendData.ContainsKey(facebookId))
        {
            // Remaining time is the stored end minus now, clamped at zero: with end 1000 and now
            // 400 it returns 600, with now 1200 it returns 0. Unknown ids also return 0.
            reloadTime = _friendData[facebookId] - _serverTime.GetNowTime();
            reloadTime = reloadTime < 0 ? 0 : reloadTime;
        }

        return reloadTime;
    }

    public int GetEnergyCount(string facebookId)
    {
        // The id is ignored; every friend gives the same fixed amount.
        return _energyCount;
    }

    public void AddFriends(List<string> ids)
    {
        foreach (var id in ids)
        {
            // Using an id again overwrites its old end time rather than extending it.
            if (_friendData.ContainsKey(id))
            {
                _friendData[id] = _serverTime.GetNowTime() + _reloadTime;
                continue;
            }

            _friendData.Add(id, _serverTime.GetNowTime() + _reloadTime);
        }

        // Saves once after all ids are stamped.
        SaveFriendData();
    }

    public void SaveFriendData()
    {
        PrefsManager.SetObj( PrefsTypes.CreateAnimalFriend, JsonConvert.SerializeObject( _friendData ) );
    }

    public void ReadFriendData()
    {
        // The map is replaced, not merged, so entries that were never saved are lost; an empty
        // stored string leaves it empty.
        _friendData = new Dictionary<string, int>();
        string jsonString = PrefsManager.GetObj( PrefsTypes.CreateAnimalFriend ).ToString();

        if ( !string.IsNullOrEmpty(jsonString))
        {
            _friendData = JsonConvert.DeserializeObject<Dictionary<string,int>>( jsonString );
        }
    }
}
