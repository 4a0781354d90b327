/*
 * Holds the FriendScrollItem slots of one row; FriendsPresenterNew fills them in array order.
 */
using UnityEngine;

public class FriendsScrollContainer : MonoBehaviour
{
    public FriendScrollItem[] FriendsItems;
}
