/*
 * Plays village activities on a booted game. It covers the lantern unlock steps and lantern-count
 * conditions, QTE minigames driven by a virtual gamepad, the fishing event's treasure rolls, and
 * the happiness bar across a save and reload. Qte and LayQteGame build each minigame under an
 * inactive root, so every field is set before the components wake. Each test then activates the
 * root and waits some frames before launching. Input comes from the gamepad that TinyLayout.Level
 * returns, and the cook tiny, once selected, is the one the spawner tool moves.
 */
using System.Collections.Generic;
using DalteLix.Host;
using HutongGames.PlayMaker;
using UnityEngine.StandIn;
using UnityEngine;
using Xunit;

namespace DalteLix.Tests
{
    public class VillageJobsTests : EngineTest
    {
        [Fact]
        public void LanternStepsRaiseTheIdleCountAndRefuseWithTooFewBuildings()
        {
            GameBoot.Start();
            // The check expects a positive result from running up to the home menu, and shows
            // GameBoot.Waiting() as the message if it fails.
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());
            var rules = ScriptableObject.CreateInstance<DataLanternUnlocks>();
            // The first step needs no buildings and adds 2 tinies; the second needs 3 buildings
            // and adds 4. After one unlock the idle count is 2, and after three unlocks it is 6,
            // which is 2 + 4.
            rules.unlockSteps = new[]
            {
                new DataLanternUnlocks.UnlockStep { numBuildingsToUnlockStep = 0, numTiniesToUnlock = 2 },
                new DataLanternUnlocks.UnlockStep { numBuildingsToUnlockStep = 3, numTiniesToUnlock = 4 }
            };
            // Swaps these two steps in as the guardian's lantern rules, so the counts asserted
            // below follow from them.
            SetField(GuardianData.Instance, "lanternUnlocks", rules);
            var availability = new TicondLanternAvailability();

            Assert.Equal(0u, OisterActivityLantern.CurrentStep);
            Assert.Equal(0u, SaveViewEvents.CountOisif());
            // At step 0, availability holds because the next step needs 0 buildings. After it is
            // taken, the next step needs 3 buildings, and this test lays none, so availability
            // stays false.
            Assert.True(availability.IsSatisfied());

            DebugUnlocker.unlockNextLantern();
            Assert.Equal(1u, OisterActivityLantern.CurrentStep);
            Assert.Equal(2u, SaveViewEvents.CountOisif());
            Assert.Equal(0u, SaveViewEvents.LanternThresholdCount);
            Assert.False(availability.IsSatisfied());

            DebugUnlocker.unlockNextLantern();
            DebugUnlocker.unlockNextLantern();
            Assert.Equal(3u, GlobalVillageFeatures.Instance.lanternCount);
            Assert.Equal(6u, SaveViewEvents.CountOisif());
            Assert.False(availability.IsSatisfied());
        }

        [Fact]
        public void LanternConditionIsSatisfiedOnceTheLanternCountReachesTheRequestedOne()
        {
            SaveMgr.runtimeBoot();
            Engine.Frames(120);
            // Three lantern steps give a lantern count of 3, which falls between the counts of 2
            // and 4 that the two gates below ask for.
            for (int i = 0; i < 3; i++)
                GlobalVillageFeatures.Instance.incrLanternStep();
            // Builds a PlayMaker gate whose check action fires ENOUGH or TOO FEW for the requested
            // count, each event leading to its own state.
            PlayMakerFSM Gate(int requested)
            {
                var fsm = new GameObject("gate").AddComponent<PlayMakerFSM>();
                fsm.Fsm.AddState("check", new TicondMakerHasEnoughLantern { requestedCount = requested, isSatisfied = FsmEvent.GetFsmEvent("ENOUGH"), isNotSatisfied = FsmEvent.GetFsmEvent("TOO FEW") });
                fsm.Fsm.AddState("open");
                fsm.Fsm.AddState("closed");
                fsm.Fsm.AddTransition("check", "ENOUGH", "open");
                fsm.Fsm.AddTransition("check", "TOO FEW", "closed");
                return fsm;
            }
            var (two, four) = (Gate(2), Gate(4));
            // With 3 lanterns, the gate asking for 2 should reach open and the gate asking for 4
            // should reach closed.
            Engine.Frames(5);

            Assert.Equal("open", two.Fsm.ActiveStateName);
            Assert.Equal("closed", four.Fsm.ActiveStateName);
        }

