/// <summary>
/// Builds the three states for one animal and tracks which one is current. The product and collect
/// states name each other as NextState, so GoToNextState alternates between them and calls Go on
/// the new state. The start state is the friend-world state when visiting, the collect state when
/// the saved flag says output waits, and production otherwise. The friend-world state has no
/// NextState, so GoToNextState must not run from it.
/// </summary>
public class AnimalStateController
{
    private readonly GameDataModel.AnimalData _animalData;
    private readonly AnimalExtraInfo _extraInfo;

    private AnimalProductState _productState;
    private AnimalCollectState _collectState;
    private AnimalFriendWorldState _friendWorldState;

    public AnimalStateController(GameDataModel.AnimalData animalData, AnimalExtraInfo extraInfo)
    {
        _animalData = animalData;
        _extraInfo = extraInfo;

        ConfigureStates();
    }

    public AnimalState CurrentState { get; private set; }

    public void GoToNextState()
    {
        CurrentState = CurrentState.NextState;
        CurrentState.Go();
    }

    public AnimalStateContainer GetAllStates()
    {
        var container = new AnimalStateContainer
        {
            CollectState = _collectState,
            ProductState = _productState,
            FriendWorldState = _friendWorldState
        };

        return container;
    }

    private void ConfigureStates()
    {
        _productState = new AnimalProductState(_animalData.Duration, _extraInfo);
        _collectState = new AnimalCollectState(_animalData, _extraInfo);
        _friendWorldState = new AnimalFriendWorldState();

        _productState.NextState = _collectState;
        _collectState.NextState = _productState;

        SetStartState();
    }

    private void SetStartState()
    {
        if (WorldManager.instance.IsFriendWorld)
            CurrentState = _friendWorldState;
        else if (_extraInfo.NeedsCollect)
            CurrentState = _collectState;
        else
            CurrentState = _productState;
    }
}
