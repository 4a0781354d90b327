/*
 * Triggers pushed to event-driven units; None is 0, the default.
 */
namespace EventDrivenCore
{
    public enum PushTriggers
    {
        None,
        StartProduct,
        FinishProduct
    }
}
