/// <summary>
/// A statistics collector with initialise, start and stop calls.
/// </summary>
public interface IStatisticCollector
{
    void Initialize();
    void StartCollect();
    void StopCollect();
}
