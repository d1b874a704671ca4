/*
 * Assembles a tiny by hand from its brain and kappa components, and checks that upgrading its
 * umbrella kappa lets a pad press open the upgraded umbrella. A second test boots the game and
 * checks that unlocking a power shows the discovery banner. Part and Umbrella build the child
 * objects those components expect; an umbrella is an Animator with a canopy/top chain under it.
 */
using System.Collections.Generic;
using DalteLix.Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace DalteLix.Tests
{
    public class KappaTests : EngineTest
    {
        static GameObject Part(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        static Animator Umbrella(Transform parent, string name)
        {
            var animator = Part(parent, name).AddComponent<Animator>();
            Part(Part(animator.transform, "canopy").transform, "top");
            return animator;
        }

        /// <summary>
        /// A tiny with the kappas its umbrella reads; the umbrella proxy holds both versions of the
        /// umbrella.
        /// </summary>
        [Fact]
        public void UpgradedUmbrellaOpens()
        {
            var root = new GameObject("tiny");
            // The root stays inactive while fields are set, so each kappa starts with its
            // serialized references in place.
            root.SetActive(false);
            var brain = root.AddComponent<BrainTinyHeretic>();
            var body = root.AddComponent<Rigidbody2D>();
            Part(root.transform, "body").AddComponent<BoxCollider2D>();
            var kappas = Part(root.transform, "kappas");
            var collisionInfo = kappas.AddComponent<KappaCollisionInfo>();
            SetField(collisionInfo, "rigidBody2D", body);
            SetField(collisionInfo, "masks", ScriptableObject.CreateInstance<DataDetection>());
            SetField(kappas.AddComponent<KappaRigidbody2DProxy>(), "rigidBody2D", body);
            kappas.AddComponent<KappaVisualInfo>();
            kappas.AddComponent<KappaGroundEventPublisher>();
            kappas.AddComponent<KappaVisualEventPublisher>();
            kappas.AddComponent<KappaMotionModifiersProxy>();
            // An empty module array, so the dispatcher has no modules to run.
            SetField(kappas.AddComponent<KappaEventDispatcher>(), "modules", new EventDispatcherModule[0]);
            kappas.AddComponent<KappaEmitterBridge>();
            var balancing = kappas.AddComponent<KappaBalancing>();
            // Balancing data for basic movement and the umbrella job, with no additional data.
            SetField(balancing, "data", new List<DataBalancing> { ScriptableObject.CreateInstance<DataBasicMovement>(), ScriptableObject.CreateInstance<DataJobUmbreller>() });
            SetField(balancing, "additionalData", new List<DataBalancing>());
            var proxy = kappas.AddComponent<KappaUmbrellaProxy>();
            // Each of the three umbrella arrays holds two entries, one per umbrella version.
            SetField(proxy, "umbrellaAnimators", new[] { Umbrella(kappas.transform, "umbrella"), Umbrella(kappas.transform, "umbrella2") });
            SetField(proxy, "umbrellasInTinyRig", new[] { Part(kappas.transform, "rig"), Part(kappas.transform, "rig2") });
            SetField(proxy, "umbrellasInTinyBackPoseRig", new[] { Part(kappas.transform, "back"), Part(kappas.transform, "back2") });
            Part(root.transform, "umbrella").AddComponent<KappaToUseUmbrella>();
            root.SetActive(true);
            Engine.Frames(3);
            // After three frames of startup, the controller is put in its default input state and
            // given three more frames before the upgrade.
            brain.controller.SetState<MastaDefaultInput>();
            Engine.Frames(3);

            // The upgrade selects the brain by direct reference and names the kappa to replace;
            // one frame later the west pad button is sent to the controller.
            new TicoutUpgradeKappa { brain = new BrainSelector { selector = BrainSelector.SelectorType.ByReference, reference = brain }, kappaToUpgrade = nameof(KappaToUseUmbrella) }.Execute();
            Engine.Frame();
            ((ISelectableButton)brain.controller).onButton(InputButtons.PAD_WEST, true);

            // Both the upgraded kappa and the proxy must report the umbrella as open.
            Assert.True(brain.GetCapacityOfType<KappaToUseUmbrella2>().UmbrellaIsDeployed());
            Assert.True(proxy.isUmbrellaOpen());
        }

        [Fact]
        public void UnlockedPowerShowsItsBanner()
        {
            var errors = new List<string>();
            Application.LogCallback keep = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += keep;
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, GameBoot.Waiting());

            bool done = false;
            // The completion callback sets done; five frames are allowed for it and for the
            // banner.
            new TicoutUnlockPower { featPower = GameplayFeaturePower.powerUmbrella }.Execute(() => done = true);
            Engine.Frames(5);
            Application.logMessageReceived -= keep;

            Assert.True(done);
            Assert.True(SaveViewEvents.isPowerUnlocked(GameplayFeaturePower.powerUmbrella));
            var banner = CommonUiMgr.instance.discoveryFeedback.GetComponentInChildren<UiUnlockFeedback>();
            Assert.True(banner.isVisible());
            // The banner text must contain the localized new-power string.
            Assert.Contains(TiniesLocalizationQuery.extractLocalization("ui_discov_new_power"), banner.textType.text);
            // No exception may be logged during the boot or the unlock.
            Assert.Empty(errors);
        }
    }
}
