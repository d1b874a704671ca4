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
    /// The cooking overlay opened from the booted game on a kitchen; its scene is laid out as its file
    /// would.
    /// </summary>
    public class CookingTests : EngineTest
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
            card.uiIcon = Child<UIComponentImage>(card.gameObject, "icon");
            card.uiIcon.image = card.uiIcon.gameObject.AddComponent<Image>();
            return card;
        }

        static UIComponentGrid Grid(GameObject parent, string name)
        {
            var grid = Child<UIComponentGrid>(parent, name);
            grid.gridLayoutGroup = grid.gameObject.AddComponent<GridLayoutGroup>();
            grid.gridLayoutGroup.constraintCount = 3;
            return grid;
        }

        static T Subscreen<T>(GameObject parent, string name) where T : UIOverlaySubscreen
        {
            var sub = Child<T>(parent, name);
            sub.gameObject.AddComponent<CanvasGroup>();
            return sub;
        }

        static T Sign<T>(MetaType meta, string sub) where T : SignatureEncyclopedia
        {
            var sign = ScriptableObject.CreateInstance<T>();
            SetField(sign, "identity", new TinyIdentity { meta = meta, sub = sub });
            sign.ui = new SignatureUi { icons = new Sprite[1] };
            return sign;
        }

        static T Book<T>(MetaType meta, params SignatureEncyclopedia[] pages) where T : BookEncyclopedia
        {
            var book = ScriptableObject.CreateInstance<T>();
            book.bookOfMetas = meta;
            SetField(book, "buffPages", pages);
            return book;
        }

        static void LayOutCooking()
        {
            SceneManager.SetSceneSetup("Assets/Scenes/Overlays/overlay-cooking.unity", scene => {
                var root = Root("overlay-cooking");
                var canvas = Child<Canvas>(root, "canvas").gameObject;
                var cooking = root.AddComponent<OverlayCooking>();

                cooking.uiRecipies = Subscreen<UIRecipeSelection>(canvas, "recipes");
                cooking.uiRecipies.tinyGrid = Grid(cooking.uiRecipies.gameObject, "tinies");
                cooking.uiRecipies.gridItemPrefab = Card(Engine.MakePrefab(Root("tiny.cell")), "cell");
                cooking.uiRecipies.recipeDescription = Text(cooking.uiRecipies.gameObject, "recipe");

                var ingredients = cooking.uiIngredients = Subscreen<UIIngredientSelection>(canvas, "ingredients");
                ingredients.ingredientsGrid = Grid(ingredients.gameObject, "grid");
                ingredients.ingredientGridFrame = Child<UIComponentImage>(ingredients.gameObject, "frame");
                var cell = Card(Engine.MakePrefab(Root("ingredient.cell")), "cell");
                ingredients.gridCellPrefabs = new[] { cell, cell, cell, cell };
                ingredients.noIngredientLabel = Child<UIComponentImage>(ingredients.gameObject, "none");
                ingredients.slotsContainer = Grid(canvas, "slots");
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
                SetField(ingredients[i], "_type", (IngredientType)i);
            }
            var kitchens = new SignatureKitchen[2];
            var tinies = new SignatureTiny[2];
            var recipes = new SignatureRecipe[2];
            for (int i = 0; i < 2; i++)
            {
                kitchens[i] = Sign<SignatureKitchen>(MetaType.building, "kitchen" + i);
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
            foreach (SignatureEncyclopedia sign in new SignatureEncyclopedia[] { ingredients[0], ingredients[1], ingredients[2], tinies[0], tinies[1] })
                Encyclopedia.Instance.AddItem(sign);
            return kitchens;
        }

        static OverlayCooking RunUntilOpened()
        {
            for (int frame = 0; frame < 600; frame++)
            {
                Engine.Frame();
                var cooking = ScreensManager.getScreen<OverlayCooking>(string.Empty);
                if (cooking != null && cooking.isOpened())
                {
                    Engine.Frames(30);
                    return cooking;
                }
            }
            return null;
        }

        [Fact]
        public void CookingSaysWhetherTheRecipeWorked()
        {
            GameBoot.Start();
            Assert.True(GameBoot.RunUntilHomeMenu(3600) > 0, "no home menu; waiting on: " + GameBoot.Waiting());
            ScreensManager.getScreen<ScreenHomeMenu>(string.Empty).close();
            Engine.Frames(60);
            LayOutCooking();
            SignatureKitchen[] kitchens = Kitchens();

            string[] expected = { "New heart piece!", "The recipe failed..." };
            for (int i = 0; i < 2; i++)
            {
                new TicoutOpenCookingOverlay { kitchen = kitchens[i] }.Execute(null);
                var cooking = RunUntilOpened();
                Assert.NotNull(cooking);

                cooking.Notify(cooking.uiIngredients, OverlayCooking.cooking_recipe_completed);
                Engine.Frames(10);
                Assert.Equal(expected[i], cooking.resultMsg.GetContent());
                Assert.Equal(i == 0, Encyclopedia.Instance.Contains(GuardianData.Library.getSignature(MetaType.recipe, "recipe" + i)));

                Engine.Frames(300);
                cooking.close();
                Engine.Frames(30);
            }
        }
    }
}
