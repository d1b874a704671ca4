/*
 * Lists in a grid the tinies whose recipes belong to the current kitchen and shows the selected
 * one's recipe. Moving through the grid triggers ShowRecipe, which fills the ingredient slots with
 * the recipe's ingredients when it is already unlocked and empties the player's slots otherwise.
 * Validating a recipe that is not unlocked greys the grid except the selected cell, deselects and
 * sends "on_focus_ingredients" so the player fills the slots. Appearing also asks the cooking
 * overlay to refresh the ingredients.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DalteLix.UIComponent;
using UnityEngine;

public class UIRecipeSelection : UIOverlaySubscreen
{ 
    [Header("Components")]
    public UIComponentGrid tinyGrid;
    public UIComponentItem gridItemPrefab;
    public UIComponentText recipeDescription;

    [SerializeField]
    private DataCondevMajor gameFinishedCond;

    [Header("runtime")]
    private CancellationTokenSource cts;
    private bool isSwitchingKitchen = false;
    public OverlayCooking OCooking => Overlay as OverlayCooking;
    
    public UIIngredientSelection UiIngredients => OCooking.uiIngredients;
    /// <summary>
    /// Turns the selected grid cell's id back into its tiny signature through the Encyclopedia.
    /// </summary>
    public SignatureTiny ActiveCellTinySignature
    {
        get{
            string tinySub = ((UIComponentItem)tinyGrid.GetSelectedCell()).GetId();
            return Encyclopedia.Instance.GetSignatureBySub(tinySub) as SignatureTiny;
        }
    }

    protected override string GetCloseEvent()
    {
        return "Close";
    }

    public override void Init()
    {
        base.Init();
        tinyGrid.Init();
        RefreshTiniesGrid();
        tinyGrid.SetMediator(this);
    }

    /// <summary>
    /// Keeps tinies with a recipe for the given kitchen, then orders them by whether the
    /// Encyclopedia contains the recipe; false sorts before true, so recipes not contained come
    /// first, and OrderBy keeps the original order within each group.
    /// </summary>
    public static SignatureTiny[] fetchTinies(SignatureKitchen kitchen)
    {
        return Encyclopedia.Instance.GetSignatures<SignatureTiny>()
            .ToList()
            .Where(s => s.HasRecipe && s.recipe.kitchen == kitchen)
            .ToList()
            .OrderBy(signature => Encyclopedia.Instance.Contains(signature.recipe))
            .ToArray();
    }

    /// <summary>
    /// With no tinies for the kitchen the grid is left as it was. Only recipes that are solvable or
    /// already solved get a cell, and cells of unlocked recipes get the optional feedback marker.
    /// </summary>
    public void RefreshTiniesGrid()
    {
        SignatureTiny[] tinySigns = fetchTinies(OCooking.uiKitchens.GetCurrentKitchen());
        
        if (tinySigns.Count() <= 0) {
            
            return;
        }

        var gridItems = tinySigns
            .Where(s => s.recipe.IsSolvable() || s.recipe.IsSolved())
            .Select(s => {
                var gridItem = Instantiate(gridItemPrefab);
                gridItem.SetContent(s.IdentitySub, s.ui.DisplayNameLocalized, s.ui.DescriptionLocalized, s.ui.getDefaultIcon());

                if(SaveViewEncyclopedia.IsUnlocked(s.recipe)) {
                    
                    gridItem.SetOptionalFeedbackActive(true);
                }

                return gridItem; 
            }).ToList();
        tinyGrid.Feed(gridItems);
    }




    public override void Dispose()
    {
        base.Dispose();

        cts?.Cancel();
        cts?.Dispose();
        cts = null;
        
        tinyGrid.Dispose();
    }

    /// <summary>
    /// The grid finishes appearing before the overlay refreshes its ingredients.
    /// </summary>
    public override async UniTask Appear(CancellationToken token)
    {
        await base.Appear(token);
        await tinyGrid.Appear(token);
        OCooking.RefreshIngredients();
    } 

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        tinyGrid.AppearInstantly();
        OCooking.RefreshIngredients();
    }

    /// <summary>
    /// Selecting takes the grey off every cell and refreshes the footer.
    /// </summary>
    public override void Select()
    {
        base.Select();
        tinyGrid.Select();
        LockTinyGrid(false);
        footerRefresh();
    }

    public override void Deselect()
    {
        base.Deselect();
        
        LockTinyGrid(true);
    }

    /// <summary>
    /// Only the left stick moves the grid. Direction 1 moves right and any other value, including
    /// 0, moves left; other sticks return false so the input is not counted as handled.
    /// </summary>
    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
        {
            return false;
        }
        if (joy == InputJoystickSide.LEFT)
        {
            if (direction == 1)
            {
                tinyGrid.MoveRight(1);
            }
            else
            {
                tinyGrid.MoveLeft(1);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Left stick only; a direction of 0 moves nothing but still counts as handled.
    /// </summary>
    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
        {
            return false;
        }
        if (joy == InputJoystickSide.LEFT)
        {
            if (direction > 0)
            {
                tinyGrid.MoveDown(1);
            }
            else if (direction < 0)
            {
                tinyGrid.MoveUp(1);
            }
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// A recipe not yet unlocked hands focus to the ingredient slots; an unlocked one is left as it
    /// is, and the input counts as handled in both cases.
    /// </summary>
    protected override bool onInputValidation()
    {
        SignatureRecipe recipe = ActiveCellTinySignature.recipe;
        if(!SaveViewEncyclopedia.IsUnlocked(recipe))
        {  
            LockTinyGrid(true);
            Deselect();
            SendNotification("on_focus_ingredients");
        }
        return true;
    }

    /// <summary>
    /// Input is refused while a kitchen switch is flagged, before the base checks run.
    /// </summary>
    public override bool CanInput()
    {
        if (isSwitchingKitchen)
        {
            return false;
        }
        return base.CanInput();
    }


    public UIComponentItem GetSelected()
    {
        return (UIComponentItem)tinyGrid.GetSelectedCell();
    }

    public void ApplyTinyRecipeCompletedFeedback()
    {
        ((UIComponentItem)tinyGrid.GetSelectedCell()).SetOptionalFeedbackActive(true);
    }

    /// <summary>
    /// Greys or un-greys every child of the grid layout that has a UIComponentItem; when locking,
    /// the selected cell is un-greyed again so it is the only cell left in colour.
    /// </summary>
    public void LockTinyGrid(bool shouldLock)
    {
        foreach (Transform item in tinyGrid.gridLayoutGroup.transform)
        {
            var comp = item.GetComponent<UIComponentItem>();
            if (comp != null)
            {
                comp.SetGray(shouldLock);
            }
        }
        if (shouldLock)
        {
            tinyGrid.GetSelectedCell().GetComponent<UIComponentItem>().SetGray(false);
        }
    }

    /// <summary>
    /// Unlocked recipes show their ingredients in the slots; otherwise only the slots after the
    /// kitchen's locked ingredients are emptied. The description is shown either way.
    /// </summary>
    private void ShowRecipe(SignatureRecipe recipe)
    {
        if (SaveViewEncyclopedia.IsUnlocked(recipe))
        {
            List<SignatureIngredients> lockedIngredients = recipe.ingredients.Cast<SignatureIngredients>().ToList();
            UiIngredients.SetRecipeCompletedIngredients(lockedIngredients);
        }
        else
        {
            UiIngredients.PresetIngredients();
        }
        recipeDescription.SetContent(recipe.ui.DescriptionLocalized);
        recipeDescription.Appear();
    }

    /// <summary>
    /// Every selection change in the tiny grid shows that tiny's recipe.
    /// </summary>
    protected override bool reactNotif(UIComponent sender, string eventName)
    {
        
        if (eventName == "CHILD_SELECTION"
            && sender == tinyGrid)
        {
            SignatureRecipe recipe = ActiveCellTinySignature.recipe;
            ShowRecipe(recipe);
            return true;
        }
        return base.reactNotif(sender, eventName);
    }
}
