/*
 * Builds the FriendDTO list from the in-game friends map, adding per-friend reload time and energy
 * from the save service. GetTestData returns twelve fixed placeholder friends instead.
 */
using System;
using System.Collections.Generic;

public class CreateAnimalWindowFriendsDataParser
{
    private Dictionary<string, InGameFriendData> _friendsData;
    private CreateAnimalWindowFriendsSaveService _saveService;

    public CreateAnimalWindowFriendsDataParser(Dictionary<string, InGameFriendData> friendsData,
                                               CreateAnimalWindowFriendsSaveService saveService)
    {
        if (friendsData == null)
        {
            throw new ArgumentNullException("FriendsParser! friednsData is null");
        }

        if (saveService == null)
        {
            throw new ArgumentException("FriendsParser! saveService is null");
        }

        _friendsData = friendsData;
        _saveService = saveService;
    }

    public List<FriendDTO> ParseFriendData()
    {
        // Reloads the saved friend timers before the loop, so reload times reflect what was last
        // stored in prefs.
        _saveService.ReadFriendData();
        var friendsData = new List<FriendDTO>();

        foreach (var data in _friendsData)
        {
            // The dictionary key becomes FacebookId; UserId is left unset.
            FriendDTO friend = new FriendDTO
            {
                Name = data.Value.aka,
                FacebookId = data.Key,
                RealoadTime = _saveService.GetReloadTime(data.Key),
                EnergyCount = _saveService.GetEnergyCount(data.Key),
                AvatarLink = data.Value.photoLink
            };

            friendsData.Add(friend);
        }

        return friendsData;
    }

    public List<FriendDTO> GetTestData()
    {
        var friendsData = new List<FriendDTO>();

        // Each placeholder friend has id and name equal to its index, no reload time and 5 energy.
        for (int i = 0; i < 12; i++)
        {
            var friend = new FriendDTO
            {
                Name = i.ToString(),
                RealoadTime = 0,
                EnergyCount = 5,
                FacebookId = i.ToString(),
                AvatarLink = "none"
            };

            friendsData.Add(friend);
        }

        return friendsData;
    }
}
