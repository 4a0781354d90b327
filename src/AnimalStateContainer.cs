/// <summary>
/// Plain holder that hands a controller's three state instances out for event wiring.
/// </summary>
public class AnimalStateContainer
{
    public AnimalProductState ProductState
    {
        get;
        set;
    }

    public AnimalCollectState CollectState
    {
        get;
        set;
    }

    public AnimalFriendWorldState FriendWorldState
    {
        get;
        set;
    }
}
