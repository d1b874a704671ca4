/*
 * Lets the player fill three ingredient slots for a recipe, one slot per ingredient type, by
 * picking from a grid that is rebuilt for the type of whichever slot is selected. A
 * "CHILD_SELECTION" notification from the slots container rebuilds the grid, and one from the
 * ingredient grid copies the chosen cell into the current slot and shows its name and description.
 * Validation advances to the next slot until every slot has content, then sends
 * "recipe_completed"; close empties the current slot and steps back, handing focus to the recipe
 * list at the first slot or before a special slot. Locked ingredients occupy the leading slots,
 * and the shared cancellation source lets a new grid rebuild, Disappear or Dispose cancel a grid
 * appearance still running.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DalteLix.UIComponent;
using TMPro;
using UnityEngine;

public class UIIngredientSelection : UIOverlaySubscreen
{ 
    
    [Header("inputs")]
    public UIComponentControllerInput input_cook;
    [Header("top.grid")]
    public UIComponentGrid ingredientsGrid;
    public UIComponentImage ingredientGridFrame;
    public UIComponentItem[] gridCellPrefabs;
    public UIComponentImage noIngredientLabel;
    [Header("bottom.slots")]
    public UIComponentGrid slotsContainer;
    public UIComponentItem[] slots;
    public UIComponentImage[] slotsCategories;
    public UIComponentItem ingredientDescription;
    public UIComponentItem ingredientName;

    public TextMeshProUGUI ingredientFrameLabelText;
    
    /// <summary>
    /// One type per slot, indexed like the slots: types[i] decides which ingredients the grid lists
    /// when slot i is selected and which visual state slot i shows.
    /// </summary>
    private IngredientType[] types = new IngredientType[3];

    /// <summary>
    /// Set only while the ingredient grid is animating in; cancelled by a newer grid rebuild, by
    /// Disappear and by Dispose.
    /// </summary>
    private CancellationTokenSource cts;
    /// <summary>
    /// Number of leading slots filled by the kitchen's locked ingredients; Select puts the slot
    /// cursor on the first slot after them.
    /// </summary>
    private int lockedIngredientCount;
    
    public OverlayCooking OCooking => Overlay as OverlayCooking;
    
    public UIRecipeSelection UiRecipes => OCooking.uiRecipies;

    protected override bool isVerbose()
    {
        return Terbosity.IsToggled(TerbositySection.activities);
    }

    public override void Init()
    {
        base.Init();
            
        // Description as a whole UIComponentItem
        ingredientDescription.Init();
        ingredientName.Init();
        
        slotsContainer.Init();
        slotsContainer.Feed(slots);
        slotsContainer.SetMediator(this);

        // Init grid
        ingredientsGrid.Init();
    }
    /// <summary>
    /// Nav and close prompts are added only when assigned; the cook prompt replaces the validate
    /// prompt once every slot has content.
    /// </summary>
    protected override UIComponentControllerInput[] GetInputs()
    {
        List<UIComponentControllerInput> inputs = new List<UIComponentControllerInput>();

        if (footer.nav != null)
        {
            inputs.Add(footer.nav);
        }
        if (footer.close != null)
        {
            inputs.Add(footer.close);
        }
        if (!RecipeIsComplete())
        {
            inputs.Add(footer.valid);
        }
        else
        {
            inputs.Add(input_cook);
        }
        return inputs.ToArray();
    }

    public void SetIngredientTypes(IngredientType type1, IngredientType type2, IngredientType type3)
    {
        types[0] = type1;
        types[1] = type2;
        types[2] = type3;

        UpdateSlotsVisualToMatchIngredientTypes();
    }

    /// <summary>
    /// A null list leaves the slots and lockedIngredientCount untouched. Otherwise slots are filled
    /// from index 0, one per locked ingredient, and slots after the locked count are not cleared
    /// here.
    /// </summary>
    public void SetLockedIngredients(IList<SignatureIngredients> lockedIngredients)
    {
        if (lockedIngredients == null)
        {
            return;
        }
        lockedIngredientCount = lockedIngredients.Count;
        
        for (int i = 0; i < (lockedIngredients.Count); i++)
        {
            var ingredient = lockedIngredients[i];
            slots[i].SetContent(
                ingredient.IdentitySub, ingredient.ui.DisplayNameLocalized, ingredient.ui.DescriptionLocalized, ingredient.uiCodex.icon
            );
        }
    }

    /// <summary>
    /// Copies a finished recipe's ingredients into the slots from index 0 to show what it used;
    /// lockedIngredientCount is not changed.
    /// </summary>
    public void SetRecipeCompletedIngredients(IList<SignatureIngredients> recipeIngredients)
    {
        for (int i = 0; i < (recipeIngredients.Count); i++)
        {
            var ingredient = recipeIngredients[i];
            slots[i].SetContent(
                ingredient.IdentitySub, ingredient.ui.DisplayNameLocalized, ingredient.ui.DescriptionLocalized, ingredient.uiCodex.icon
            );
        }
    }

    /// <summary>
    /// Empties every slot after the current kitchen's locked ingredients, e.g. with one locked
    /// ingredient slots 1 and 2 are cleared and slot 0 keeps it.
    /// </summary>
    public void PresetIngredients()
    {
        ClearIngredients(OCooking.uiKitchens.GetCurrentKitchen().LockedIngredients.Length);
    }

    /// <summary>
    /// Clears slots startIndex through 2; a startIndex of 3 or more clears nothing.
    /// </summary>
    public void ClearIngredients(int startIndex)
    {
        for (int i = startIndex; i < 3; i++)
        {
            slots[i]?.SetContent("", null);
        }
    }

    /// <summary>
    /// Each slot's visual state is named after its type with the first letter capitalised, so the
    /// value cereal maps to state "Cereal". Every type state is reset before the slot's own one is
    /// switched on, so only one stays active. The container is walked in order against the three
    /// entries of types, so it is expected to hold no more than three slots.
    /// </summary>
    private void UpdateSlotsVisualToMatchIngredientTypes()
    {
        int index = 0;
        foreach (UIComponent slot in slotsContainer)
        {
            Array.ForEach(Enum.GetValues(typeof(IngredientType)) as IngredientType[], type => {
                slot.ResetState(ExtString.upperFirstLetter(type.ToString()));
            });

            slot.SetStateActive(ExtString.upperFirstLetter(types[index].ToString()), true);

            index++;
        }
    }



    /// <summary>
    /// Cancels any grid appearance still running before tearing down, and detaches each slot from
    /// the container and empties it before disposing it.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        
        cts?.Cancel();
        cts?.Dispose();
        cts = null;

        Array.ForEach(slots, slot => {
            slotsContainer.RemoveChild(slot);
            slot.SetContent(string.Empty, string.Empty, string.Empty, null);
            slot.Dispose();
        });

        slotsContainer.Dispose();
        ingredientDescription?.Dispose();
        ingredientName?.Dispose();
    }

    /// <summary>
    /// The slots show at once while the rest of the screen animates in.
    /// </summary>
    public override UniTask Appear(CancellationToken token)
    {
        slotsContainer.AppearInstantly();
        return base.Appear(token);        
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        slotsContainer.AppearInstantly();
    }

    /// <summary>
    /// Cancels a grid appearance still running from SetupAndSelectTabSelector before the screen
    /// leaves.
    /// </summary>
    public override async UniTask Disappear(CancellationToken token)
    {
        cts?.Cancel();
        await base.Disappear(token);
    }


    public override void Select()
    {
        base.Select();

        // Selecting the slot at lockedIngredientCount skips the locked slots; with two locked
        // ingredients the cursor lands on slot 2.
        slotsContainer.Select(lockedIngredientCount);
        slotsContainer.AppearInstantly();
        
        ingredientGridFrame.AppearInstantly();
    }

    /// <summary>
    /// Leaving the screen drops the player's picks but keeps the locked ingredients, hides the grid
    /// frame and hides the name and description.
    /// </summary>
    public override void Deselect()
    {
        base.Deselect();

        ingredientGridFrame.DisappearInstantly();
        
        PresetIngredients();
        slotsContainer.AppearInstantly();

        ShowSelectedIngredientNameAndDesc(false);

    }

    private void ShowSelectedIngredientNameAndDesc(bool show)
    {
        if (show)
        {
            // Show ingredient name
            if (!ingredientName.IsVisible())
            {
                ingredientName.Appear();
            }
            // Show ingredient description
            if (!ingredientDescription.IsVisible())
            {
                ingredientDescription.Appear();
            }
        }
        else
        {
            // Hides only when both name and description are visible; if either is already hidden
            // the other is left as it is.
            if (!ingredientName.IsVisible() || !ingredientDescription.IsVisible())
            {
                return;
            }
            // Hide ingredient name
            ingredientName.Disappear();
            // Hide ingredient description
            ingredientDescription.Disappear();
        }
    }

    /// <summary>
    /// Cancels and disposes the source of a previous call, rebuilds the grid for the slot's type,
    /// animates it in and only then selects it. The source is disposed and cleared once that
    /// appearance finishes.
    /// </summary>
    async UniTaskVoid SetupAndSelectTabSelector(IngredientType ingredientType)
    {
        cts?.Cancel();
        cts?.Dispose();

        ingredientsGrid.Deselect();
        SetupIngredientOfType(ingredientType);

        cts = new CancellationTokenSource();
        await ingredientsGrid.Appear(cts.Token);
        ingredientsGrid.Select();
        cts.Dispose();
        cts = null;
    }

    private void SetupIngredientOfType(IngredientType type)
    {
        // Each matching ingredient becomes a tuple of sub id, display name, description and icon,
        // the order SetContent takes them in below.
        var ingredientsOfType = Encyclopedia.Instance.GetSignatures<SignatureIngredients>()
            .Where(ingredient => ingredient.type == type)
            .ToList() // Force inside Unity's Main Thread
            .Select(ingredient =>
                (ingredient.IdentitySub, ingredient.ui.DisplayNameLocalized, ingredient.ui.DescriptionLocalized, ingredient.uiCodex.icon)
            ).ToList(); // Force inside Unity's Main Thread
        
        noIngredientLabel.DisappearInstantly();
        
        ShowSelectedIngredientNameAndDesc(true);
        
        var gridItems = ingredientsOfType.Select(ing =>
            {
                // gridCellPrefabs is indexed by the enum's numeric value, so its order must follow
                // IngredientType.
                var item = Instantiate(gridCellPrefabs[(int)type]);
                item.SetContent(ing.Item1, ing.Item2, ing.Item3, ing.Item4);
                item.name = "slot_" + ing.Item1;
                return item;
            }
        ).ToList();     //  Force inside Unity's Main Thread

        ingredientsGrid.Dispose();
        ingredientsGrid.Feed(gridItems);
        ingredientsGrid.SetMediator(this);
        
        UpdateIngredientCategoryTitle(type);
        
        footerRefresh();
    }

    /// <summary>
    /// Maps the type to a localization key for the grid frame title; plant uses the legume key, and
    /// special, like any value not listed, passes an empty key.
    /// </summary>
    private void UpdateIngredientCategoryTitle(IngredientType type)
    {
        string categoryOfIngredientKey = "";

        switch (type)
        {
            case IngredientType.cereal:
                categoryOfIngredientKey = "kitchen_ing-cat_cereal";
                break;
            case IngredientType.condiment:
                categoryOfIngredientKey = "kitchen_ing-cat_condiments";
                break;
            case IngredientType.plant:
                categoryOfIngredientKey = "kitchen_ing-cat_legume";
                break;
            case IngredientType.special:
                categoryOfIngredientKey = "";
                break;
        }

        string value = TiniesLocalizationQuery.extractLocalization(categoryOfIngredientKey);
        ingredientFrameLabelText.SetText(value);
    }

    /// <summary>
    /// The grid moves only while it is selected, and a direction of 0 moves nothing; the input is
    /// always passed on to the base class, whose result is returned.
    /// </summary>
    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (ingredientsGrid.Selected)
        {
            if (direction < 0)
            {
                ingredientsGrid.MoveUp(1);
            }
            else if (direction > 0)
            {
                ingredientsGrid.MoveDown(1);
            }
        }

        return base.processInputVertical(joy, direction);
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (ingredientsGrid.Selected)
        {
            if (direction < 0)
            {
                ingredientsGrid.MoveLeft(1);
            }
            else if (direction > 0)
            {
                ingredientsGrid.MoveRight(1);
            }
        }

        return base.processInputHorizontal(joy, direction);
    }

    /// <summary>
    /// When all slots are filled both grids are deselected and "recipe_completed" is sent;
    /// otherwise the slot cursor advances by one. The input always counts as handled.
    /// </summary>
    protected override bool onInputValidation()
    {
        if (RecipeIsComplete())
        {
            ingredientsGrid.Deselect();
            slotsContainer.Deselect();
            SendNotification("recipe_completed");
        }
        else
        {
            slotsContainer.MoveNext(1);
        }

        return true;
    }

    /// <summary>
    /// Empties the selected slot, then looks at the slot before it. If there is none (cursor on
    /// slot 0) or that slot is of special type, focus goes back to the recipe list with
    /// "on_focus_recipies"; otherwise the cursor moves back one. E.g. cursor on slot 2 with
    /// types[1] special: slot 2 is cleared and focus returns to the recipes.
    /// </summary>
    protected override bool onInputClose()
    {
        ((UIComponentItem)slotsContainer.GetSelectedCell()).SetContent(string.Empty, string.Empty, null);
        int cellIndex = slotsContainer.GetSelectedCellIndex();
        cellIndex--;
        if (cellIndex < 0 || types[cellIndex] == IngredientType.special)
        {
            SendNotification("on_focus_recipies");
        }
        else
        {
            slotsContainer.MovePrev(1);
        }
        return true;
    }



    protected override bool reactNotif(UIComponent sender, string eventName)
    {

	    if(eventName == "CHILD_SELECTION") {
	        
	        if(sender == slotsContainer) {
	            
	            // The selected slot's index picks its ingredient type, and the grid is rebuilt for
	            // that type without awaiting it.
	            IngredientType type = types[slotsContainer.GetSelectedCellIndex()];
	            SetupAndSelectTabSelector(type);
	            
	            return true;
	        }
            // A selection inside the ingredient grid: the picked cell fills the currently selected
            // slot and its name and description are shown.
            if(sender is UIComponentGrid) 
            {
	          
                UIComponentItem selectedCell = (UIComponentItem)ingredientsGrid.GetSelectedCell();
                
                ingredientDescription.SetContentDesc(selectedCell);
                ingredientName.SetContentName(selectedCell);
                ShowSelectedIngredientNameAndDesc(true);
                
                ((UIComponentItem)slotsContainer.GetSelectedCell()).SetContent(selectedCell);
		        
                return true;
            }
        }

        return base.reactNotif(sender, eventName);
    }

    /// <summary>
    /// A slot counts as filled when the first value of its content is non-empty; a container with
    /// no slots counts as complete.
    /// </summary>
    private bool RecipeIsComplete()
    {
        foreach (UIComponentItem ingredient in slotsContainer)
        {
            if (string.IsNullOrEmpty(ingredient.GetContent().Item1))
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Clears every slot, locked ones included, deselects both grids, then runs the close action,
    /// which steps back a slot or returns focus to the recipes.
    /// </summary>
    public void ForceReturnAfterResult()
    {
        foreach (UIComponentItem ingredient in slots)
        {
            ingredient.SetContent(string.Empty, string.Empty, null);
        }
        ingredientsGrid.Deselect();
        slotsContainer.Deselect();
        onInputClose();
    }




    /// <summary>
    /// One entry per child of the slots container, in container order.
    /// </summary>
    public List<UIComponentItem> GetIngredients()
    {
        return slotsContainer.Cast<UIComponentItem>().ToList();
    }

    public List<string> GetIngredientsSubs()
    {
        var strings = new List<string>();
        
        foreach (var ingredient in GetIngredients())
        {
            strings.Add(ingredient.GetId());
        }
        return strings;
    }

    /// <summary>
    /// Appends each slot's id on its own line after the base text.
    /// </summary>
    public override string stringify()
    {
        string stringified = base.stringify();

        foreach (string ingredientSub in GetIngredientsSubs())
        {
            stringified += "\n" + ingredientSub;
        }
        return stringified;
    }

}
