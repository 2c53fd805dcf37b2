// Stand-in for UniFramework.Event: EventGroup, a set of listeners removed together. The game adds none through
// it, so removing them has nothing to do.
namespace UniFramework.Event
{
    public class EventGroup
    {
        public void RemoveAllListener() { }
    }
}
