using DalteLix.Animotion;
using DalteLix.Host;
using DalteLix.UIComponent;
using fwp.screens;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace DalteLix.Tests
{
    /// <summary>
    /// Overlays opened from the booted game; each overlay's scene is laid out as its file would.
    /// </summary>
    public class OverlayTests : EngineTest
    {
        static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        static UIComponentText Text(GameObject parent, string name)
        {
            var text = Child<UIComponentText>(parent, name);
            text.text = text.gameObject.AddComponent<TextMeshProUGUI>();
            return text;
        }

        static UIComponentItem Card(GameObject parent, string name)
        {
            var card = Child<UIComponentItem>(parent, name);
            card.uiName = Text(card.gameObject, "name");
            card.uiDescription = Text(card.gameObject, "description");
            return card;
        }

        static T Sign<T>(MetaType meta, string sub) where T : SignatureEncyclopedia
        {
            var sign = ScriptableObject.CreateInstance<T>();
            SetField(sign, "identity", new TinyIdentity { meta = meta, sub = sub });
            return sign;
        }

        static BookEncyclopedia Book(MetaType meta, params SignatureEncyclopedia[] pages)
        {
            var book = ScriptableObject.CreateInstance<BookEncyclopedia>();
            book.bookOfMetas = meta;
            SetField(book, "buffPages", pages);
            return book;
        }

        static void Boot()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, "no home menu; waiting on: " + GameBoot.Waiting());
            ScreensManager.getScreen<ScreenHomeMenu>(string.Empty).close();
            Engine.Frames(60);
        }

        /// <summary>
        /// The codex's scene; its building and its pages, an artefact and two ingredients, known
        /// and constructed.
        /// </summary>
        static void LayOutCodex()
        {
            var swapper = Root("controller.swapper");
            swapper.AddComponent<TiniesControllerSwapper>().controllers = new[] { new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.xbox, controller = ScriptableObject.CreateInstance<DataControllerIcons>() } };
            swapper.SetActive(true);

            var codexArtefact = Sign<SignatureBuilding>(MetaType.building, "codex_artefact");
            var codexIngredient = Sign<SignatureBuilding>(MetaType.building, "codex_ingredient");
            var artefact = Sign<SignatureArtefact>(MetaType.artefact, "vase");
            artefact.ui = new SignatureUi();
            SetField(artefact.ui, "displayName", "biome_ruins");
            var ingredients = new SignatureIngredients[2];
            string[] names = { "biome_desert", "biome_swamp" };
            for (int i = 0; i < 2; i++)
            {
                ingredients[i] = Sign<SignatureIngredients>(MetaType.ingredient, "ingredient" + i);
                ingredients[i].uiCodex = new SignatureUiCodex();
                SetField(ingredients[i].uiCodex, "displayName", names[i]);
            }
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            library.books = new[] {
                Book(MetaType.building, codexArtefact, codexIngredient), Book(MetaType.artefact, artefact),
                Book(MetaType.ingredient, ingredients), Book(MetaType.recipe), Book(MetaType.flower), Book(MetaType.sculpture) };
            GuardianData.Instance.library = library;
            foreach (SignatureEncyclopedia sign in new SignatureEncyclopedia[] { codexArtefact, codexIngredient, artefact, ingredients[0], ingredients[1] })
                Encyclopedia.Instance.AddItem(sign);
            foreach (SignatureBuilding codex in new[] { codexArtefact, codexIngredient })
            {
                var building = Root("building");
                var oister = building.AddComponent<OisterBuilding>();
                oister.signature = codex;
                SetField(oister, "bbox", building.AddComponent<BoundingBoxBounds>());
                building.SetActive(true);
            }

            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-codex.unity", scene => {
                var root = Root("overlay-codex");
                var canvas = Child<Canvas>(root, "canvas").gameObject;

                var tabPrefab = Root("tab");
                var tab = tabPrefab.AddComponent<UIComponentTab>();
                tab.content = Child<UIComponentGrid>(tabPrefab, "grid");
                tab.content.gridLayoutGroup = tab.content.gameObject.AddComponent<GridLayoutGroup>();
                tab.content.gridLayoutGroup.constraintCount = 4;
                foreach (string clip in new[] { "appearAsNext", "appearAsPrevious" })
                {
                    var controller = tabPrefab.AddComponent<ClipAnimotionController>();
                    SetField(controller, "_animotions", new Animotion.Animotion[0]);
                    SetField(tab, clip, controller);
                }
                var cellPrefab = Engine.MakePrefab(Card(Root("cells"), "cell").gameObject);
                var headerPrefab = Root("header");
                headerPrefab.AddComponent<UIComponent.UIComponent>();
                Engine.MakePrefab(tabPrefab);
                Engine.MakePrefab(headerPrefab);

                var tabs = Child<UiCodexTabs>(canvas, "tabs");
                tabs.tabName = Text(tabs.gameObject, "tab.name");
                tabs.tabContainer = Child<RectTransform>(canvas, "pages");
                tabs.feedbackContainer = Child<RectTransform>(canvas, "headers");
                tabs.feedbackPrefab = headerPrefab;
                SetField(tabs, "inputLeft", Child<UiControllerReactorGamepad>(tabs.gameObject, "left"));
                SetField(tabs, "inputRight", Child<UiControllerReactorGamepad>(tabs.gameObject, "right"));

                var codex = root.AddComponent<OverlayEncyclopedia>();
                codex.tabSelector = tabs;
                codex.tabPrefab = tabPrefab;
                codex.cellPrefab = cellPrefab;
                codex.item = Card(canvas, "detail");
                root.SetActive(true);
            });
        }

        static OverlayEncyclopedia RunUntilOpened()
        {
            for (int frame = 0; frame < 600; frame++)
            {
                Engine.Frame();
                var codex = ScreensManager.getScreen<OverlayEncyclopedia>(string.Empty);
                if (codex != null && codex.isOpened())
                {
                    Engine.Frames(30);
                    return codex;
                }
            }
            return null;
        }

        static void AssertOnIngredients(OverlayEncyclopedia codex)
        {
            Assert.NotNull(codex);
            Assert.Equal("ingredient", codex.tabSelector.GetCurrentTabName());
            Assert.Equal("Ingredients", codex.tabSelector.tabName.GetContent());
            Assert.True(codex.tabSelector.GetCurrentTab().content.Selected);
            Assert.Equal(0, codex.tabSelector.GetCurrentTab().content.GetSelectedCellIndex());
            Assert.Equal("Desert", codex.item.uiName.GetContent());
        }

        /// <summary>
        /// The incarnation map's scene with its two pivots, one whose arrival has an incarnation
        /// spawner and one whose arrival has none; the map starts on the pivot named.
        /// </summary>
        static void LayOutIncarnation(string start)
        {
            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-mapIncarnation.unity", scene => {
                var root = Root("overlay-mapIncarnation");
                var canvas = Child<Canvas>(root, "canvas").gameObject;
                var pivots = new PivotsData[2];
                string[] names = { "spot", "nowhere" };
                for (int i = 0; i < 2; i++)
                {
                    var pivot = Child<MapPivotMetro>(canvas, names[i]);
                    pivot.others = new PivotsData[0];
                    pivot.vanguardiaSignature = (SignatureVanguardia)GuardianData.Library.getSignature(MetaType.vanguardia, names[i]);
                    SetField(pivot, "lines", new MapMetroLine[0]);
                    pivots[i] = pivot;
                }
                var map = root.AddComponent<OverlayMapIncarnation>();
                SetField(map, "pivots", pivots);
                map.startPivot = pivots[start == names[0] ? 0 : 1];
                SetField(map, "cursor", Child<Image>(canvas, "cursor").gameObject);
                var verb = ScriptableObject.CreateInstance<DataActionVerb>();
                var input = new InteractableInputCouple();
                SetField(input, "button", InputButtons.PAD_SOUTH);
                SetField(verb, "input", input);
                map.input_valid = Child<UIComponentControllerInput>(canvas, "valid");
                map.input_valid.averb = new ActionVerb { verb = verb };
                root.SetActive(true);
            });
        }

        [Fact]
        public void IncarnationMapSpawnsAtTheChosenDestination()
        {
            Boot();
            var active = Sign<SignatureTiny>(MetaType.tiny, "active");
            active.ui = new SignatureUi { icons = new Sprite[1] };
            var destinations = new SignatureVanguardia[2];
            string[] names = { "spot", "nowhere" };
            for (int i = 0; i < 2; i++)
            {
                destinations[i] = Sign<SignatureVanguardia>(MetaType.vanguardia, names[i]);
                destinations[i].arrival = new InfoConnectorArrival().setup("forest_a", "forest_a/inca_" + names[i]);
            }
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            var tinies = new System.Collections.Generic.List<SignatureEncyclopedia> { active };
            foreach (GameplayFeaturePower power in System.Enum.GetValues(typeof(GameplayFeaturePower)))
                if (power != GameplayFeaturePower.none)
                    tinies.Add(Sign<SignatureTiny>(MetaType.tiny, power.ToTinyIdentity()));
            library.books = new[] { Book(MetaType.tiny, tinies.ToArray()), Book(MetaType.vanguardia, destinations) };
            GuardianData.Instance.library = library;
            Encyclopedia.Instance.AddItem(destinations[0]);
            Encyclopedia.Instance.AddItem(destinations[1]);

            var prefab = Root("active");
            var brain = prefab.AddComponent<BrainCritterTiny>();
            SetField(brain, "_signature", active);
            SetField(brain, "_bbox", prefab.AddComponent<BoundingBoxBounds>());
            var proxy = Child<KappaRigidbody2DProxy>(prefab, "rigid");
            var body = proxy.gameObject.AddComponent<Rigidbody2D>();
            SetField(proxy, "rigidBody2D", body);
            var collision = proxy.gameObject.AddComponent<KappaCollisionInfo>();
            SetField(collision, "rigidBody2D", body);
            SetField(collision, "masks", ScriptableObject.CreateInstance<DataDetection>());
            Child<BoxCollider2D>(proxy.gameObject, "body");
            var balancing = proxy.gameObject.AddComponent<KappaBalancing>();
            SetField(balancing, "data", new System.Collections.Generic.List<DataBalancing> {
                ScriptableObject.CreateInstance<DataBasicMovement>(), ScriptableObject.CreateInstance<DataFormations>() });
            SetField(balancing, "additionalData", new System.Collections.Generic.List<DataBalancing>());
            Resources.Register("tiny/active", Engine.MakePrefab(prefab));
            var spawner = Root("inca_spot");
            spawner.AddComponent<LDTSpawnerIncarnation>();
            spawner.transform.position = new Vector3(40, 8, 0);
            spawner.SetActive(true);
            Engine.Frames(60);

            foreach (string start in new[] { "nowhere", "spot" })
            {
                LayOutIncarnation(start);
                TiniesOverlay.openOverlay(TiniesOverlays.mapIncarnation);
                OverlayMapIncarnation map = null;
                for (int frame = 0; frame < 600 && (map == null || !map.isOpened()); frame++)
                {
                    Engine.Frame();
                    map = ScreensManager.getScreen<OverlayMapIncarnation>(string.Empty);
                }
                Engine.Frames(60);
                Assert.Same(map, TinySelector.instance.getCurrentSelection());

                map.onButton(InputButtons.PAD_SOUTH, false);
                Engine.Frames(120);
                var tiny = TinySelector.instance.getCurrentControllable() as BrainCritterTiny;
                if (start == "nowhere")
                {
                    Assert.Null(tiny);
                    Assert.True(map.isOpened());
                    map.close();
                    Engine.Frames(60);
                }
                else
                {
                    Assert.NotNull(tiny);
                    Assert.Equal(40, tiny.transform.position.x, 2f);
                    Assert.True(map == null || map.isClosed());
                }
            }
        }

        [Fact]
        public void CodexOpensOnTheTabItIsAskedFor()
        {
            Boot();
            LayOutCodex();
            Engine.Frames(60);

            new TicoutOpenCodex { tabToFocus = MetaType.ingredient }.Execute(null);
            var codex = RunUntilOpened();
            AssertOnIngredients(codex);

            codex.close();
            Engine.Frames(30);
            TiniesOverlay.openOverlay(TiniesOverlays.codex);
            codex = RunUntilOpened();
            Assert.Equal("artefact", codex.tabSelector.GetCurrentTabName());
            Assert.True(codex.openCodex(MetaType.ingredient));
            Engine.Frames(30);
            AssertOnIngredients(codex);
        }
    }
}
