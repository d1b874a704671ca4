/*
 * Recipe book overlay whose grouped items are the encyclopedia's recipes by biome. Selecting one
 * looks up the recipe's three ingredients and shows them in three item slots. The ingredient slots
 * are initialised with this overlay as mediator before opening, and they are disposed after
 * closing along with the cached recipe signatures.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.UIComponent;
using UnityEngine;

public class OverlayRecipes : OverlayItemDisplayer {
    public UIComponentItem ingredient1;
    public UIComponentItem ingredient2;
    public UIComponentItem ingredient3;

    private Dictionary<string, SignatureRecipe[]> recipes;

    private CancellationTokenSource cts;

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        // Cached per opening for OnSelectedItemChanged.
        recipes = Encyclopedia.Instance.GetSignaturesGroupedByBiomes<SignatureRecipe>();
        ingredient1.Init();
        ingredient2.Init();
        ingredient3.Init();

        ingredient1.SetMediator(this);
        ingredient2.SetMediator(this);
        ingredient3.SetMediator(this);
    }

    protected override void reactAfterClosing() {
        base.reactAfterClosing();
        ingredient1.Dispose();
        ingredient2.Dispose();
        ingredient3.Dispose();
        recipes = null;
    }


    protected override IReadOnlyDictionary<string, (string technicalName, string localtedName, string localizedDescription, Sprite illustration)[]> GetGroupedItems() {
        return Encyclopedia.Instance.GetReducedItemsOfTypeGroupedByBiomes(MetaType.recipe);
    }

    protected override bool OnButtonReleased(InputButtons type) {
        if (type == InputButtons.PAD_EAST) {
            close();
            return true;
        }

        return base.OnButtonReleased(type);
    }

    protected override void OnSelectedItemChanged(string group, int index) {
        base.OnSelectedItemChanged(group, index);
        // The group name and cell index go straight into the cached signatures, so each group's
        // recipe array must be ordered like the cells built from GetGroupedItems, and an unknown
        // group throws.
        var recipesInGroup = recipes[group];
        var selectedRecipe = recipesInGroup[index];
        var (item1, item2, item3) = GuardianData.Instance.library.getBookByMeta<BookRecipes>(MetaType.recipe).GetIngredientsOf(selectedRecipe.IdentitySub);
        UpdateIngredients(item1, item2, item3).Forget();
    }

    private async UniTaskVoid UpdateIngredients(SignatureEncyclopedia item1, SignatureEncyclopedia item2, SignatureEncyclopedia item3) {
        // Cancelling the previous source hands a cancelled token to animations still running for
        // an earlier selection.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();
        ingredient2?.Disappear(cts.Token).Forget();
        ingredient3?.Disappear(cts.Token).Forget();
        // Only the first slot's fade-out is awaited before all three slots get new content and
        // fade back in together.
        await ingredient1.Disappear(cts.Token);

        ingredient1?.SetContent(item1.ui.getTechnicalName(), item1.ui.DisplayNameLocalized, item1.ui.DescriptionLocalized, item1.ui.getDefaultIcon());
        ingredient2?.SetContent(item2.ui.getTechnicalName(), item2.ui.DisplayNameLocalized, item2.ui.DescriptionLocalized, item2.ui.getDefaultIcon());
        ingredient3?.SetContent(item3.ui.getTechnicalName(), item3.ui.DisplayNameLocalized, item3.ui.DescriptionLocalized, item3.ui.getDefaultIcon());

        ingredient1?.Appear(cts.Token).Forget();
        ingredient2?.Appear(cts.Token).Forget();
        ingredient3?.Appear(cts.Token).Forget();
    }
}
