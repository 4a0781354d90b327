/*
 * Keeps the friend list and returns fixed-size pages of it, in the same way as the animal
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreateAnimalWindowFriendsRepository
{
    private List<FriendDTO> _friends;

    public CreateAnimalWindowFriendsRepository(List<FriendDTO> friendsData)
    {
        if (friendsData == null)
        {
            throw new ArgumentNullException("FriendsRepository! friendsData is null");
        }

        _friends = friendsData;
    }

    public int GetPagesCount(int itemsPerPage)
    {
        // Rounds up: 13 friends at 6 per page gives 3 pages.
        return Mathf.CeilToInt((float) _friends.Count / (float) itemsPerPage);
    }

    public List<FriendDTO> GetItems(int pageNum, int itemsPerPage)
    {
        int margin = Mathf.CeilToInt((float) _friends.Count / (float) itemsPerPage);

        // Out-of-range pages come back as an empty list instead of throwing.
        if (pageNum < 0 || pageNum >= margin)
        {
            return new List<FriendDTO>();
        }

        List<FriendDTO> itemsView = _friends.Skip(pageNum*itemsPerPage).Take(itemsPerPage).ToList();
        return itemsView;
    }
}
