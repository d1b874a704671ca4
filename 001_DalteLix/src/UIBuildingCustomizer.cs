/*
 * Builds the tint picker of a building-customisation screen and applies the player's choice to the
 * building. SetBuildingRef stores the building and fills the carousel at customizeSections[0] from
 * the building signature's default tint and palette, then moves the carousel to the building's
 * current tint. Every section reports to this object through SetMediator, and a "CHILD_SELECTION"
 * notice leads to OnSectionSelectionChange, which reads the selected carousel index back as a tint
 * index. Nothing is filled while the encyclopedia lacks signTinyColors.
 */
using DalteLix.UIComponent;
using UnityEngine;

//[UI] canvas screen ~ building customizer
public class UIBuildingCustomizer : UIComponentComposite, IUIComponentMediator
{
    [SerializeField, ReadOnly] OisterBuilding building;

    public UIComponentCaroussel[] customizeSections;
    public UIComponentText[] sectionsNames;

    const int variantSection = 0;

    const int colorSection = 0;
    CarousselItemContent[] colorContent;

    public SignatureTiny signTinyColors;

    /// <summary>
    /// Evaluated on each access, so the gate follows the encyclopedia's current contents rather
    /// than a value taken at Init.
    /// </summary>
    bool IsDesignerUnlocked => Encyclopedia.Instance.Contains(signTinyColors);

    public override void Init()
    {
        // When the designer is locked, section 0 is not added to this composite's children and its
        // Canvas is switched off, so it stays hidden.
        if (IsDesignerUnlocked)
        {
            AddChild(customizeSections[0]);
        }
        else
        {
            customizeSections[0].GetComponent<Canvas>().enabled = false;
        }

        base.Init();
    }

    public override void SetMediator(IUIComponentMediator mediator)
    {
        base.SetMediator(mediator);
        // Sections are given this object as mediator, not the outer one, so their selection
        // notices arrive in Notify.
        for (int i = 0; i < customizeSections.Length; i++)
        {
            customizeSections[i].SetMediator(this);
        }
    }

    public void SetBuildingRef(OisterBuilding buildingRef)
    {
        building = buildingRef;
        InitializeColorVariants();
    }

    void InitializeColorVariants()
    {
        UIComponentCaroussel carr = customizeSections[variantSection];
        // Same gate as Init: while locked, the carousel keeps whatever content it had and the
        // building's tint is not read.
        if (!IsDesignerUnlocked)
        {
            return;
        }

        SignatureBuilding sign = building.BuildingSignature;

        // The array is sized from the building's palette and reused while the palette size
        // matches. Slot 0 is the default tint, so a palette of 5 colours gives 6 items.
        if (colorContent == null || colorContent.Length != sign.palette.colors.Length + 1)
        {
            colorContent = new CarousselItemContent[sign.palette.colors.Length + 1];
            colorContent[0] = new CarousselItemContent(null, sign.tintDefault, Color.white, true);

            for (int i = 1; i < colorContent.Length; i++)
            {
                colorContent[i] = new CarousselItemContent(null, sign.palette.colors[i - 1], Color.white, true);
            }
        }

        // Also runs when the array is reused, so a palette whose colours changed but whose size
        // did not still shows the new colours, and every palette slot is marked unlocked again.
        colorContent[0].color = sign.tintDefault;
        for (int i = 1; i < sign.palette.colors.Length + 1; i++)
        {
            colorContent[i].unlocked = true;
            colorContent[i].color = sign.palette.colors[i - 1];
        }

        carr.SetContent(colorContent);
        // Carousel index equals tint index: item 0 is tintDefault and item i is palette.colors[i -
        // 1].
        carr.MoveSlotToItemAtIndex(building.getCurrentTintIndex());
    }

    void InitializeBuildingVariants()
    {
        var building_signature = building.BuildingSignature;
        var carr_variants = customizeSections[variantSection];

        CarousselItemContent[] content = new CarousselItemContent[4];
        content[0] = new CarousselItemContent(building_signature.variants[0].ui.getDefaultIcon(), Color.white, Color.white);
        int item_selected = 0;
        for (int i = 1; i < 4; i++)
        {
            SignatureVariant sign = building_signature.variants[i];

            if (sign == null)
            {
                Debug.LogError("no variant signature #" + i);
                continue;
            }

            bool unlocked = Encyclopedia.Instance.Contains(sign);
            content[i] = new CarousselItemContent(
                sign.ui.getDefaultIcon(),
                Color.white, Color.white, //bgcolor : active/inactive
                unlocked
            );

            if (sign.IdentitySub == building.getCurrentVariant()) item_selected = i;
        }

        carr_variants.SetContent(content);
        carr_variants.MoveSlotToItemAtIndex(item_selected);
    }

    void OnSectionSelectionChange()
    {
        UIComponentCaroussel carr = GetSelectedChild() as UIComponentCaroussel;
        int carr_section_id = GetSelectedChildIndex();
        int selection = carr.GetCurrentItemIndex();
        // Only the carousel at variantSection reaches setTint, and only when its current item
        // exists and is unlocked; for example, item 3 passes 3, the index whose colour came from
        // palette.colors[2].
        if (carr_section_id == variantSection)
        {
            var item_content = carr.GetCurrentItem();
            if (item_content != null && item_content.unlocked)
            {
                building.setTint(selection);
            }
        }
        else if (carr_section_id == variantSection)
        {
            var sign = building.BuildingSignature.variants[selection];
            var item_content = carr.GetCurrentItem();
            if (item_content != null && item_content.unlocked)
            {
                building.setVariant(sign.IdentitySub);
            }
        }
    }

    public void Notify(UIComponent sender, string eventName)
    {
        // Any other event name is ignored.
        if (eventName == "CHILD_SELECTION")
        {
            OnSectionSelectionChange();
        }
    }
}
