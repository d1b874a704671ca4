/*
 * Drives the booted game through its overlays (the incarnation map, the metro, the codex and
 * cooking), plus footer-hint and resource-canvas cases, with each overlay's scene built in code.
 * Small builders create inactive roots, children and UI parts so fields can be wired before
 * anything activates. Signature and book builders fill a library that replaces the game's library.
 * Each layout registers a setup callback for the overlay's scene path. Tests boot to the home
 * menu, close it, lay out data, open an overlay and step frames until it reports opened.
 */
using System.Collections.Generic;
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
        /// <summary>
        /// Components added to an inactive object do not run their activation code, so callers wire
        /// fields first and call SetActive(true) last.
        /// </summary>
        static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The child keeps its local transform (worldPositionStays is false) and is inactive in the
        /// hierarchy whenever its parent is.
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Gives the text component a TextMeshPro target, which the tests later read back through
        /// GetContent.
        /// </summary>
        static UIComponentText Text(GameObject parent, string name)
        {
            var text = Child<UIComponentText>(parent, name);
            text.text = text.gameObject.AddComponent<TextMeshProUGUI>();
            return text;
        }

        /// <summary>
        /// A card has name and description texts plus an icon image; it serves as codex cell,
        /// detail pane, cooking cell and slot.
        /// </summary>
        static UIComponentItem Card(GameObject parent, string name)
        {
            var card = Child<UIComponentItem>(parent, name);
            card.uiName = Text(card.gameObject, "name");
            card.uiDescription = Text(card.gameObject, "description");
            card.uiIcon = Child<UIComponentImage>(card.gameObject, "icon");
            card.uiIcon.image = card.uiIcon.gameObject.AddComponent<Image>();
            return card;
        }

        /// <summary>
        /// The grid is limited to three columns or rows through the layout group's constraint
        /// count.
        /// </summary>
        static UIComponentGrid Grid(GameObject parent, string name)
        {
            var grid = Child<UIComponentGrid>(parent, name);
            grid.gridLayoutGroup = grid.gameObject.AddComponent<GridLayoutGroup>();
            grid.gridLayoutGroup.constraintCount = 3;
            return grid;
        }

        /// <summary>
        /// Each subscreen gets a CanvasGroup next to it.
        /// </summary>
        static T Subscreen<T>(GameObject parent, string name) where T : UIOverlaySubscreen
        {
            var sub = Child<T>(parent, name);
            sub.gameObject.AddComponent<CanvasGroup>();
            return sub;
        }

        /// <summary>
        /// The identity is set by reflection, and the UI holds a single empty sprite slot.
        /// </summary>
        static T Sign<T>(MetaType meta, string sub) where T : SignatureEncyclopedia
        {
            var sign = ScriptableObject.CreateInstance<T>();
            SetField(sign, "identity", new TinyIdentity { meta = meta, sub = sub });
            sign.ui = new SignatureUi { icons = new Sprite[1] };
            return sign;
        }

        /// <summary>
        /// A book called with no pages gets an empty params array, not null.
        /// </summary>
        static T Book<T>(MetaType meta, params SignatureEncyclopedia[] pages) where T : BookEncyclopedia
        {
            var book = ScriptableObject.CreateInstance<T>();
            book.bookOfMetas = meta;
            SetField(book, "buffPages", pages);
            return book;
        }

        /// <summary>
        /// Boot fails with the list of what it is still waiting on if RunUntilHomeMenu does not
        /// return a positive value. It then closes the home menu and runs 60 frames so gameplay
        /// overlays can open.
        /// </summary>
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
            // The swapper holds one xbox entry with empty icon data and is activated before the
            // overlay is built.
            var swapper = Root("controller.swapper");
            swapper.AddComponent<TiniesControllerSwapper>().controllers = new[] { new TiniesControllerSwapper.Controller { platform = TiniesControllerSwapper.Platform.xbox, controller = ScriptableObject.CreateInstance<DataControllerIcons>() } };
            swapper.SetActive(true);

            var codexArtefact = Sign<SignatureBuilding>(MetaType.building, "codex_artefact");
            var codexIngredient = Sign<SignatureBuilding>(MetaType.building, "codex_ingredient");
            var artefact = Sign<SignatureArtefact>(MetaType.artefact, "vase");
            SetField(artefact.ui, "displayName", "biome_ruins");
            var ingredients = new SignatureIngredients[2];
            string[] names = { "biome_desert", "biome_swamp" };
            for (int i = 0; i < 2; i++)
            {
                ingredients[i] = Sign<SignatureIngredients>(MetaType.ingredient, "ingredient" + i);
                ingredients[i].uiCodex = new SignatureUiCodex();
                SetField(ingredients[i].uiCodex, "displayName", names[i]);
            }
            // The library has one book per meta type; the recipe, flower and sculpture books have
            // no pages.
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            library.books = new[] {
                Book<BookEncyclopedia>(MetaType.building, codexArtefact, codexIngredient), Book<BookEncyclopedia>(MetaType.artefact, artefact),
                Book<BookEncyclopedia>(MetaType.ingredient, ingredients), Book<BookEncyclopedia>(MetaType.recipe), Book<BookEncyclopedia>(MetaType.flower), Book<BookEncyclopedia>(MetaType.sculpture) };
            // This replaces the game's library, so every later lookup by meta and name sees only
            // these signatures.
            GuardianData.Instance.library = library;
            // Adding all five signatures to the encyclopedia makes them known.
            foreach (SignatureEncyclopedia sign in new SignatureEncyclopedia[] { codexArtefact, codexIngredient, artefact, ingredients[0], ingredients[1] })
                Encyclopedia.Instance.AddItem(sign);
            // Each codex building signature gets an active OisterBuilding with bounds placed in
            // the world, so both codex buildings count as constructed.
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
                tab.content = Grid(tabPrefab, "grid");
                // Both appear clips get their own controller with an empty animotion list, so
                // switching tabs has something to play.
                foreach (string clip in new[] { "appearAsNext", "appearAsPrevious" })
                {
                    var controller = tabPrefab.AddComponent<ClipAnimotionController>();
                    SetField(controller, "_animotions", new Animotion.Animotion[0]);
                    SetField(tab, clip, controller);
                }
                // The cell, tab and header objects are turned into prefabs so the overlay can
                // instantiate them per page and per tab.
                var cellPrefab = Engine.MakePrefab(Card(Root("cells"), "cell").gameObject);
                var headerPrefab = Root("header");
                headerPrefab.AddComponent<UIComponent.UIComponent>();
                Engine.MakePrefab(tabPrefab);
                Engine.MakePrefab(headerPrefab);

                // The tab selector shows the current tab's name, holds the page and header
                // containers, and reads left and right gamepad reactors.
                var tabs = Child<UiCodexTabs>(canvas, "tabs");
                tabs.tabName = Text(tabs.gameObject, "tab.name");
                tabs.tabContainer = Child<RectTransform>(canvas, "pages");
                tabs.feedbackContainer = Child<RectTransform>(canvas, "headers");
                tabs.feedbackPrefab = headerPrefab;
                SetField(tabs, "inputLeft", Child<UiControllerReactorGamepad>(tabs.gameObject, "left"));
                SetField(tabs, "inputRight", Child<UiControllerReactorGamepad>(tabs.gameObject, "right"));

                // The overlay receives the selector, the prefabs and a detail card, and the root
                // is activated only after all of them are wired.
                var codex = root.AddComponent<OverlayEncyclopedia>();
                codex.tabSelector = tabs;
                codex.tabPrefab = tabPrefab;
                codex.cellPrefab = cellPrefab;
                codex.item = Card(canvas, "detail");
                root.SetActive(true);
            });
        }

        /// <summary>
        /// Polls one frame at a time for up to 600 frames. On the first frame the screen reports
        /// opened, it runs 60 more frames and returns the screen. If the screen never opens it
        /// returns null, which callers assert on or dereference.
        /// </summary>
        static T RunUntilOpened<T>() where T : ScreenObject
        {
            for (int frame = 0; frame < 600; frame++)
            {
                Engine.Frame();
                var screen = ScreensManager.getScreen<T>(string.Empty);
                if (screen != null && screen.isOpened())
                {
                    Engine.Frames(60);
                    return screen;
                }
            }
            return null;
        }

        /// <summary>
        /// The "Desert" name comes from the biome_desert key that the codex layout gives to
        /// ingredient0, which is the selected cell 0.
        /// </summary>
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
        /// A pivots map's scene (the incarnation map's, the metro's) with its two pivots, one whose
        /// arrival has an incarnation spawner and one whose arrival has none, side by side; the map
        /// starts on the pivot named, if any.
        /// </summary>
        static void LayOutPivots<T>(string overlay, string start) where T : OverlayMapPivots
        {
            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-" + overlay + ".unity", scene => {
                var root = Root("overlay-" + overlay);
                var canvas = Child<Canvas>(root, "canvas").gameObject;
                // The pivots are 100 units apart on x. Their vanguardia signatures are fetched
                // from the current library by name, so a library holding "spot" and "nowhere" must
                // already be installed when the scene is built.
                var pivots = new PivotsData[2];
                string[] names = { "spot", "nowhere" };
                for (int i = 0; i < 2; i++)
                {
                    var pivot = Child<MapPivotMetro>(canvas, names[i]);
                    pivot.transform.position = new Vector3(i * 100f, 0f, 0f);
                    pivot.others = new PivotsData[0];
                    pivot.vanguardiaSignature = (SignatureVanguardia)GuardianData.Library.getSignature(MetaType.vanguardia, names[i]);
                    SetField(pivot, "lines", new MapMetroLine[0]);
                    pivots[i] = pivot;
                }
                var map = root.AddComponent<T>();
                SetField(map, "pivots", pivots);
                // Only the metro map has a paths field to fill.
                if (map is OverlayMapMetro)
                    SetField(map, "paths", new MapMetroLine[0]);
                // Example: start "spot" picks pivot 0, any other non-null name picks pivot 1, and
                // null leaves no start pivot.
                map.startPivot = start == null ? null : pivots[start == names[0] ? 0 : 1];
                SetField(map, "cursor", Child<Image>(canvas, "cursor").gameObject);
                // The valid hint is bound to PAD_SOUTH through a verb, the button the map tests
                // press to confirm.
                var verb = ScriptableObject.CreateInstance<DataActionVerb>();
                var input = new InteractableInputCouple();
                SetField(input, "button", InputButtons.PAD_SOUTH);
                SetField(verb, "input", input);
                map.input_valid = Child<UIComponentControllerInput>(canvas, "valid");
                map.input_valid.averb = new ActionVerb { verb = verb };
                root.SetActive(true);
            });
        }

        /// <summary>
        /// Two known destinations, one with an incarnation spawner in the world, and the tiny that
        /// spawners make, with the capacities a spawned tiny uses.
        /// </summary>
        static void LayOutDestinations()
        {
            var active = Sign<SignatureTiny>(MetaType.tiny, "active");
            var destinations = new SignatureVanguardia[2];
            string[] names = { "spot", "nowhere" };
            for (int i = 0; i < 2; i++)
            {
                destinations[i] = Sign<SignatureVanguardia>(MetaType.vanguardia, names[i]);
                // Both destinations arrive in forest_a, at inca_spot and inca_nowhere
                // respectively.
                destinations[i].arrival = new InfoConnectorArrival().setup("forest_a", "forest_a/inca_" + names[i]);
            }
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            var tinies = new List<SignatureEncyclopedia> { active };
            // Besides "active", the tiny book holds one signature per gameplay power except none,
            // named through ToTinyIdentity.
            foreach (GameplayFeaturePower power in System.Enum.GetValues(typeof(GameplayFeaturePower)))
                if (power != GameplayFeaturePower.none)
                    tinies.Add(Sign<SignatureTiny>(MetaType.tiny, power.ToTinyIdentity()));
            library.books = new[] { Book<BookEncyclopedia>(MetaType.tiny, tinies.ToArray()), Book<BookEncyclopedia>(MetaType.vanguardia, destinations) };
            GuardianData.Instance.library = library;
            Encyclopedia.Instance.AddItem(destinations[0]);
            Encyclopedia.Instance.AddItem(destinations[1]);

            // This prefab is the tiny that spawners make: a brain with the "active" signature and
            // bounds, and a rigid proxy child with a body, collision info, a box collider and
            // balancing data.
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
            SetField(balancing, "data", new List<DataBalancing> {
                ScriptableObject.CreateInstance<DataBasicMovement>(), ScriptableObject.CreateInstance<DataFormations>() });
            SetField(balancing, "additionalData", new List<DataBalancing>());
            // The prefab is registered under the resource path "tiny/active".
            Resources.Register("tiny/active", Engine.MakePrefab(prefab));
            // Only inca_spot gets a spawner, placed at x = 40, so arriving at "nowhere" has
            // nothing to spawn.
            var spawner = Root("inca_spot");
            spawner.AddComponent<LDTSpawnerIncarnation>();
            spawner.transform.position = new Vector3(40, 8, 0);
            spawner.SetActive(true);
        }

        [Fact]
        public void IncarnationMapSpawnsAtTheChosenDestination()
        {
            Boot();
            LayOutDestinations();
            Engine.Frames(60);

            // The map scene setup is registered again on each pass so the map starts on that
            // pass's pivot, "nowhere" first.
            foreach (string start in new[] { "nowhere", "spot" })
            {
                LayOutPivots<OverlayMapIncarnation>("mapIncarnation", start);
                TiniesOverlay.openOverlay(TiniesOverlays.mapIncarnation);
                var map = RunUntilOpened<OverlayMapIncarnation>();
                // The opened map is the current selection, so the button sent next reaches it.
                Assert.Same(map, TinySelector.instance.getCurrentSelection());

                map.onButton(InputButtons.PAD_SOUTH, false);
                Engine.Frames(120);
                var tiny = TinySelector.instance.getCurrentControllable() as BrainCritterTiny;
                // Without a spawner no tiny appears and the map stays open, so it is closed by
                // hand before the next pass.
                if (start == "nowhere")
                {
                    Assert.Null(tiny);
                    Assert.True(map.isOpened());
                    map.close();
                    Engine.Frames(60);
                }
                else
                {
                    // The tiny spawns within 2 units of the spawner's x = 40. The map counts as
                    // gone when it is destroyed, since Unity's == reports destroyed objects as
                    // null, or when it reports closed.
                    Assert.NotNull(tiny);
                    Assert.Equal(40, tiny.transform.position.x, 2f);
                    Assert.True(map == null || map.isClosed());
                }
            }
        }

        [Fact]
        public void MetroOpensOnItsStationAndTravelsToTheOneChosen()
        {
            Boot();
            LayOutDestinations();
            LayOutPivots<OverlayMapMetro>("mapMetro", null);
            // The arrival at inca_nowhere is set before the metro is called.
            TinyLayout.Arrival("forest_a", "inca_nowhere", "job/diver");
            Engine.Frames(60);

            // The metro is called with an arrival at inca_spot, and the cursor, parented to the
            // selected pivot, opens on "spot".
            OverlayMapMetro.call(new InfoConnectorArrival().setup("forest_a", "forest_a/inca_spot"));
            var metro = RunUntilOpened<OverlayMapMetro>();
            var cursor = GameObject.Find("cursor").transform;
            Assert.Equal("spot", cursor.parent.name);
            // Pushing the stick right and then releasing it moves the cursor to the pivot 100
            // units to the right.
            metro.onJoyLeft(Vector2.right);
            metro.onJoyLeft(Vector2.zero);
            Assert.Equal("nowhere", cursor.parent.name);

            // After confirming and running 600 frames, the metro is closed, no stream is active,
            // and the spawn data points at the chosen station.
            metro.onButton(InputButtons.PAD_SOUTH, false);
            Engine.Frames(600);
            Assert.True(metro == null || metro.isClosed());
            Assert.False(MiomesStreamer.IsAnyStreamActive);
            Assert.Equal("forest_a", GlobalSpawn.Instance.data.spawnData.miome);
            Assert.Equal("forest_a/inca_nowhere", GlobalSpawn.Instance.data.spawnData.arr);
        }

        [Fact]
        public void CodexOpensOnTheTabItIsAskedFor()
        {
            Boot();
            LayOutCodex();
            Engine.Frames(60);

            // The open-codex command carries the tab to focus and is executed with a null
            // argument.
            new TicoutOpenCodex { tabToFocus = MetaType.ingredient }.Execute(null);
            var codex = RunUntilOpened<OverlayEncyclopedia>();
            AssertOnIngredients(codex);

            codex.close();
            Engine.Frames(30);
            // Opening the codex by overlay id alone lands on the artefact tab.
            TiniesOverlay.openOverlay(TiniesOverlays.codex);
            codex = RunUntilOpened<OverlayEncyclopedia>();
            Assert.Equal("artefact", codex.tabSelector.GetCurrentTabName());
            // On an already open codex, openCodex returns true and switches to the ingredient tab
            // after a few frames.
            Assert.True(codex.openCodex(MetaType.ingredient));
            Engine.Frames(30);
            AssertOnIngredients(codex);
        }

        static void LayOutCooking()
        {
            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-cooking.unity", scene => {
                var root = Root("overlay-cooking");
                var canvas = Child<Canvas>(root, "canvas").gameObject;
                var cooking = root.AddComponent<OverlayCooking>();

                // The recipe subscreen gets a grid of tinies, a cell prefab and a recipe
                // description text.
                cooking.uiRecipies = Subscreen<UIRecipeSelection>(canvas, "recipes");
                cooking.uiRecipies.tinyGrid = Grid(cooking.uiRecipies.gameObject, "tinies");
                cooking.uiRecipies.gridItemPrefab = Card(Engine.MakePrefab(Root("tiny.cell")), "cell");
                cooking.uiRecipies.recipeDescription = Text(cooking.uiRecipies.gameObject, "recipe");

                var ingredients = cooking.uiIngredients = Subscreen<UIIngredientSelection>(canvas, "ingredients");
                ingredients.ingredientsGrid = Grid(ingredients.gameObject, "grid");
                ingredients.ingredientGridFrame = Child<UIComponentImage>(ingredients.gameObject, "frame");
                var cell = Card(Engine.MakePrefab(Root("ingredient.cell")), "cell");
                // The same cell prefab fills all four cell prefab entries.
                ingredients.gridCellPrefabs = new[] { cell, cell, cell, cell };
                ingredients.noIngredientLabel = Child<UIComponentImage>(ingredients.gameObject, "none");
                ingredients.slotsContainer = Grid(canvas, "slots");
                // The three slots match the three ingredients a recipe takes.
                ingredients.slots = new[] { Card(canvas, "slot0"), Card(canvas, "slot1"), Card(canvas, "slot2") };
                ingredients.ingredientDescription = Card(ingredients.gameObject, "description");
                ingredients.ingredientName = Card(ingredients.gameObject, "name");
                ingredients.ingredientFrameLabelText = Child<TextMeshProUGUI>(ingredients.gameObject, "category");

                cooking.uiKitchens = Subscreen<UIKitchenSelection>(canvas, "kitchens");
                cooking.resultMsg = Text(canvas, "result");
                cooking.heartFeedback = Child<Animator>(canvas, "heart");
                SetField(cooking, "failImage", Child<UIComponentImage>(canvas, "fail"));
                root.SetActive(true);
            });
        }

        /// <summary>
        /// A tiny whose recipe takes three known ingredients; the first kitchen lays all three in its
        /// slots, the second only two.
        /// </summary>
        static SignatureKitchen[] Kitchens()
        {
            var ingredients = new SignatureIngredients[3];
            for (int i = 0; i < 3; i++)
            {
                ingredients[i] = Sign<SignatureIngredients>(MetaType.ingredient, "ingredient" + i);
                ingredients[i].uiCodex = new SignatureUiCodex();
                // Each ingredient gets a distinct type, cast from its index 0, 1 or 2.
                SetField(ingredients[i], "_type", (IngredientType)i);
            }
            var kitchens = new SignatureKitchen[2];
            var tinies = new SignatureTiny[2];
            var recipes = new SignatureRecipe[2];
            for (int i = 0; i < 2; i++)
            {
                kitchens[i] = Sign<SignatureKitchen>(MetaType.building, "kitchen" + i);
                // Kitchen 0 locks all three ingredients and kitchen 1 only the first two, while
                // both recipes need all three.
                SetField(kitchens[i], "_lockedIngredients", i == 0 ? ingredients : new[] { ingredients[0], ingredients[1] });
                recipes[i] = Sign<SignatureRecipe>(MetaType.recipe, "recipe" + i);
                recipes[i].ingredients = ingredients;
                recipes[i].kitchen = kitchens[i];
                tinies[i] = Sign<SignatureTiny>(MetaType.tiny, "tiny" + i);
                SetField(tinies[i], "_recipe", recipes[i]);
            }
            var library = ScriptableObject.CreateInstance<SignatureLibrary>();
            library.books = new BookEncyclopedia[] {
                Book<BookEncyclopedia>(MetaType.ingredient, ingredients), Book<BookEncyclopedia>(MetaType.building, kitchens),
                Book<BookRecipes>(MetaType.recipe, recipes), Book<BookEncyclopedia>(MetaType.tiny, tinies) };
            GuardianData.Instance.library = library;
            // Ingredients and tinies are known but recipes are not, so a recipe found in the
            // encyclopedia later was added by cooking.
            foreach (SignatureEncyclopedia sign in new SignatureEncyclopedia[] { ingredients[0], ingredients[1], ingredients[2], tinies[0], tinies[1] })
                Encyclopedia.Instance.AddItem(sign);
            return kitchens;
        }

        [Fact]
        public void CookingSaysWhetherTheRecipeWorked()
        {
            Boot();
            LayOutCooking();
            SignatureKitchen[] kitchens = Kitchens();

            // Kitchen 0 is expected to succeed and kitchen 1 to fail.
            string[] expected = { "New heart piece!", "The recipe failed..." };
            for (int i = 0; i < 2; i++)
            {
                new TicoutOpenCookingOverlay { kitchen = kitchens[i] }.Execute(null);
                var cooking = RunUntilOpened<OverlayCooking>();
                Assert.NotNull(cooking);

                // Notifies the overlay as if the ingredient subscreen had reported the recipe
                // completed, skipping the selection steps.
                cooking.Notify(cooking.uiIngredients, OverlayCooking.cooking_recipe_completed);
                Engine.Frames(10);
                Assert.Equal(expected[i], cooking.resultMsg.GetContent());
                // The recipe is recorded in the encyclopedia only when cooking succeeds.
                Assert.Equal(i == 0, Encyclopedia.Instance.Contains(GuardianData.Library.getSignature(MetaType.recipe, "recipe" + i)));

                Engine.Frames(300);
                cooking.close();
                Engine.Frames(30);
            }
        }

        /// <summary>
        /// Records each notification as "sender name:event name" in the order it arrives.
        /// </summary>
        class Heard : IUIComponentMediator
        {
            public readonly List<string> senders = new List<string>();
            public void Notify(DalteLix.UIComponent.UIComponent sender, string eventName) => senders.Add(sender.name + ":" + eventName);
        }

        [Fact]
        public void AReleaseGoesToTheShownHintAndNotToAHiddenOneOnTheSameButton()
        {
            var root = new GameObject("footer.root");
            var bar = Child<UIComponentControllerInputBar>(root, "footer");
            // Both hints are bound to PAD_SOUTH; only "valid" is left shown by the filter.
            var hidden = GameBoot.Hint(bar.gameObject, "map", GameBoot.Verb("map", InputButtons.PAD_SOUTH));
            var shown = GameBoot.Hint(bar.gameObject, "valid", GameBoot.Verb("valid", InputButtons.PAD_SOUTH));
            var heard = new Heard();
            hidden.SetMediator(heard);
            shown.SetMediator(heard);
            bar.Init();
            bar.FilterButtons(new[] { shown });
            // Clearing drops any notifications raised while the bar was initialized and filtered,
            // so only the release is checked.
            heard.senders.Clear();

            // The release is reported as handled, and only the shown hint hears it.
            Assert.True(bar.ProcessButtonInputRelease(InputButtons.PAD_SOUTH));
            Assert.Equal(new[] { "valid:InputProcessed" }, heard.senders);
        }

        [Fact]
        public void ACanvasInterruptedByTheMapRefreshesInASceneWithoutAMap()
        {
            var go = Root("resources");
            var canvas = go.AddComponent<Canvas>();
            var resources = go.AddComponent<UiResourceCanvas>();
            SetField(resources, "canvas", canvas);
            // The canvas is set to be interrupted by the map, but no map exists in this scene.
            resources.interruptions = UiResourceCanvas.Interruption.map;
            go.SetActive(true);
            // After two frames from activation the canvas is forced on, so refreshCanvasActivity
            // itself must be what turns it off.
            Engine.Frames(2);
            canvas.enabled = true;

            resources.refreshCanvasActivity();
            Assert.False(canvas.enabled);
        }
    }
}
