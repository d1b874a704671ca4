/*
 * Keeps the active kitchen for cooking and the list of kitchens the player may switch between,
 * with tab visuals for the switch. The list is built in Init from kitchens that have a base
 * ingredient, a landlord in the save view and cooking content. Switching wraps around that list
 * and sends "kitchen_updated" so the parent screen reloads the ingredients.
 */
using System.Linq;
using UnityEngine;
using DalteLix.UIComponent;


public class UIKitchenSelection : UIOverlaySubscreen
{

    [Header("inputs")]
    private UIComponentControllerInput input_left, input_right;

    
    [Header("tabs")]
    [SerializeField]
    private Transform frontTabParent, backTabParent;
    [SerializeField]
    private GameObject frontTabPrefab, backTabPrefab;
    [SerializeField, ReadOnly]
    private UIComponentImageBkg[] frontTabs;
    [SerializeField, ReadOnly]
    private UIComponentImageBkg[] backTabs;

    [SerializeField]
    private GameObject prevBtn, nextBtn;

    private SignatureKitchen kitchenActive;
    private SignatureKitchen[] kitchenAvailable;

    public SignatureKitchen GetCurrentKitchen()
    {
        return kitchenActive;
    }

    public void SetCurrentKitchen(SignatureKitchen value)
    {
        kitchenActive = value;
    }

    public override void Init()
    {
        base.Init();
        InitKitchens();
    }

    void InitKitchens()
    {
        kitchenAvailable = Encyclopedia.Instance.GetSignatures<SignatureKitchen>()
            .Where(kitchen => kitchen.HasBaseIngredient() && SaveViewEvents.HasLandlord(kitchen) && OverlayCooking.SpecificKitchenHasContent(kitchen))
            .ToArray();
    }

    void SetupTabsFeedback()
    {
        // The switch arrows show only when there is more than one kitchen to switch to.
        bool shouldDisplayInputs = kitchenAvailable.Length > 1;
        input_left.SetVisibility(shouldDisplayInputs);
        input_right.SetVisibility(shouldDisplayInputs);
    }

    /// <summary>
    /// The active front tab is selected and the rest deselected; back tabs get the opposite, so
    /// only the active back tab is deselected.
    /// </summary>
    void HandleTabFeedback(int index)
    {
        for (int i = 0; i < frontTabs.Length; i++)
        {
            if (i == index)
                continue;

            frontTabs[i].Deselect();
        }

        frontTabs[index].Select();

        for (int i = 0; i < backTabs.Length; i++)
        {
            if (i == index)
                continue;

            backTabs[i].Select();
        }

        backTabs[index].Deselect();
    }



    /// <summary>
    /// With one kitchen or none nothing changes. The index wraps around, e.g. with three kitchens
    /// -1 becomes (-1+3)%3 = 2 and 3 becomes 0.
    /// </summary>
    void SwitchKitchen(int newIndex)
    {
        if (kitchenAvailable.Length <= 1)
        {
            return;
        }
        int clampedIndex = (newIndex + kitchenAvailable.Length) % kitchenAvailable.Length;

        kitchenActive = kitchenAvailable[clampedIndex];

        HandleTabFeedback(clampedIndex);

        


        SendNotification("kitchen_updated");
    }
}
