/*
 * Stores a friend's aka, uid, level and photo link. The empty constructor fills the strings with
 * empty values and sets the level to 0, and ToString prints all four fields.
 */
using UnityEngine;

public class InGameFriendData
{
    public string aka;
    public string uid;
    public int level;
    public string photoLink;

    public InGameFriendData(string aka, string uid, int level, string photoLink)
    {
        this.aka = aka;
        this.uid = uid;
        this.level = level;
        this.photoLink = photoLink;
    }

    public InGameFriendData()
    {
        this.aka = string.Empty;
        this.uid = string.Empty;
        this.level = 0;
        this.photoLink = string.Empty;
    }

    public override string ToString()
    {
        string s = "aka:" + aka + " uid:" + uid + " level:" + level + " photolink:" + photoLink;
        return s;
    }

}
