/*
 * Checks the shared EventManager.instance bus: a listener gets each payload list sent for its
 * GameEvent until it is removed. Test parallelization is off for the whole assembly, so no two
 * tests use that one static bus at once.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>The game's event bus, on which every sender and listener of a GameEvent meet.</summary>
    public class EventBusTests
    {
        [Fact]
        public void ListenerGetsThePayloadUntilRemoved()
        {
            var seen = new List<object>();
            // Records only the first element, so the lists { 5 } and { 6 } reduce to 5 and 6.
            System.Action<List<object>> onCoin = data => seen.Add(data[0]);
            EventManager.instance.AddEvent(GameEvent.UpdateCoin, onCoin);
            EventManager.instance.SendEvent(GameEvent.UpdateCoin, new List<object> { 5 });
            EventManager.instance.RemoveEventFunc(GameEvent.UpdateCoin, onCoin);
            EventManager.instance.SendEvent(GameEvent.UpdateCoin, new List<object> { 6 });
            Assert.Equal(new List<object> { 5 }, seen);
        }

        [Fact]
        public void RemoveEventDirectlyDropsEveryHandlerAndAHandlerMayRemoveItselfWhileSent()
        {
            int first = 0, second = 0;
            System.Action<List<object>> once = null;
            // once removes itself during the send, and the other handler must still be called; the
            // second send reaches only that handler, giving (1, 2).
            once = data => { first++; EventManager.instance.RemoveEventFunc(GameEvent.TapEgg, once); };
            EventManager.instance.AddEvent(GameEvent.TapEgg, once);
            EventManager.instance.AddEvent(GameEvent.TapEgg, data => second++);
            EventManager.instance.SendEvent(GameEvent.TapEgg);
            EventManager.instance.SendEvent(GameEvent.TapEgg);
            EventManager.instance.RemoveEventDirectly(GameEvent.TapEgg);
            EventManager.instance.SendEvent(GameEvent.TapEgg);
            Assert.Equal((1, 2), (first, second));
        }
    }
}
