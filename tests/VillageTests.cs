/*
 * Checks construction, the building factory, care activities and the construction navigation graph
 * on a booted game. StartGame boots to the home menu and empties the hint prompts. Lay creates an
 * object inactive, runs its setup and then activates it, so components wake with their fields
 * already set; Construction, Controller, Event and Dialogs build on it or mirror it. LayVillage
 * combines these into a care show manager with all six controllers and a queued tiny. The reload
 * test calls it twice: once before and once after the runtime save is unloaded.
 */
using System.Collections.Generic;
using System.IO;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class VillageTests : EngineTest
    {
        static void StartGame()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            SetField(CommonUiMgr.instance.hints, "hints", new UiHintPrompt[0]);
        }

        static TiniesConstructionManager Construction(params ConstructionPresetPosition[] slots)
        {
            // Presets, constructor and manager are each laid with Lay. The manager comes last
            // because its setup hands it the other two.
            var presets = Lay<ConstructionPresets>("presets", p => SetField(p, "presets", slots));
            var constructor = Lay<SelectableVillageConstructor>("constructor", c =>
            {
                var bar = new GameObject("input.bar");
                bar.transform.SetParent(c.transform, false);
                SetField(c, "input_bar", bar.AddComponent<UIComponentControllerInputBar>());
            });
            return Lay<TiniesConstructionManager>("construction", m =>
            {
                m.selectConstructor = constructor;
                m.presets = presets;
                m.dataBasicMovement = ScriptableObject.CreateInstance<DataBasicMovement>();
            });
        }

        /// <summary>
        /// Adds the component to a new inactive object, lets setup fill it in, then activates it.
        /// When setup is null, this step is skipped.
        /// </summary>
        static T Lay<T>(string name, System.Action<T> setup = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            setup?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// The hut's signature, and its building prefab as Resources holds it.
        /// </summary>
        static SignatureBuilding Hut()
        {
            var hut = ScriptableObject.CreateInstance<SignatureBuilding>();
            SetField(hut, "identity", new TinyIdentity { meta = MetaType.building, sub = "hut" });
            var prefab = new GameObject("hut");
            // Left inactive, as a prefab asset is.
            prefab.SetActive(false);
            var building = prefab.AddComponent<OisterBuilding>();
            building.signature = hut;
            SetField(building, "bbox", prefab.AddComponent<BoundingBoxBounds>());
            SetField(building, "tintables", new List<SpriteRenderer>());
            // Registering under buildable/building/hut is what makes a hut request find its
            // prefab. In the factory test, a hut request made before this call hands back null.
            Resources.Register("buildable/building/hut", prefab);
            return hut;
        }

        [Fact]
        public void BuildingIsBuiltOnTheFirstRequest()
        {
            StartGame();
            var hut = Hut();

            Lay<GuardianFactory>("guardian.factory");
            // The single preset slot is tied to the hut's signature.
            var manager = Construction(Lay<ConstructionPresetPosition>("slot.hut", s => s.building = hut));
            Engine.Frames(5);

            OisterBuildable built = null;
            // The callback keeps the built object, and 10 frames are given for it to arrive.
            manager.BuildBySignature(hut, false, b => built = b);
            Engine.Frames(10);

            Assert.NotNull(built);
            // For the sub "hut", the built instance is expected to be named building_hut.
            Assert.Equal("building_hut", built.name);
            Assert.True(hut.IsConstructed);
            Assert.Same(built, manager.lastConstructedBuilding);
        }

        /// <summary>
        /// Requests for a building whose prefab is not there: one without onReady waits for nothing,
        /// and one with onReady leaves nothing pending, so once the prefab is there a request hands
        /// the building over.
        /// </summary>
        [Fact]
        public void FactoryRequestsThatFindNoPrefabLeaveNothingPending()
        {
            StartGame();
            var exceptions = new List<string>();
            // Exceptions are collected from the log, so any request that throws during a frame
            // fails the empty check below.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            var factory = Lay<GuardianFactory>("guardian.factory");
            var presences = new List<iTiniesFactoryObject>();
            var hut = new TinyIdentity { meta = MetaType.building, sub = "hut" };
            // A well request without onReady and a hut request with one are both made before any
            // prefab is registered. Each is expected to hand null to presences.
            factory.request(new TinyIdentity { meta = MetaType.building, sub = "well" }, presences.Add);
            factory.request(hut, presences.Add, _ => { });
            Engine.Frames(5);
            Assert.Empty(exceptions);

            Hut();
            factory.request(hut, presences.Add, _ => { });
            Engine.Frames(5);
            // Three presences are expected: null for the well, null for the first hut request, and
            // the hut building once its prefab is registered.
            Assert.Equal(new[] { null, null, "building_hut" }, presences.ConvertAll(p => (p as Component)?.name));
        }

        static T Controller<T>(GameObject parent) where T : CareActivityController
        {
            // Lays a care controller under the parent with its four care lists set empty, then
            // activates it.
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.SetParent(parent.transform, false);
            T controller = go.AddComponent<T>();
            SetField(controller, "cares", new List<VillageCareObject>());
            SetField(controller, "activCaresIndex", new List<int>());
            SetField(controller, "activCares", new List<VillageCareObject>());
            SetField(controller, "completedCares", new List<VillageCareObject>());
            go.SetActive(true);
            return controller;
        }

        static CareActivitiesShowManager LayVillage(System.Action<CareActivitiesShowManager> village = null)
        {
            StartGame();
            // Village care is unlocked, and the lantern rules and landlord book are set empty,
            // before the care manager wakes.
            GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageCare);
            var lanterns = ScriptableObject.CreateInstance<DataLanternUnlocks>();
            lanterns.unlockSteps = new DataLanternUnlocks.UnlockStep[0];
            var guardian = Object.FindAnyObjectByType<GuardianData>();
            SetField(guardian, "lanternUnlocks", lanterns);
            guardian.landlords = ScriptableObject.CreateInstance<LifletSignatures>();
            SetField(guardian.landlords, "buffPages", new DataSignature[0]);

            Construction();
            var tiny = new GameObject("tiny");
            TinySelector.instance.queueSelection(tiny.AddComponent<BrainCritterTiny>(), false);
            tiny.SetActive(false);
            // The care manager is laid with six controllers as its children. The optional callback
            // can add more before it wakes, as the event test does with its village events
            // controller.
            var care = Lay<CareActivitiesShowManager>("care", c =>
            {
                c.serial.instanceSuffix = "care";
                SetField(c, "playablesController", Controller<PlayableController>(c.gameObject));
                SetField(c, "helpablesController", Controller<HelpableController>(c.gameObject));
                SetField(c, "progressController", Controller<OisifController>(c.gameObject));
                SetField(c, "gardensController", Controller<GardenController>(c.gameObject));
                SetField(c, "cleanablesController", Controller<CleanableController>(c.gameObject));
                SetField(c, "villageQuestsController", Controller<VillageQuestsController>(c.gameObject));
                village?.Invoke(c);
            });
            Engine.Frames(30);
            return care;
        }

        [Fact]
        public void CareCycleIsBackAfterAReload()
        {
            var care = LayVillage();
            Assert.True(care.IsCareReady);
            // Cycle 3 is registered when the narrative tunnel ends, then saved by saveQuit, whose
            // task has to succeed within 180 frames.
            GlobalVillageFeatures.Instance.villageTimeCycle = 3;
            care.onVillageNarrativeTunnelEnded(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);
            var quit = SaveMgr.saveQuit();
            Engine.Frames(180);
            Assert.Equal(Cysharp.Threading.Tasks.UniTaskStatus.Succeeded, quit.Status);

            // After the runtime save is unloaded, a new village is laid and its private
            // lastRegisteredCycle is read back by reflection, expecting 3.
            SaveMgr.unloadRuntime();
            care = LayVillage();
            var field = typeof(CareActivitiesShowManager).GetField("lastRegisteredCycle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(3u, field.GetValue(care));
        }

        static T Event<T>(GameObject events) where T : CareActivityVillageEvent
        {
            // Adds a care event under the events object, inactive and with no decors.
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.SetParent(events.transform, false);
            T evt = go.AddComponent<T>();
            SetField(evt, "decors", new GameObject[0]);
            return evt;
        }

        static OisterNpcDialogs Dialogs(string name)
        {
            // Builds an inactive NPC dialog holder with an empty dialog list.
            var go = new GameObject(name);
            go.SetActive(false);
            var dialogs = go.AddComponent<OisterNpcDialogs>();
            dialogs.dialogs = new OisterNpcDialogs.NpcDialog[0];
            return dialogs;
        }

        /// <summary>
        /// The lantern feast's story scene offers the banquet event: its music starts on the boot's
        /// music emitter and the village freezes around it.
        /// </summary>
        [Fact]
        public void VillageEventStartsItsMusicAndFreezesTheVillage()
        {
            CareActivity_BanquetAftermath banquet = null;
            var care = LayVillage(c =>
            {
                var controller = Controller<VillageEventsController>(c.gameObject);
                var events = controller.gameObject;
                banquet = Event<CareActivity_BanquetAftermath>(events);
                // The banquet is the third of the three events in the controller's care list.
                SetField(controller, "cares", new List<VillageCareObject> { Event<CareActivity_CareTutorisation>(events), Event<CareActivity_HideAndSeek>(events), banquet });
                // The banquet's minigame sits on the same object as the event, and each of its
                // fields is given an empty or new value.
                var minigame = banquet.gameObject.AddComponent<OisterMinigame_BanquetAftermath>();
                SetField(minigame, "objectives", new[] { new CareObjective() });
                SetField(minigame, "wakeUpTinyOisters", new CareActivity_WakeUp[0]);
                SetField(minigame, "decoOisifs", new CareEvent_OisifSimple[0]);
                SetField(minigame, "decoOisifsParent", new GameObject("deco.oisifs"));
                SetField(minigame, "startDialog", Dialogs("dialog.start"));
                SetField(minigame, "hintDialog", Dialogs("dialog.hint"));
                SetField(minigame, "playerStartPos", new GameObject("player.start").transform);
                var lanravex = Lay<LanravexSpawnerTool>("lanravex");
                lanravex.BrainGetter = BrainSelector.Selected();
                SetField(minigame, "lanravexControler", lanravex);
                SetField(banquet, "minigame", minigame);
                SetField(c, "villageEventsController", controller);
            });
            SetField(Lay<CareEventUI>("care.event.ui"), "objectiveBubbles", new CareObjectiveBubble[0]);
            Lay<CareActivitiesFreezeManager>("freeze");
            var travel = Lay<OisterTravelToExplo>("travel");
            Engine.Frames(5);

            // Ending the tunnel with LANTERN_CUIT returns the event it offers, which should be the
            // banquet.
            Assert.Same(banquet, care.onVillageNarrativeTunnelEnded(CareActivitiesShowManager.VillageNarrativeTunnel.LANTERN_CUIT));
            Engine.Frames(90);

            // Once the event has run for 90 frames, the village_event parameter on the boot's
            // music emitter should read 1.
            FmodWrapper.Wrapper.musicEmitter.EventInstance.getParameterByName("village_event", out float level);
            Assert.Equal(1f, level);
            Assert.True(banquet.IsRunning);
            Assert.False(travel.IsFindable());
            Assert.True(banquet.IsSetup);
        }

        /// <summary>
        /// A bare activable care, so the drop test can lay cares with nothing but an unlock
        /// condition and decors.
        /// </summary>
        class Care : VillageCareActivable
        {
        }

        /// <summary>
        /// A locked care dropped from the list leaves the stored active indices in line: the next
        /// care is offered, not the already active one a second time.
        /// </summary>
        [Fact]
        public void DroppedLockedCareKeepsActiveIndicesInLine()
        {
            var controller = Controller<PlayableController>(new GameObject("village"));
            var cares = new List<VillageCareObject>();
            // With conditions Never, Always, Always, care0 is locked, care1 is free, and care2 is
            // subscribed as active below.
            foreach (var condition in new[] { VillageCareActivable.UnlockCondition.Never, VillageCareActivable.UnlockCondition.Always, VillageCareActivable.UnlockCondition.Always })
                cares.Add(Lay<Care>("care" + cares.Count, c =>
                {
                    SetField(c, "unlock", new VillageCareActivable.UnlockConditionData { unlockCondition = condition });
                    SetField(c, "decors", new GameObject[0]);
                }));
            var (free, active) = (cares[1], cares[2]);
            SetField(controller, "cares", cares);
            controller.SubscribeToController(active, true);

            // Asking for 3 cares drops the locked care0. The stored active list is expected to
            // hold the active care and then the free one, not the active care twice.
            controller.MakeCaresAvailable(3);

            var field = typeof(CareActivityController).GetField("activCares", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(new[] { active, free }, (List<VillageCareObject>)field.GetValue(controller));
        }

        /// <summary>
        /// A saved graph comes back as it was saved: a two-way link once each way, a one-way link
        /// one way only, and no path against its direction.
        /// </summary>
        [Fact]
        public void SavedNavGraphLoadsItsLinksAsSaved()
        {
            // Node a is at the origin, b one unit right and c one unit up.
            var (a, b, c) = (new ConstructionNavNode(Vector2.zero), new ConstructionNavNode(Vector2.right), new ConstructionNavNode(Vector2.up));
            var graph = new ConstructionNavGraph();
            // a links to b and c, b links back to a, and c links to nothing. That makes a–b
            // two-way and a→c one-way.
            graph.loadData(new List<ConstructionNavNode> { a, b, c }, new List<NavLinkData>
            {
                new NavLinkData { startNodeID = a.ID, neighboursIDS = new List<int> { b.ID, c.ID } },
                new NavLinkData { startNodeID = b.ID, neighboursIDS = new List<int> { a.ID } },
            });

            Assert.Equal(new[] { b, c }, graph.getLinks()[a.ID]);
            Assert.Equal(new[] { a }, graph.getLinks()[b.ID]);
            Assert.Empty(graph.getLinks()[c.ID]);
            // Since c has no links, no path from c to a is found, even though a links to c.
            Assert.Empty(graph.FindPathToNode(c, a));
        }
    }
}
