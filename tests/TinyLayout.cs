using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace DalteLix.Tests
{
    /// <summary>
    /// Lays out a tiny as its prefab would be (rigidbody, "Body" collider, its kappas), and a floor,
    /// with only the fields the code reads set before the objects wake.
    /// </summary>
    public static class TinyLayout
    {
        public const int GroundLayer = 8;
        public const int TinyLayer = 20;

        /// <summary>
        /// Boots the game to its home menu, leaves the menu, and lays out a level: the tinies' book,
        /// the input objects and a floor whose top is at y = 0. Returns the player's gamepad.
        /// </summary>
        public static Gamepad Level(params string[] jobs)
        {
            DalteLix.Host.GameBoot.Start();
            DalteLix.Host.GameBoot.RunUntilHomeMenu(2000);
            Object.FindAnyObjectByType<ScreenHomeMenu>().close();
            TinyTeam.Init(); // as the game's launch does, which this level skips
            Engine.Frames(60);
            Library(jobs);
            if (TiniesInputMap.instance == null)
                InputMap();
            Floor(new Vector2(0f, -0.5f), new Vector2(60f, 1f));
            return InputSystem.AddDevice<Gamepad>("XInputControllerWindows");
        }

        public static BoxCollider2D Floor(Vector2 center, Vector2 size)
        {
            var go = new GameObject("Floor");
            go.layer = GroundLayer;
            go.transform.position = center;
            go.AddComponent<BoxCollider2D>().size = size;
            return go.GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// The signature library's book of tinies: the power tinies and the jobs named.
        /// </summary>
        public static void Library(params string[] jobs)
        {
            var pages = new List<SignatureEncyclopedia>();
            foreach (string job in new[] { "job/diver", "job/grappler", "job/miner", "job/umbrella" }.Concat(jobs))
            {
                var signature = ScriptableObject.CreateInstance<SignatureTiny>();
                signature.overrideJob(job);
                pages.Add(signature);
            }
            var book = ScriptableObject.CreateInstance<BookEncyclopedia>();
            book.bookOfMetas = MetaType.tiny;
            SetField(book, "buffPages", pages.ToArray());
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            library.books = new BookEncyclopedia[] { book };
            GuardianData.Instance.library = library;
        }

        /// <summary>
        /// The input objects of a level: the controller swapper and the input map.
        /// </summary>
        public static void InputMap()
        {
            var icons = ScriptableObject.CreateInstance<DataControllerIconsGamepad>();
            var go = new GameObject("inputs");
            go.SetActive(false);
            go.AddComponent<TiniesControllerSwapper>().controllers = new[]
            {
                new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.none, controller = icons },
                new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.xbox, controller = icons }
            };
            go.AddComponent<TiniesInputMap>();
            go.SetActive(true);
        }

        /// <summary>
        /// A tiny of the job named, in the scene (preexisting), its feet at the position: a dynamic
        /// body, the "Body" collider on its own child, and the kappas that move, jump, sense the
        /// ground and lead a group. A template is left unwoken and not preexisting, as a prefab asset
        /// is.
        /// </summary>
        public static BrainCritterTiny Tiny(string job, Vector2 position, bool template = false)
        {
            var root = new GameObject("tiny_" + job);
            root.SetActive(false);
            root.layer = TinyLayer;
            root.transform.position = position;
            var body = root.AddComponent<Rigidbody2D>();
            body.gravityScale = 3f;
            var collider = new GameObject("Body");
            collider.layer = TinyLayer;
            collider.transform.SetParent(root.transform, false);
            var box = collider.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.6f, 1f);
            box.offset = new Vector2(0f, 0.5f);
            var visual = new GameObject("Visual");
            visual.transform.SetParent(root.transform, false);
            var rig = new GameObject("rig");
            rig.transform.SetParent(visual.transform, false);
            new GameObject("head").transform.SetParent(rig.transform, false);

            var brain = root.AddComponent<BrainCritterTiny>();
            SetField(brain, "_signature", SignatureTiny.GetDataBySub(job));
            SetField(brain, "preexist", !template);

            var masks = ScriptableObject.CreateInstance<DataDetection>();
            masks.l_whatIsGround = 1 << GroundLayer;
            masks.l_whatIsCeiling = 1 << GroundLayer;
            var kappas = new GameObject("Kappas");
            kappas.transform.SetParent(root.transform, false);
            SetField(kappas.AddComponent<KappaCollisionInfo>(), "rigidBody2D", body);
            SetField(kappas.GetComponent<KappaCollisionInfo>(), "masks", masks);
            var proxy = kappas.AddComponent<KappaRigidbody2DProxy>();
            SetField(proxy, "rigidBody2D", body);
            SetField(proxy, "frictionMaterial", new PhysicsMaterial2D());
            SetField(proxy, "frictionlessMaterial", new PhysicsMaterial2D());
            var formations = ScriptableObject.CreateInstance<DataFormations>();
            SetField(formations, "_colors", new[] { Color.red, Color.green, Color.blue });
            var balancing = kappas.AddComponent<KappaBalancing>();
            SetField(balancing, "data", new List<DataBalancing>
            {
                ScriptableObject.CreateInstance<DataBasicMovement>(),
                formations
            });
            SetField(balancing, "additionalData", new List<DataBalancing>());
            kappas.AddComponent<KappaGroundEventPublisher>();
            kappas.AddComponent<KappaMotionModifiersProxy>();
            kappas.AddComponent<KappaToMove>();
            kappas.AddComponent<KappaToJump>();
            SetField(kappas.AddComponent<KappaEventDispatcher>(), "modules", new EventDispatcherModule[0]);
            kappas.AddComponent<KappaFeedbacksProxy>();
            kappas.AddComponent<KappaEmitterBridge>();
            kappas.AddComponent<KappaCircusProxy>();
            kappas.AddComponent<KappaPathInfo>();
            kappas.AddComponent<KappaToRecruit>();
            kappas.AddComponent<KappaToOrchestrate>();
            kappas.AddComponent<KappaCrawlerProxy>();
            var looks = kappas.AddComponent<KappaVisualInfo>();
            SetField(looks, "visualRootNamePattern", "rig");
            SetField(looks, "headPivotPath", "head");
            if (template)
                Engine.MakePrefab(root);
            else
                root.SetActive(true);
            return brain;
        }

        /// <summary>
        /// What a travel's biome start reaches gameplay with: the miome's ground scene with a floor
        /// and the arrival spawner at x = 30, the resource scenes of the stream crawl, the engine
        /// (the inactivity tracker) and the camera, and the prefab of the team's tiny of the job named.
        /// </summary>
        public static void Arrival(string miome, string arrival, string job)
        {
            SceneManager.SetSceneSetup("Assets/Scenes/Regions/" + miome.Split('_')[0] + "/" + miome + "_gr.unity", scene =>
            {
                Floor(new Vector2(30f, 9.5f), new Vector2(20f, 1f));
                var spawner = DalteLix.Host.GameBoot.Root(arrival);
                spawner.transform.position = new Vector3(30f, 10f, 0f);
                SetField(spawner.AddComponent<LDTSpawnerArrival>(), "spwUid", arrival);
                spawner.SetActive(true);
            });
            SceneManager.SetSceneSetup("Assets/Scenes/Resources/resource-stream.unity", scene =>
            {
                var crawl = DalteLix.Host.GameBoot.Root("stream.crawl");
                crawl.AddComponent<TiniesStreamCrawl>().trees = new TiniesStreamTree[0];
                crawl.SetActive(true);
            });
            SceneManager.SetSceneSetup("Assets/Scenes/Resources/resource-engine.unity", scene => new GameObject("tracker.inactivity").AddComponent<TrackerInactivity>());
            SceneManager.SetSceneSetup("Assets/Scenes/Resources/resource-camera-cinemachine.unity", scene =>
            {
                var camera = DalteLix.Host.GameBoot.Root("camera");
                camera.AddComponent<Camera>();
                camera.AddComponent<Cinemachine.CinemachineBrain>();
                camera.AddComponent<TiniesCameraMgrCinemachine>();
                DalteLix.Host.GameBoot.Child<Cinemachine.CinemachineVirtualCamera>(camera, "vcam");
                camera.SetActive(true);
            });
            Resources.Register("tiny/" + job, Tiny(job, Vector2.zero, true).gameObject);
        }

        static void SetField(object target, string field, object value) => DalteLix.Host.GameBoot.SetField(target, field, value);
    }
}
