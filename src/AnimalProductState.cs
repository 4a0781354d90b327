/*
 * Runs the production phase. Go sets a finish timestamp in ProductTime when none is saved, then
 * ticks a local clock, synced to now, once per timer tick. When the clock reaches the timestamp,
 * ProductTime is cleared and ProductionFinished is raised. Click raises SpeedWindowRequired with a
 * callback that jumps the clock to the finish.
 */
using System;

public class AnimalProductState : AnimalState
{
    private readonly int _duration;
    private int _currentProductionTime;

    private readonly UnixTime _unixTime;

    public event Action<Action, int> SpeedWindowRequired;
    public event Action ProductionFinished;

    public AnimalProductState(int duration, AnimalExtraInfo extraInfo)
    {
        _unixTime = UnixTime.instance;
        _extraInfo = extraInfo;
        _duration = duration;
    }

    public override void Click()
    {
        if (SpeedWindowRequired != null)
            SpeedWindowRequired(SpeedUp, _currentProductionTime);
    }

    public override void Go()
    {
        // Zero means nothing is in progress, so a resumed save keeps its timestamp; for example,
        // now 5000 and duration 600 give 5600.
        if (_extraInfo.ProductTime == 0)
            _extraInfo.ProductTime = _unixTime.GetNowTime() + _duration;

        RefreshTime();
        Timer.OnTick += Tick;
    }

    private void RefreshTime()
    {
        _currentProductionTime = _unixTime.GetNowTime();
    }

    private void Tick()
    {
        if (_currentProductionTime < _extraInfo.ProductTime)
            ++_currentProductionTime;
        else
            Finish();
    }

    private void Finish()
    {
        _extraInfo.ProductTime = 0;
        Timer.OnTick -= Tick;

        if (ProductionFinished != null)
            ProductionFinished();
    }

    public override void Die()
    {
        Timer.OnTick -= Tick;
    }

    private void SpeedUp()
    {
        _currentProductionTime = _extraInfo.ProductTime;
        _extraInfo.NeedsCollect = true;
    }
}
