/// <summary>
/// State for a friend's world: clicks and entry do nothing.
/// </summary>
public class AnimalFriendWorldState : AnimalState
{
    public override void Click()
    {

    }

    public override void Go()
    {

    }
}
