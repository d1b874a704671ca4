/*
 * Drives "job/cook" tinies through small hand-built levels with a gamepad and checks how the world
 * acts on them: death and token-paid resurrection, fly following, timed death and dirt zones,
 * portal crossings, trinket pickup, a buried checkpoint, and a door's state across a save. Tiny
 * builds each tiny with a bounding box and extra kappas, then runs 30 frames so they have started.
 * Area builds a zone whose box spans given x bounds and leaves it inactive until the caller has
 * set its fields. Walk is a fixed 45-frame stroll, which the pickup and door tests use to reach
 * things 3.5 to 4.5 units to the right.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class CreatureWorldTests : EngineTest
    {
        /// <summary>
        /// Holds the stick in one direction for 35 frames, then lets the tiny stop for 10.
        /// </summary>
        static void Walk(UnityEngine.InputSystem.Gamepad pad, Vector2 direction)
        {
            // Both phases have fixed lengths, so repeated calls are comparable, and the 10
            // released frames let the tiny stop before the caller asserts anything.
            pad.leftStick.Set(direction);
            Engine.Frames(35);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(10);
        }

        /// <summary>
        /// A tiny of the prefab, with the kappas and balancing data a job needs beside the walking ones.
        /// </summary>
        static BrainCritterTiny Tiny(Vector2 position, DataBalancing data, params System.Type[] kappas)
        {
            var tiny = TinyLayout.Tiny("job/cook", position);
            var balancing = tiny.GetComponentInChildren<KappaBalancing>();
            // The list is private, so it is read by reflection and extended in place; being a
            // reference, it is the same list object the component holds.
            var extra = (List<DataBalancing>)typeof(KappaBalancing).GetField("additionalData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(balancing);
            // A null argument adds nothing, so tinies that only walk pass null.
            if (data != null)
                extra.Add(data);
            var bbox = new GameObject("bbox").AddComponent<BoundingBoxBounds>();
            bbox.transform.SetParent(tiny.transform, false);
            // Centre (0, 0.5) with size (0.6, 1) gives a box 0.6 wide that runs from the tiny's
            // pivot to one unit above it, in the bbox's local space.
            bbox.bbLocal = new Bounds(new Vector3(0f, 0.5f), new Vector3(0.6f, 1f));
            // The tiny reads its box from the private _bbox field, so it is wired by reflection,
            // as an inspector reference would be.
            SetField(tiny, "_bbox", bbox);
            foreach (System.Type kappa in kappas)
                tiny.Add((KappaBase)balancing.gameObject.AddComponent(kappa));
            // Thirty frames let the new components start before the caller drives them.
            Engine.Frames(30);
            return tiny;
        }

        [Fact]
        public void KilledTinyLeavesTheSelectionAndTheRitualSpendsTokensToResurrect()
        {
            // The returned pad is the gamepad the level reads; the shoulder presses below go
            // through it.
            var pad = TinyLayout.Level("job/cook");
            LayerMask.SetLayerName(TinyLayout.GroundLayer, "Ground");
            var level = new GameObject("level");
            // The object stays inactive while both components are added, so neither wakes until
            // both are on it and the object is switched on.
            level.SetActive(false);
            level.AddComponent<AutoSelectionSwitcher>();
            var tokens = level.AddComponent<ResurrectionTokens>();
            level.SetActive(true);
            // The dying tiny stands at x 0 and the healer at x 2; only the healer carries
            // KappaToResurrectOthers and extra DataMiscellaneous balancing data.
            var dying = Tiny(new Vector2(0f, 0.1f), null, typeof(KappaToDie));
            var healer = Tiny(new Vector2(2f, 0.1f), ScriptableObject.CreateInstance<DataMiscellaneous>(), typeof(KappaToDie), typeof(KappaToResurrectOthers));
            dying.SetPlayable(true);
            healer.SetPlayable(true);
            TinySelector.instance.setControllableSelection(dying);
            // The count starts at one, and the rituals below spend it.
            Assert.Equal(1, tokens.tokens);

            BrainUtility.Kill(dying);
            Assert.True(dying.IsDead());
            Assert.False(dying.IsSelectable());
            // Seventy frames give the selection time to move off the dead tiny and onto the other
            // playable one.
            Engine.Frames(70);
            Assert.Same(healer, TinySelector.instance.getCurrentTiny());

            // A direct Resurrect call brings the tiny back within one frame.
            dying.Resurrect();
            Engine.Frame();
            Assert.True(dying.IsAlive());

            // The revive feature is unlocked before the rituals, unlike for the direct Resurrect
            // above.
            GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.revive);
            var alive = new List<bool>();
            for (int ritual = 0; ritual < 2; ritual++)
            {
                BrainUtility.Kill(dying);
                Engine.Frames(70);
                // Each ritual holds the right shoulder for 100 frames while the healer is
                // selected, then releases it and waits 10 frames.
                pad.rightShoulder.Press();
                Engine.Frames(100);
                pad.rightShoulder.Release();
                Engine.Frames(10);
                alive.Add(dying.IsAlive());
            }
            // The first ritual spends the only token and revives the tiny; the second finds none
            // left, so the tiny stays dead.
            Assert.Equal(new[] { true, false }, alive);
            Assert.Equal(0, tokens.tokens);
        }

        /// <summary>
        /// Builds an inactive zone of type T whose box spans x from left to right and y from 0 to
        /// 2; the caller then sets its public fields and activates it. For left 3 and right 6, the
        /// box is centred at x 4.5 with width 3.
        /// </summary>
        static T Area<T>(string name, float left, float right, string field = "_bbox") where T : OisterBase
        {
            var go = new GameObject(name);
            // The object is kept inactive so the private box field is in place before the
            // component starts.
            go.SetActive(false);
            var box = new GameObject("bbox").AddComponent<BoundingBoxBounds>();
            box.transform.SetParent(go.transform, false);
            box.transform.position = new Vector2((left + right) / 2f, 1f);
            box.bbLocal = new Bounds(Vector3.zero, new Vector3(right - left, 2f));
            T area = go.AddComponent<T>();
            // Zone types name their private box field differently, so the caller passes the name;
            // here trinkets, checkpoints and doors use "bbox".
            SetField(area, field, box);
            return area;
        }

        [Fact]
        public void FliesInSingleFollowModeLeaveADirtyTinyToTheOneFlyFollowingIt()
        {
            TinyLayout.Level("job/cook");
            var tiny = Tiny(new Vector2(0f, 0.1f), null, typeof(KappaToBeFollowByFly));
            tiny.SetPlayable(true);
            var melasse = tiny.GetComponentInChildren<KappaBalancing>().gameObject.AddComponent<KappaDirtyMelasse>();
            SetField(melasse, "particlesPattern", "melasse");
            tiny.Add(melasse);
            // The firefly pivot sits 1.5 above the tiny's origin and is the point the asserts
            // expect the following fly to reach.
            var pivot = new GameObject("firefly").transform;
            pivot.SetParent(tiny.transform, false);
            pivot.localPosition = new Vector3(0f, 1.5f);
            SetField(tiny.GetConcreteCapacityOfType<KappaVisualInfo>(), "_fireflyPivot", pivot);
            OisterFly Fly(float x)
            {
                var fly = new GameObject("fly").AddComponent<OisterFly>();
                // Both flies start at the pivot's height, 3 units to its left and right, which is
                // inside their 5-unit distanceFromFly.
                fly.transform.position = new Vector2(x, 1.5f);
                fly.distanceFromFly = 5f;
                return fly;
            }
            var flies = new[] { Fly(-3f), Fly(3f) };
            // Thirty frames let the flies and kappas start before the tiny gets dirty.
            Engine.Frames(30);

            // After the tiny gets dirty and 180 frames pass, exactly one fly sits on the pivot and
            // the other is back at its starting point.
            melasse.GetDirty();
            Engine.Frames(180);
            Assert.Equal(1, flies.Count(fly => Vector2.Distance(fly.transform.position, pivot.position) < 0.1f));
            Assert.Equal(1, flies.Count(fly => Vector2.Distance(fly.transform.position, fly.flyInitialPosition) < 0.1f));

            // The fly that goes away leaves the tiny to the other one.
            OisterFly follower = flies.First(fly => Vector2.Distance(fly.transform.position, pivot.position) < 0.1f);
            follower.dematerialize();
            Engine.Frames(180);
            Assert.True(Vector2.Distance(flies.First(fly => fly != follower).transform.position, pivot.position) < 0.1f);
        }

        [Fact]
        public void DeathTimerKillsTheTinyInsideAndDirtZonesDirtyAndWash()
        {
            var pad = TinyLayout.Level("job/cook");
            // The death zone spans x 3 to 6, and the tiny inside it stands at 4.5, its centre.
            var timer = Area<OisterDeathTimer>("drown", 3f, 6f);
            // With 2.5 seconds before death, the tiny is still alive after 40 frames and dead
            // after 120.
            timer.timeBeforeDie = 2.5f;
            timer.gameObject.SetActive(true);
            // Petrol spans x -6 to -3 and water spans x -12 to -9, so a walker leaving 0 to the
            // left meets the petrol first.
            var mud = Area<OisterSetDirty>("petrol", -6f, -3f);
            mud.liquidType = OisterSetDirty.FluidType.petrol;
            mud.gameObject.SetActive(true);
            var water = Area<OisterSetDirty>("water", -12f, -9f);
            water.liquidType = OisterSetDirty.FluidType.water;
            water.gameObject.SetActive(true);
            var inside = Tiny(new Vector2(4.5f, 0.1f), null, typeof(KappaToDie));
            // Only the walker carries KappaDirtyPetrol, whose dirty state the asserts read.
            var walker = Tiny(new Vector2(0f, 0.1f), null, typeof(KappaToDie), typeof(KappaDirtyPetrol));

            Engine.Frames(40);
            Assert.True(inside.IsAlive());
            Engine.Frames(80);
            Assert.True(inside.IsDead());

            TinySelector.instance.setControllableSelection(walker);
            // The stick is held left for 105 frames: by frame 45 the walker is dirty from the
            // petrol, and by the end it is past x -9, in the water, and clean again.
            pad.leftStick.Set(Vector2.left);
            Engine.Frames(45);
            Assert.True(walker.GetConcreteCapacityOfType<KappaDirtyPetrol>().IsDirty());
            Engine.Frames(60);
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(5);
            Assert.True(walker.transform.position.x < -9f);
            Assert.False(walker.GetConcreteCapacityOfType<KappaDirtyPetrol>().IsDirty());
            // Neither liquid zone kills the walker.
            Assert.True(walker.IsAlive());
        }

        [Fact]
        public void TinyCrossingPortalsRaisesInAndOutAndAOneShotPortalOnce()
        {
            var pad = TinyLayout.Level("job/cook");
            var crossed = new List<string>();
            // Each portal is a 1-wide, 3-high object at the given x. It is built inactive so the
            // private oneShot field is set before it starts, and every crossing appends the
            // portal's name with :in or :out.
            ZonePortalOnce Portal(string name, float x, bool oneShot)
            {
                var go = new GameObject(name);
                go.SetActive(false);
                go.transform.position = new Vector2(x, 1f);
                go.transform.localScale = new Vector3(1f, 3f, 1f);
                var portal = go.AddComponent<ZonePortalOnce>();
                SetField(portal, "oneShot", oneShot);
                portal.onCross += (zone, crosser, inside) => crossed.Add(zone.name + (inside ? ":in" : ":out"));
                go.SetActive(true);
                return portal;
            }
            var gate = Portal("gate", 2f, false);
            var once = Portal("once", 4f, true);
            var tiny = Tiny(new Vector2(0f, 0.1f), null, typeof(KappaNavigator));
            TinySelector.instance.setControllableSelection(tiny);
            Engine.Frames(30);

            // Two round trips of 45 frames right and 45 frames left take the tiny through the gate
            // at x 2, and on the first trip through the one-shot portal at x 4 as well.
            for (int trip = 0; trip < 2; trip++)
            {
                pad.leftStick.Set(Vector2.right);
                Engine.Frames(45);
                pad.leftStick.Set(Vector2.left);
                Engine.Frames(45);
            }
            pad.leftStick.Set(Vector2.zero);
            Engine.Frames(5);

            // Rightward crossings record :in and leftward ones :out; the one-shot portal records
            // only its first crossing, while the gate records all four.
            Assert.Equal(new[] { "gate:in", "once:in", "gate:out", "gate:in", "gate:out" }, crossed);
            Assert.True(once.isOnceCrossed());
            Assert.False(gate.isOnceCrossed());
        }

        [Fact]
        public void FoundTrinketShowsItsPromptAndItsVerbPicksItUpIntoTheEncyclopedia()
        {
            var pad = TinyLayout.Level("job/cook");
            // The ingredient's identity, meta ingredient with sub "shell", shows up again in the
            // postcard "+ingredient.shell" checked below.
            var shell = ScriptableObject.CreateInstance<SignatureIngredients>();
            SetField(shell, "identity", new TinyIdentity { meta = MetaType.ingredient, sub = "shell" });
            shell.ui = new SignatureUi { icons = new Sprite[0] };
            var input = new InteractableInput();
            // The pickup verb is bound to the west pad button, which the test presses below.
            SetField(input, "averbs", new[] { new ActionVerb { verb = DalteLix.Host.GameBoot.Verb("pickup", InputButtons.PAD_WEST) } });
            // The trinket's box spans x 3.5 to 4.5, which is within reach after one Walk to the
            // right.
            var trinket = Area<OisterTrinket>("trinket", 3.5f, 4.5f, "bbox");
            SetField(trinket, "signature", shell);
            SetField(trinket, "interaction", input);
            trinket.gameObject.SetActive(true);
            var tiny = Tiny(new Vector2(0f, 0.1f), null, typeof(KappaTouchablesFinder), typeof(KappaToTouch));
            TinySelector.instance.setControllableSelection(tiny);
            var prompt = CommonUiMgr.instance.contextActionMgr;
            Engine.Frames(10);
            Assert.False(prompt.isVisible());

            // Walking right brings up the prompt, walking back hides it, and a third walk returns
            // the tiny to the trinket for the press.
            Walk(pad, Vector2.right);
            Assert.True(prompt.isVisible());
            Walk(pad, Vector2.left);
            Assert.False(prompt.isVisible());
            Walk(pad, Vector2.right);

            // Press and release happen in the same frame; ten frames later the pickup has run.
            pad.buttonWest.Press();
            pad.buttonWest.Release();
            Engine.Frames(10);
            Assert.True(SaveViewEncyclopedia.IsUnlocked(shell));
            Assert.True(trinket.IsPickedUp());
            Assert.True(SaveViewEvents.PostGlobals.hasPostcard("+ingredient.shell"));
            Assert.False(prompt.isVisible());
            var banner = CommonUiMgr.instance.discoveryFeedback.GetComponentInChildren<UiCollectFeedback>();
            Assert.True(banner.isVisible());
            Assert.StartsWith("- ", banner.textType.text);
        }

        /// <summary>
        /// A checkpoint laid without an activator finishes its delayed setup buried: inactive and
        /// not findable until a ticout unlocks it.
        /// </summary>
        [Fact]
        public void CheckpointWithoutActivatorIsSetUpBuried()
        {
            TinyLayout.Level("job/cook");
            var checkpoint = Area<OisterCheckpoint>("checkpoint", 3f, 5f, "bbox");
            SetField(checkpoint, "deathStones", new Animator[0]);
            checkpoint.gameObject.SetActive(true);
            Engine.Frames(30);
            Assert.True(checkpoint.IsReadyDelayed);
            Assert.False(checkpoint.IsFindable());
        }

        [Fact]
        public void DoorOpenedByItsVerbIsOpenAgainAfterASaveAndAReload()
        {
            var pad = TinyLayout.Level("job/cook");
            // Each call builds the door the same way, with serial suffix "door-1", so the door
            // made after the reload carries the same serial as the saved one.
            OisterDoor Door()
            {
                var input = new InteractableInput();
                SetField(input, "averbs", new[] { new ActionVerb { verb = DalteLix.Host.GameBoot.Verb("open", InputButtons.PAD_WEST) } });
                var door = Area<OisterDoor>("door", 3.5f, 4.5f, "bbox");
                door.serial = new MiomeSignature { instanceSuffix = "door-1" };
                // The door's single blocker is a trigger box collider on the door object; the
                // asserts read its enabled flag as closed (on) or open (off).
                door.blockers = new Collider2D[] { door.gameObject.AddComponent<BoxCollider2D>() };
                door.blockers[0].isTrigger = true;
                SetField(door, "interaction", input);
                door.gameObject.SetActive(true);
                return door;
            }
            var first = Door();
            var tiny = Tiny(new Vector2(0f, 0.1f), null, typeof(KappaTouchablesFinder), typeof(KappaToTouch));
            TinySelector.instance.setControllableSelection(tiny);
            // The door is closed at first: its blocker is on before the tiny walks up.
            Assert.True(first.blockers[0].enabled);
            Walk(pad, Vector2.right);
            pad.buttonWest.Press();
            pad.buttonWest.Release();
            Engine.Frames(5);
            Assert.False(first.blockers[0].enabled);

            SaveQuitAndReload();
            // Destroy takes effect at the end of the frame, so a frame passes before the new door
            // with the same serial is made.
            Object.Destroy(first.gameObject);
            Engine.Frame();
            var again = Door();
            Engine.Frames(30);
            // The rebuilt door comes up open, with its blocker off, without any input.
            Assert.False(again.blockers[0].enabled);
        }
    }
}
