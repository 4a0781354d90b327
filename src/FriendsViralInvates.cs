/*
 * Pairs an integer id with a list of friend ID strings that starts empty.
 */
using System.Collections.Generic;

public class FriendsViralInvates
{
    public int id;
    public List<string> friendsID = new List<string>();

    public FriendsViralInvates(int id)
    {
        this.id = id;
    }
}
