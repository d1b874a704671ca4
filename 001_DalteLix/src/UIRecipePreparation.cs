/*
 * Parent screen that holds kitchen selection and ingredient selection together and forwards
 * appearance, selection and input to both. Both children have it as mediator; when the kitchen
 * changes it animates the ingredient screen out, reconfigures it for the new kitchen's types and
 * locked ingredients, and animates it back in. While that swap runs, ingredient input is switched
 * off so only the kitchen screen reacts.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using DalteLix.UIComponent;
using UnityEngine;

public class UIRecipePreparation : UIOverlaySubscreen
{
    [Tooltip("Menu/Overlay de selection de la recette")]
    public UIKitchenSelection kitchenSelection;
    [Tooltip("Menu/Overlay de selection des Ingredients pour la recette selectionnée")]
    public UIIngredientSelection ingredientSelection;

    private CancellationTokenSource cts;
    /// <summary>
    /// False during a kitchen swap; horizontal, vertical and bumper input skip the ingredient
    /// screen while it is false.
    /// </summary>
    private bool ingredientSelectionInteractionEnabled = true;

    /// <summary>
    /// Children are initialised and given this screen as mediator before base.Init runs.
    /// </summary>
    public override void Init()
    {
        kitchenSelection.Init();
        ingredientSelection.Init();

        kitchenSelection.SetMediator(this);
        ingredientSelection.SetMediator(this);

        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
        kitchenSelection.Dispose();
        ingredientSelection.Dispose();
    }

    /// <summary>
    /// The frame appears first, then both children animate in together; Disappear runs them in the
    /// reverse order.
    /// </summary>
    public async override UniTask Appear(CancellationToken token)
    {
        await base.Appear(token);
        await UniTask.WhenAll(
            kitchenSelection.Appear(),
            ingredientSelection.Appear()
        );
    }

    public async override UniTask Disappear(CancellationToken token)
    {
        await UniTask.WhenAll(
            kitchenSelection.Disappear(token),
            ingredientSelection.Disappear(token)
        );
        await base.Disappear(token);
    }

    public override void AppearInstantly()
    {
        base.AppearInstantly();
        kitchenSelection.AppearInstantly();
        ingredientSelection.AppearInstantly();
    }

    public override void DisappearInstantly()
    {
        kitchenSelection.DisappearInstantly();
        ingredientSelection.DisappearInstantly();
        base.DisappearInstantly();
    }

    public override void Select()
    {
        base.Select();
        ingredientSelection.Select();
        kitchenSelection.Select();
    }
 
    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
        {
            Debug.Log("[Cooking] cannot input");
            return false;
        }
        // The kitchen screen gets the input first; the ingredient screen is asked only if the
        // kitchen screen did not handle it and ingredient input is enabled.
        return kitchenSelection.processInputHorizontal(joy, direction) || (ingredientSelectionInteractionEnabled && ingredientSelection.processInputHorizontal(joy, direction));
    }

    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (!CanInput())
        {
            return false;
        }
        return kitchenSelection.processInputVertical(joy, direction) || (ingredientSelectionInteractionEnabled && ingredientSelection.processInputVertical(joy, direction));
    }

    public override void processTriggerBump(bool left, bool right)
    {
        base.processTriggerBump(left, right);
        kitchenSelection.processTriggerBump(left, right);
        if (ingredientSelectionInteractionEnabled)
        {
            ingredientSelection.processTriggerBump(left, right);
        }
    }
    
    protected override bool reactNotif(UIComponent sender, string eventName)
    {
        if (eventName == "kitchen_updated")
        {
            UpdateIngredientSelection(kitchenSelection.GetCurrentKitchen()).Forget();
            return true;
        }
        return base.reactNotif(sender, eventName);
    }
    
    /// <summary>
    /// Cancels a swap already in progress, then takes the ingredient screen through deselect,
    /// disappear, dispose, reconfigure, init and appear in that order. The source is cleared after
    /// the using block disposes it, and ingredient input comes back only at the end.
    /// </summary>
    async UniTaskVoid UpdateIngredientSelection(SignatureKitchen kitchen)
    {
        ingredientSelectionInteractionEnabled = false;
        
        cts?.Cancel();
        using (cts = new CancellationTokenSource())
        {

            ingredientSelection.Deselect();
            await ingredientSelection.Disappear(cts.Token); 

            ingredientSelection.Dispose();

            SetIngredients(kitchen);

            ingredientSelection.Init();
            ingredientSelection.SetMediator(this);

            await ingredientSelection.Appear(cts.Token);
            ingredientSelection.Select();
        }
        cts = null;

        ingredientSelectionInteractionEnabled = true;
    }

    /// <summary>
    /// Sets the kitchen and configures the ingredient slots directly, with no animation and no
    /// "kitchen_updated" notification.
    /// </summary>
    public void SetKitchen(SignatureKitchen kitchen)
    {
        kitchenSelection.SetCurrentKitchen(kitchen);
        SetIngredients(kitchen);
    }

    private void SetIngredients(SignatureKitchen kitchen)
    {
        ingredientSelection.SetIngredientTypes(kitchen.type1, kitchen.type2, kitchen.type3);
        ingredientSelection.SetLockedIngredients(kitchen.LockedIngredients);
    }

    public void SetHintContent(Sprite icon, string desc)
    {

    }
}