        /// <summary>
        /// A QTE as its prefab holds it, with no modules.
        /// </summary>
        static T Qte<T>(string name, Transform parent) where T : QTE
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var qte = go.AddComponent<T>();
            SetField(qte, "invariantModules", new List<QTEModule>());
            SetField(qte, "specificModules", new List<QTEModule>());
            return qte;
        }

        /// <summary>
        /// A QTE minigame as its prefab holds it, left inactive: a south-button press QTE, the start
        /// spot 2 units right, and a spawner tool that moves the selected tiny.
        /// </summary>
        static T LayQteGame<T>(GameObject root) where T : OisterMinigameVillageQte
        {
            // The root is made inactive first, so the QTE, spawner tool and minigame added below
            // only wake when the caller activates it with every field set.
            root.SetActive(false);
            var press = Qte<ButtonPressQTE>("qte", root.transform);
            SetField(press, "_button", InputButtons.PAD_SOUTH);
            var spot = new GameObject("start").transform;
            spot.SetParent(root.transform, false);
            // This sets a world position of x = 2, and the win check in the launch test expects
            // the tiny to end near it.
            spot.position = new Vector2(2f, 0f);
            var tool = root.AddComponent<LanravexSpawnerTool>();
            // The tool acts on whichever tiny is selected, so each test selects its tiny before
            // launching.
            tool.BrainGetter = new BrainSelector { selector = BrainSelector.SelectorType.Selected };
            var game = root.AddComponent<T>();
            SetField(game, "lanravexControler", tool);
            SetField(game, "playerStartActPos", spot);
            SetField(game, "qteController", press);
            return game;
        }

        [Fact]
        public void QteMinigameLaunchedOnceIsWonByItsQteAndStoppedByAFailure()
        {
            var pad = TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);

            var root = new GameObject("minigame");
            var game = LayQteGame<OisterMinigame_QteExample>(root);
            var events = new List<string>();
            game.onGameLaunch += () => events.Add("launch");
            game.onGameStop += () => events.Add("stop");
            game.onGameWon += () => events.Add("won");
            root.SetActive(true);
            Engine.Frames(30);

            // Launching twice in a row is expected to start a single game: the event list below
            // holds only one launch for it.
            game.LaunchGame();
            game.LaunchGame();
            Engine.Frames(90);
            Assert.True(game.GameIsInProgress());
            // South is the button the press QTE waits for, so this press wins the game.
            pad.buttonSouth.Press();
            pad.buttonSouth.Release();
            Engine.Frames(5);
            Assert.False(game.GameIsInProgress());
            // After the win the tiny should stand within half a unit of the start spot at x = 2.
            Assert.InRange(tiny.transform.position.x, 1.5f, 2.5f);

            game.LaunchGame();
            Engine.Frames(90);
            // East is not the awaited button, so this press fails the QTE and stops the game
            // without a win.
            pad.buttonEast.Press();
            pad.buttonEast.Release();
            Engine.Frames(5);
            Assert.False(game.GameIsInProgress());
            // The won game reports stop before won, and the failed second game reports only launch
            // and stop.
            Assert.Equal(new[] { "launch", "stop", "won", "launch", "stop" }, events);
        }

        /// <summary>
        /// The puddle game is won on its third QTE success (8.5 s apart), and a new launch starts
        /// from no success: failing it is a plain stop.
        /// </summary>
        [Fact]
        public void PuddleGameIsWonOnItsThirdQteAndALaunchAfterStartsOver()
        {
            var pad = TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);

            var root = new GameObject("puddle");
            var trigger = new GameObject("trigger");
            trigger.transform.SetParent(root.transform, false);
            var game = LayQteGame<OisterMinigame_Flaque>(root);
            // The puddle game also holds a care trigger, placed on its own child of the root.
            SetField(game, "trigger", trigger.AddComponent<OisterCareTrigger>());
            var events = new List<string>();
            game.onGameStop += () => events.Add("stop");
            game.onGameWon += () => events.Add("won");
            root.SetActive(true);
            Engine.Frames(30);

            game.LaunchGame();
            // Each round waits 600 frames before the south press, and the third success is
            // expected to end the game as won.
            for (int i = 0; i < 3; i++)
            {
                Engine.Frames(600);
                pad.buttonSouth.Press();
                pad.buttonSouth.Release();
                Engine.Frames(5);
            }
            Assert.False(game.GameIsInProgress());

            // A new launch starts from no successes, so the east press below fails it and only a
            // stop is reported.
            game.LaunchGame();
            Engine.Frames(90);
            Assert.True(game.GameIsInProgress());
            pad.buttonEast.Press();
            pad.buttonEast.Release();
            Engine.Frames(5);
            Assert.Equal(new[] { "stop", "won", "stop" }, events);
        }

        /// <summary>
        /// The contest's fishing game: cast (the south press), hook and catch QTEs in sequence, each
        /// catch a roll for the treasure, the third one sure. Each time its activity is made available
        /// it rolls again.
        /// </summary>
        [Fact]
        public void EventFishingRollsForItsTreasureAgainEachTimeItsActivityMakesItAvailable()
        {
            var pad = TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);

            var root = new GameObject("fishing");
            var game = LayQteGame<OisterMinigame_FishingForEvent>(root);
            var sequence = Qte<SequentialQTE>("sequence", root.transform);
            // The single press QTE from LayQteGame is moved under a sequential QTE, and west and
            // north steps are added after it. This makes the south, west, north order that the
            // fishing rounds press.
            game.GetQTEController().transform.SetParent(sequence.transform, false);
            foreach (var button in new[] { InputButtons.PAD_WEST, InputButtons.PAD_NORTH })
                SetField(Qte<ButtonPressQTE>("step", sequence.transform), "_button", button);
            // The sequence replaces the single press as the game's QTE controller.
            SetField(game, "qteController", sequence);
            SetField(game, "catchSpriteRenderer", GameBoot.Child<SpriteRenderer>(root, "catch"));
            SetField(game, "possibleCatchSprites", new Sprite[1]);
            SetField(game, "vfxHook", GameBoot.Child<ParticleSystem>(root, "vfx.hook"));
            SetField(game, "vfxCatch", GameBoot.Child<ParticleSystem>(root, "vfx.catch"));
            SetField(game, "confettiVfx", new ParticleSystem[0]);
            var treasure = ScriptableObject.CreateInstance<SignatureTreasure>();
            SetField(treasure, "identity", new TinyIdentity { meta = MetaType.treasure, sub = "boot" });
            treasure.ui = new SignatureUi { icons = new Sprite[0] };
            SetField(game, "treasureSignature", treasure);
            var activity = new GameObject("activity.fishing").AddComponent<CareActivity_Fishing>();
            SetField(activity, "minigame", game);
            SetField(activity, "isManagedbyCareEvent", true);
            SetField(activity, "decors", new GameObject[0]);
            int treasures = 0;
            // Counts treasures fished across both rounds; Fish compares the total with the round
            // number.
            game.onTreasureFished += () => treasures++;
            root.SetActive(true);
            Engine.Frames(30);

            // Fish makes the activity available, then plays up to three full games, stopping early
            // once the total reaches the round number. Round 1 needs one treasure and round 2 a
            // second, which only comes if making the activity available again rolled anew.
            void Fish(int round)
            {
                activity.MakeAvailable();
                for (int i = 0; i < 3 && treasures < round; i++)
                {
                    game.LaunchGame();
                    Engine.Frames(90);
                    foreach (var button in new[] { pad.buttonSouth, pad.buttonWest, pad.buttonNorth })
                    {
                        button.Press();
                        button.Release();
                        // Each button press is followed by 600 frames before the next one.
                        Engine.Frames(600);
                    }
                    Assert.False(game.GameIsInProgress());
                }
                Assert.Equal(round, treasures);
            }
            Fish(1);
            Fish(2);
        }

        [Fact]
        public void HappinessGainsFillTheBarCarryOverAndTheLevelIsSaved()
        {
            TinyLayout.Level("job/cook");
            var tiny = TinyLayout.Tiny("job/cook", new Vector2(0f, 0.1f));
            Engine.Frames(30);
            TinySelector.instance.setControllableSelection(tiny);
            SaveViewEvents.unlockCare();
            var construction = new GameObject("construction");
            construction.SetActive(false);
            construction.AddComponent<TiniesConstructionManager>().dataBasicMovement = ScriptableObject.CreateInstance<DataBasicMovement>();
            construction.SetActive(true);
            // Builds the happiness object inactive, gives it its save suffix, then wakes it and
            // waits 30 frames. The second instance, laid the same way, reads back the saved level
            // and bar.
            VillageHappiness Happiness()
            {
                var go = new GameObject("happiness");
                go.SetActive(false);
                var happiness = go.AddComponent<VillageHappiness>();
                happiness.serial = new MiomeSignature { instanceSuffix = "happiness" };
                go.SetActive(true);
                Engine.Frames(30);
                return happiness;
            }
            var first = Happiness();
            Assert.Same(first, VillageHappiness.Instance);
            // A new happiness starts at level 1, and the +3 below leaves the bar at exactly 3, so
            // the bar starts empty.
            Assert.Equal(1, first.CurrentHappinessLvl);

            first.IncHappinessBar(3f, Vector3.zero, false);
            Assert.Equal(3f, first.CurrentHappinessBar);
            // Gains of zero and below leave the bar unchanged at 3.
            first.IncHappinessBar(0f, Vector3.zero, false);
            first.IncHappinessBar(-2f, Vector3.zero, false);
            Assert.Equal(3f, first.CurrentHappinessBar);
            // 3 + 4 = 7 raises the level to 2 and leaves 2 in the bar, so level 1's bar took 5 and
            // the remainder carried over.
            first.IncHappinessBar(4f, Vector3.zero, false);
            Assert.Equal(2, first.CurrentHappinessLvl);
            Assert.Equal(2f, first.CurrentHappinessBar);

            // The saved values are read by a new instance, laid after the first one is destroyed
            // and a frame has passed.
            SaveQuitAndReload();
            Object.Destroy(first.gameObject);
            Engine.Frame();
            var again = Happiness();
            Assert.Equal(2, again.CurrentHappinessLvl);
            Assert.Equal(2f, again.CurrentHappinessBar);
        }
    }
}
