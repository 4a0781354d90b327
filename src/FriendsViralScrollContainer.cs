/*
 * Holds the item slots of one viral-friends row in array order.
 */
using UnityEngine;

public class FriendsViralScrollContainer : MonoBehaviour {
   public FriendsViralScrollFriendItem[] FriendsItems;
}
