/*
 * The cooking overlay mediates between the recipe grid, the ingredient selection and the kitchen
 * picker. Opening initialises both selection panels and closes the overlay at once if the current
 * kitchen has no content. Child components report through Notify, which moves focus between the
 * recipe grid and the ingredients and also handles kitchen changes, completion and close requests.
 * On completion, the recipe that matches the chosen ingredients is compared with the recipe of the
 * selected tiny. A correct answer is added to the encyclopedia, and a coroutine then shows the
 * result while input is blocked. Static helpers query the encyclopedia for the state of each
 * kitchen's recipes.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using System;
using DalteLix.UIComponent;

/// <summary>
/// the main base when opening the cooking kitchen (and juicer/kebab kitchen refers)
/// 
/// contains references to:
/// - a tiny recipe related UI selection to be prepared
/// - an ingredient UI selection to keep track of choices
/// - a kitchen UI panels
/// - some various displaying utilities
/// 
/// also have a bunch of static utils querying recipe knowledge locked behind kitchens
/// </summary>
public class OverlayCooking : OverlayMediator
{
    public const string cooking_recipe_completed = "recipe_completed";
    public const string cooking_kitchen_updated = "kitchen_updated";
    public const string on_focus_ingredients = "on_focus_ingredients";
    public const string on_focus_recipies = "on_focus_recipies";

    
    public override bool isVerbose { get => base.isVerbose || Terbosity.IsToggled(TerbositySection.village); }
    //
    [SerializeField, ReadOnly] private bool switchingSub;
    /// <summary>
    /// Set by DisplayResult for the length of the result sequence, about three seconds, so that no
    /// input reaches the panels during the feedback.
    /// </summary>
    [SerializeField, ReadOnly] private bool inputDisabled;
    [Tooltip("part : select tinies")]
    public UIRecipeSelection uiRecipies;
    [Tooltip("part : select ingredients")]
    public UIIngredientSelection uiIngredients;
    public UIKitchenSelection uiKitchens;
    [Header("result screen")]
    public UIComponentText resultMsg;
    public Animator heartFeedback;
    [SerializeField] private UIComponentImage failImage;

    /// <summary>
    /// Recomputed on every read from the id of the selected recipe cell, so it follows the current
    /// selection.
    /// </summary>
    private SignatureRecipe TargetedRecipe => GetKnownRecipeOf(uiRecipies.GetSelected().GetId());

    public void SetKitchen(SignatureKitchen kitchen)
    {
        Debug.Log("opening kitchen:" + kitchen);
        uiKitchens.SetCurrentKitchen(kitchen);
    }

    /// <summary>
    /// Init and SetMediator run on every opening and are paired with the Dispose calls in
    /// reactAfterClosing.
    /// </summary>
    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        log("kitchen.starting:" + uiKitchens.GetCurrentKitchen());
        uiRecipies.Init();
        uiRecipies.SetMediator(this);
        uiIngredients.Init();
        uiIngredients.SetMediator(this);
    }

    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();

        var currentKitchen = uiKitchens.GetCurrentKitchen();
        // The overlay closes immediately when the kitchen has no unlocked and no solvable recipe;
        // Notify turns "Close" into close().
        if (!SpecificKitchenHasContent(currentKitchen))
        {
            log("cooking:NO available content : " + currentKitchen);
            Debug.LogWarning("[Cooking] kitchen has no available content -> close");
            Notify(null, "Close");
            return;
        }
        log("cooking:availabel content : " + currentKitchen);
        uiRecipies.Appear();
        uiRecipies.Select();

        uiIngredients.Appear();
        // Focus starts on the recipe grid and the ingredient panel is visible but not selected.
        uiIngredients.Deselect();
        FindAnyObjectByType<ResurrectionUI>()?.Show();
    }

    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();
        FindAnyObjectByType<ResurrectionUI>()?.Hide();
        uiRecipies.Deselect();
        uiIngredients.Deselect();
        uiRecipies.Dispose();
        uiIngredients.Dispose();
    }

    /// <summary>
    /// Closing is refused while the ingredient panel holds focus.
    /// </summary>
    protected override bool canClose()
    {
        if (uiIngredients.Selected)
        {
            return false;
        }
        return base.canClose();
    }

    public override void Notify(UIComponent sender, string eventName)
    {
        if (switchingSub)
        {
            log("active animation : can't react to notification");
            return;
        }

        // Logs the active tiny's recipe and its ingredients, then moves focus to the ingredients.
        // The tiny and its recipe are read without null checks.
        if (eventName == on_focus_ingredients)
        {
            log("select.ingredients");
            var tiny = uiRecipies.ActiveCellTinySignature;
            log("tiny:" + tiny.Identity);
            log("recipe:" + tiny.recipe.Identity);
            foreach (var ingredient in tiny.recipe.ingredients)
            {
                log(" > " + ingredient.Identity);
            }

            uiRecipies.Deselect();
            uiIngredients.Select();
            return;
        }

        if (eventName == on_focus_recipies)
        {
            setFocusChoiceRecipies();
            return;
        }

        // No return here; the remaining checks do not match this event, so nothing else runs.
        if (eventName == cooking_kitchen_updated)
        {
            uiRecipies.RefreshTiniesGrid();
            uiIngredients.PresetIngredients();
        }

        if (eventName == cooking_recipe_completed)
        {
            OnRecipeCompleted();
            return;
        }

        if (eventName == "Close")
        {
            close();
            return;
        }
    }

    private void setFocusChoiceRecipies()
    {
        log("select.recipies");
        uiRecipies.Select();
        uiIngredients.Deselect();
    }

    public void RefreshIngredients()
    {
        SetIngredients(uiKitchens.GetCurrentKitchen());
    }

    void SetIngredients(SignatureKitchen kitchen)
    {
        uiIngredients.SetIngredientTypes(kitchen.type1, kitchen.type2, kitchen.type3);
        uiIngredients.SetLockedIngredients(kitchen.LockedIngredients);
    }

    /// <summary>
    /// Asks the recipe book which recipe the chosen ingredient ids form. It is correct only if that
    /// is the same object as the recipe of the selected tiny. When no recipe matches,
    /// recipeByReagents stays null.
    /// </summary>
    private bool ProcessResult()
    {
        var target = TargetedRecipe;
        log("result.process ? target recipe:" + target);
        List<string> ingredients = uiIngredients.GetIngredientsSubs();
        log("result.searching matching recipe");
        foreach (var ingredient in ingredients)
        {
            log("> ingredient:" + ingredient);
        }

        GuardianData.Instance.library.getBookByMeta<BookRecipes>(MetaType.recipe).IsRecipeExist(ingredients, out SignatureRecipe recipeByReagents);
        if (recipeByReagents == null)
        {
            log("result.process: <b>can't locate recipe for ingredients</b>");
        }
        else
        {
            log("result.process: recipe matching ingredients is:" + recipeByReagents);
        }
        
        return recipeByReagents == target;
    }

    /// <summary>
    /// Success path: the resurrection UI is kept visible, the number of heart quarters is read from
    /// the tokens, and when it is above zero the heart animation and sound play for 2 s. Failure
    /// path: the fail image shows for 2 s. Both paths then hide the message, wait 1 s, restore the
    /// UI's hide flag, return focus to the recipes and unblock input.
    /// </summary>
    IEnumerator DisplayResult(bool correct)
    {
        var tokens = FindAnyObjectByType<ResurrectionTokens>();
        var resUI = FindAnyObjectByType<ResurrectionUI>();
        
        inputDisabled = true;
        string id = correct ? "kitchen_new_heartpiece" : "kitchen_new_failure";
        string txt = TiniesLocalizationQuery.extractLocalization(id);
        resultMsg.SetContent(txt);
        resultMsg.Appear();
        if (correct)
        {
            if (resUI != null)
            {
                resUI.hideAfterUpdateVisual= false;//keep visible until successful interactions finish
            }

            var quarter = 0;
            if (tokens != null)
            {
                tokens.Calculate();
                log("result.heart.piece : " + tokens.tokenQuarter);
                quarter = tokens.tokenQuarter;
            }
            else
            {
                if (this.isDebugContext())
                {// FAST FORWARD
                    // Integer Random.Range excludes its upper bound, so this gives 1 up to
                    // recipesPerToken - 1.
                    quarter = UnityEngine.Random.Range(1, ResurrectionTokens.recipesPerToken);
                }
            }
            log("result.<color=green>CORRECT</color> quarter:" + quarter);
            if (quarter > 0)
            {
                heartFeedback.SetInteger("heart_piece", quarter);
                FmodWrapper.Wrapper.playGlobalEmitter("heart_success");
                yield return new WaitForSeconds(2f);
            }
            resUI?.Refresh();
        }
        else
        {
            log("result.<color=red>NOT CORRECT</color>");
            failImage.Appear();
            FmodWrapper.Wrapper.playGlobalEmitter("heart_fail");
            yield return new WaitForSeconds(2f);
            failImage.Disappear();
        }

        resultMsg.Disappear();
        yield return new WaitForSeconds(1f);
        log("result.resovled");
        if (resUI != null)
        {
            resUI.hideAfterUpdateVisual = true;
        }
        setFocusChoiceRecipies();
        inputDisabled = false;
    }

    /// <summary>
    /// True when at least one unsolved recipe of this kitchen reports IsSolvable.
    /// </summary>
    public static bool KitchenHasSolvables(SignatureKitchen k)
    {
        foreach (var s in Encyclopedia.Instance.GetSignatures<SignatureTiny>().Where(s => s.HasRecipe && s.recipe.kitchen == k && !s.recipe.IsSolved()))
        {
            if (s.recipe.IsSolvable())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// With partial, only the signatures already in the encyclopedia count; otherwise every tiny in
    /// the library's tiny book counts. The result is false on the first unsolved recipe of the
    /// kitchen, and true when there are none, including when the kitchen has no recipes at all.
    /// </summary>
    public static bool KitchenHasFoundAll(SignatureKitchen k , bool partial)
    {
        List<SignatureTiny> signatures;
        if (partial)
        {
            signatures = Encyclopedia.Instance.GetSignatures<SignatureTiny>();
        }
        else
        {
            signatures = GuardianData.Library.getBookByMeta(MetaType.tiny).getSignatures<SignatureTiny>().ToList();
        }
        signatures = signatures.Where(s => s.HasRecipe && s.recipe.kitchen == k).ToList();
        foreach (var s in signatures)
        {
            if (s.HasRecipe)
            {
                if (!s.recipe.IsSolved())
                { // at least one remaining
                    return false;
                }
            }
        }
        return true; // all found
    }

    /// <summary>
    /// a kitchen landmark has content if it has a recipe dedicated to it
    /// either it can be solved with ingredients tokens
    /// or it is already been taught and registered in the catalogue
    /// </summary>
    public static bool SpecificKitchenHasContent(SignatureKitchen kitchen)
    {
        foreach (var s in Encyclopedia.Instance.GetSignatures<SignatureTiny>().Where(s => s.HasRecipe && s.recipe.kitchen == kitchen))
        {
            if (!s.HasRecipe)
            { // no registered recipe for this tiny
                continue;
            }

            if (SaveViewEncyclopedia.IsUnlocked(s.recipe))
            {
                return true;
            }
            if (s.recipe.IsSolvable())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks the cook, juicer and kebab kitchens in that order and stops at the first one with
    /// content.
    /// </summary>
    public static bool AnyKitchenHasContent()
    {
        if (SpecificKitchenHasContent(GuardianData.Instance.kitchens.cook))
        {
            return true;
        }
        if (SpecificKitchenHasContent(GuardianData.Instance.kitchens.juicer))
        {
            return true;
        }
        if (SpecificKitchenHasContent(GuardianData.Instance.kitchens.kebab))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Recipes with no ingredients are left out of both numbers. For example, five qualifying
    /// tinies of which three have unlocked recipes gives "3/5".
    /// </summary>
    public static string GetKitchenCompletionRatio(SignatureKitchen kitchen)
    {
        var tinies = Encyclopedia.Instance
            .GetSignatures<SignatureTiny>()
            .Where(
                signature => signature.recipe != null
                && signature.recipe.kitchen == kitchen 
                && signature.recipe.ingredients.Length > 0);

        int count = tinies.Count();

        int completion = tinies.Count(tiny => SaveViewEncyclopedia.IsUnlocked(tiny.recipe));
        return $"{completion}/{count}";
    }

    /// <summary>
    /// First() throws when no known tiny matches the id, and it returns that tiny's recipe even if
    /// it is null.
    /// </summary>
    private static SignatureRecipe GetKnownRecipeOf(string tiny)
    {
        var recipe = Encyclopedia.Instance
            .GetSignatures<SignatureTiny>()
            .Where(signature => signature.isSub(tiny))
            .Select(signature => signature.recipe)
            .First();
        return recipe;
    }

    /// <summary>
    /// The recipe is recorded and the feedback is applied before the result coroutine starts.
    /// </summary>
    private void OnRecipeCompleted()
    {
        bool isCorrect = ProcessResult();

        if (isCorrect)
        {
            Encyclopedia.Instance.AddItem(TargetedRecipe);
            uiRecipies.ApplyTinyRecipeCompletedFeedback();
        }

        StartCoroutine(DisplayResult(isCorrect));
    }

    /// <summary>
    /// Each selected panel gets the input, and then the base handler runs as well.
    /// </summary>
    protected override void inputHorizontal(InputJoystickSide joy, int direction)
    {
        if (switchingSub || inputDisabled) { return; }
        if (uiRecipies.Selected)
        {
            uiRecipies.processInputHorizontal(joy, direction);
        }
        if (uiIngredients.Selected)
        {
            uiIngredients.processInputHorizontal(joy, direction);
        }
        base.inputHorizontal(joy, direction);
    }

    protected override void inputVertical(InputJoystickSide joy, int direction)
    {
        if (switchingSub || inputDisabled) { return; }
        if (uiRecipies.Selected)
        {
            uiRecipies.processInputVertical(joy, direction);
        }
        if (uiIngredients.Selected)
        {
            uiIngredients.processInputVertical(joy, direction);
        }
        base.inputVertical(joy, direction);

    }

    protected override void reactTriggerBump(bool left, bool right)
    {
        if (switchingSub || inputDisabled) { return; }
        uiKitchens.processTriggerBump(left, right);
        base.reactTriggerBump(left, right);
    }

    protected override bool isInteractable()
    {
        if (switchingSub || inputDisabled) { return false; }

        return base.isInteractable();
    }

    /// <summary>
    /// The recipe panel is asked first; a panel that consumes the release stops the chain before
    /// the base handler.
    /// </summary>
    protected override bool OnButtonReleased(InputButtons type)
    {
        if (uiRecipies.Selected && uiRecipies.processButtonRelease(type))
        {
            return true;
        }

        if (uiIngredients.Selected && uiIngredients.processButtonRelease(type))
        {
            return true;
        }
        return base.OnButtonReleased(type);
    }

}
