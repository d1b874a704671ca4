/*
 * Covers the core helpers: the message broker, Winston log filtering, the lock counters, primed
 * enum flags and the number comparator. Each test drives one helper through its public calls and
 * checks the recorded callbacks or log entries, including duplicate subscriptions and removals of
 * members that never subscribed.
 */
#define WINSTON
using System.Collections.Generic;
using DalteLix.Debug;
using DalteLix.PubSub;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class CoreTests : EngineTest
    {
        [Fact]
        public void BrokerDeliversByExactPayloadTypeUntilDisposed()
        {
            var got = new List<object>();
            MessageBroker.MessageDelegate<MessagePayload<BrainDeathEvent>> onDeath = (in MessagePayload<BrainDeathEvent> p) => got.Add(p.source);
            var sub = MessageBroker.instance.Subscribe(onDeath);
            // Only the handler for the exact payload type runs, so the CheckpointRespawnEvent
            // published next is not delivered to it.
            MessageBroker.instance.Publish(this, new BrainDeathEvent(null));
            MessageBroker.instance.Publish(got, new CheckpointRespawnEvent(null));
            Assert.Equal(new object[] { this }, got);

            // Disposing the subscription stops delivery.
            sub.Dispose();
            MessageBroker.instance.Publish(this, new BrainDeathEvent(null));
            Assert.Single(got);
        }

        [Fact]
        public void WinstonDropsMessagesBelowItsLevel()
        {
            var logs = new List<LogType>();
            // Winston's output carries the category in upper case, which is what this filter
            // matches.
            Application.LogCallback keep = (text, stack, type) => { if (text.Contains("CORE")) logs.Add(type); };
            Application.logMessageReceived += keep;
            var settings = new GameObject("winston").AddComponent<WinstonSettingsController>();
            UnityEngine.StandIn.Engine.Frame();
            // After one frame the settings component has set the level to Info.
            Assert.Equal(LogLevel.Info, Winston.level);

            Winston.Log(LogLevel.Error, "core", "e");
            Winston.Log(LogLevel.Info, "core", "i");
            Winston.Log(LogLevel.Debug, "core", "d");
            Application.logMessageReceived -= keep;
            Winston.level = LogLevel.Warning;
            // Error maps to LogType.Error and Info to LogType.Log; the Debug message falls below
            // Info and is dropped.
            Assert.Equal(new[] { LogType.Error, LogType.Log }, logs);
        }

        [Fact]
        public void LockersLockWhileAMemberHoldsIt()
        {
            var objects = new LockersObjects();
            var changes = new List<bool>();
            objects.onLockStateChange += changes.Add;
            objects.sub(this);
            // A second sub by the same member and an unsub of one that never subscribed change
            // nothing, so the lock reports true once and false once.
            objects.sub(this);
            objects.unsub(changes);
            Assert.True(objects.isLocking());
            objects.unsub(this);
            Assert.False(objects.isLocking());
            Assert.Equal(new[] { true, false }, changes);

            var states = new LockersState();
            // A member subscribed with false does not lock. The state locks while any member holds
            // true, and subscribing again replaces that member's value.
            states.sub(this, false);
            Assert.False(states.isLocking());
            states.sub(changes, true);
            states.sub(this, true);
            states.unsub(changes);
            Assert.True(states.isLocking());
            states.sub(this, false);
            Assert.False(states.isLocking());
        }

        [Fact]
        public void EnumFlagsUnlockPrimeAndForgetBits()
        {
            var flags = new EnumFlagPrime<VillageOrnement>();
            var unlocked = new List<VillageOrnement>();
            flags.onUnlocked += unlocked.Add;
            flags.reset();

            // Priming marks bits without unlocking them; unlockPrimed moves them to unlocked and
            // raises onUnlocked once per bit, here one then three.
            flags.prime(VillageOrnement.one | VillageOrnement.three);
            Assert.True(flags.isPrime(VillageOrnement.one));
            Assert.False(flags.isUnlock(VillageOrnement.one));
            Assert.True(flags.hasSomethingToDo());
            Assert.True(flags.unlockPrimed());
            Assert.Equal(VillageOrnement.one | VillageOrnement.three, flags.getUnlocked());
            Assert.False(flags.hasSomethingToDo());
            Assert.Equal(new[] { VillageOrnement.one, VillageOrnement.three }, unlocked);

            // Unlocking a bit that is already unlocked raises no event, and forget clears the bit
            // again.
            flags.unlock(VillageOrnement.one);
            Assert.Equal(2, unlocked.Count);
            flags.forget(VillageOrnement.one);
            Assert.Equal(VillageOrnement.three, flags.getUnlocked());
            Assert.False(flags.isUnlockAll());
            flags.unlockAll();
            Assert.True(flags.isUnlockAll());
        }

        [Fact]
        public void NumberComparatorComparesWithTheReferenceOnTheRight()
        {
            var comparator = new NumberComparator { reference = 3 };
            var results = new List<bool>();
            // For each operator in declaration order the loop adds Compare(4) then Compare(3),
            // reading value op reference; under ≥, 4 ≥ 3 and 3 ≥ 3 both give true.
            foreach (NumberComparator.Operator op in System.Enum.GetValues(typeof(NumberComparator.Operator)))
            {
                comparator.comparisonOperator = op;
                results.Add(comparator.Compare(4));
                results.Add(comparator.Compare(3));
            }
            Assert.Equal(new[] { false, true, true, false, true, false, true, true, false, false, false, true }, results);
            Assert.Equal("≥", NumberComparator.Operator.GreaterThanOrEqualTo.ToSymbol());
        }
    }
}
