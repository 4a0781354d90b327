/*
 * A unit that reacts when it is pushed a PushTriggers value.
 */
namespace EventDrivenCore
{
    public interface IEventDrivenUnit
    {
        void Push(PushTriggers pushType);
    }
}
