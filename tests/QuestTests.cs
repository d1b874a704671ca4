/*
 * Tests quest progress driven by postcards: quests are built from ScriptableObject data and
 * activated through TicoutActivateQuest, then advanced by postcards sent to two post offices. A
 * listener records q.bridge's events.
 */
using System.Collections.Generic;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class QuestTests : EngineTest
    {
        /// <summary>
        /// Each event string becomes the ValidationEvent of one step, in the order given; the
        /// private fields are set by reflection.
        /// </summary>
        static QuestData Quest(string name, QuestType type, params string[] events)
        {
            var data = ScriptableObject.CreateInstance<QuestData>();
            var steps = new QuestStep[events.Length];
            for (int i = 0; i < events.Length; i++)
            {
                steps[i] = new QuestStep();
                SetField(steps[i], "m_ValidationEvent", events[i]);
            }
            SetField(data, "m_QuestName", name);
            SetField(data, "m_Type", type);
            SetField(data, "m_Steps", steps);
            return data;
        }

        [Fact]
        public void QuestIsAdvancedByItsExactPostcardsUntilCompleted()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            var saint = Singleton<SaintExupery>.instance;
            var seen = new List<QuestEvent>();
            // Keeps only q.bridge events and drops ActiveQuestChanged, so the list compares
            // against Started, Updated and Completed alone.
            System.EventHandler<QuestEventArgs> keep = (s, e) => { if (e.quest.data?.QuestName == "q.bridge" && e.eventType != QuestEvent.ActiveQuestChanged) seen.Add(e.eventType); };
            saint.questEventTriggered += keep;

            var main = Quest("q.bridge", QuestType.Principal, "bridge_seen", "bridge_built");
            new TicoutActivateQuest { quest = main }.Execute(null);
            // Activating the same quest twice must still yield one Started event, as the final
            // assert requires.
            new TicoutActivateQuest { quest = main }.Execute(null);
            new TicoutActivateQuest { quest = Quest("q.side", QuestType.Secondary, "bridge_built") }.Execute(null);
            saint.SetActiveQuestByName("q.bridge");

            // "Bridge_Seen" differs in case from the step and must not advance it; "bridge_built"
            // is not q.bridge's current step, so q.bridge stays at 0, while q.side, whose only
            // step it is, completes.
            SaveViewEvents.PostFsms.sendPostcard("Bridge_Seen");
            SaveViewEvents.PostFsms.sendPostcard("bridge_built");
            Assert.Equal(0, saint.GetQuestByName("q.bridge").step);
            Assert.True(saint.GetQuestByName("q.side").completed);

            SaveViewEvents.PostFsms.sendPostcard("bridge_seen");
            Assert.Equal("bridge_built", saint.GetActiveQuest().GetCurrentStep().ValidationEvent);
            // The last step arrives through PostGlobals rather than PostFsms and must still count.
            SaveViewEvents.PostGlobals.sendPostcard("bridge_built");
            saint.questEventTriggered -= keep;

            Quest done = saint.GetQuestByName("q.bridge");
            Assert.True(done.completed);
            // The completed quest stops being the active one and the active quest becomes none.
            Assert.False(saint.IsActiveQuest(done));
            Assert.True(saint.GetActiveQuest().IsNone());
            Assert.Equal(new[] { QuestEvent.Started, QuestEvent.Updated, QuestEvent.Completed }, seen);
        }
    }
}
