/*
 * Drives the decorator's main overlay while the player moves the camera cursor around the village.
 * OnCameraPositionUpdated is the entry point: it resolves the unlocked mood zone under the cursor,
 * then the buildable under it, and both feed the top-bar name and the footer inputs. The
 * FocusedBuildable setter handles every focus change by resizing the ground cursor, locking or
 * unlocking the remove and customize inputs, and refreshing the texts. Button presses either
 * remove the focused buildable directly or raise notifications such as "ConstructionMenu",
 * "MoodMenu", "Teleport" and "ModifyItem" for the owning overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalteLix.UIComponent;
using TMPro;
using UnityEngine;

/*
 * Gère le overlay du décorateur:
 * - affiche quand le joueurs est o village avec le status en construction et décoration
 * - contient le bouton d'ouverture du menu construction et réorganisation de l'espace public
 * - Détecte le survol au sol du curseur et des bâtiments afin d'afficher en surbrillance le groud cursor
 * - Si le joueurs survole une zone moodable, affiche son nom en haut dans le top bar
 */
public class UIDecoratorMainMenu : UIOverlaySubscreen, IUIDecoratorUpdatable
{
    [SerializeField] public UIComponentText topName;
    public ConstructionCursor cursor;

    #region Inputs
    [Header("inputs.specifics")]
    [SerializeField] Inputs inputs;
    [System.Serializable] public struct Inputs
    {
        public UIComponentControllerInput input_nav_horiz;
        public UIComponentControllerInput input_build;
        public UIComponentControllerInput input_mood;
        public UIComponentControllerInput input_remove;
        public UIComponentControllerInput input_custom;
        public UIComponentControllerInput input_teleport;
    }
    #endregion

    #region Runtime
    [Header("runtime")]
    [SerializeField, Tooltip("current hovered zone by cursor"), ReadOnly]
    private VillageZoneMood hoveredMood;
    /// <summary>
    /// True while a mood zone is held from the last SetZone call.
    /// </summary>
    public bool IsHoveringMood => hoveredMood;

    [SerializeField, ReadOnly]
    private OisterBuildable _focusedBuildable;

    /// <summary>
    /// Null when nothing is focused. Otherwise it is the buildable's decorator cursor box, which is
    /// what the cursor ends up sized to on each camera update.
    /// </summary>
    public BoundingBoxBounds BuildableBox => FocusedBuildable?.getDecoratorCursorBox();
    public OisterBuildable FocusedBuildable
    {
        get => _focusedBuildable;
        // Assigning the current value does nothing, so the refreshes run only on real changes. Any
        // change resizes the cursor, to the bbox or back to default when cleared. It then locks
        // remove when the new focus is null or not removable, and customize when it is null or not
        // customizable, before refreshing the top name and footer.
        private set
        {
            if (_focusedBuildable == value)
            {
                return;
            }
            else if (value != null)
            {
                log("new focusable buildable: " + value.name);
            }
            else if (FocusedBuildable != null)
            {
                // value set to null but there's a current value
                logw("null new focusable buildable but previous value: " + _focusedBuildable.name);
            }

            // set new value
            _focusedBuildable = value;

            // cursor size
            if (_focusedBuildable != null)
            {
                // new value
                cursor.SetSizeAndPositionToBBox(_focusedBuildable.getBbox());
            }
            else
            {
                // reset cursor to current zone
                cursor.ResetToDefaultSize();
            }

            // disable button when value is null or building isn't movable / customizable
            inputs.input_remove.SetLocked(!_focusedBuildable ? true : !_focusedBuildable.IsRemovable());
            inputs.input_custom.SetLocked(!_focusedBuildable ? true : !_focusedBuildable.IsCustomizable());

            // refresh to update texts
            refreshTopName();
            footerRefresh();
        }
    }
    #endregion

    #region Init
    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
    public override void Select()
    {
        base.Select();
        SendNotification("UnlockCamera");
    }
    /// <summary>
    /// Builds the footer from the base inputs plus the build input, then adds contextual ones. With
    /// a focus, it adds teleport if the buildable has an onPlacedSpawn, plus remove for
    /// non-building types, or customize for buildings when village coloring is unlocked and the
    /// signature has a palette. With no focus, mood is added when that feature is unlocked and a
    /// zone is hovered, so mood never sits alongside a focused buildable.
    /// </summary>
    protected override UIComponentControllerInput[] GetInputs()
    {
        List<UIComponentControllerInput> inputs = new List<UIComponentControllerInput>();
        inputs.AddRange(base.GetInputs());
        if (this.inputs.input_build != null)
        {
            inputs.Add(this.inputs.input_build);
        }
        if(FocusedBuildable != null)
        {
            if(FocusedBuildable.onPlacedSpawn != null)
            {
                inputs.Add(this.inputs.input_teleport);
            }
            if(!FocusedBuildable.Is(MetaType.building))
            {
                inputs.Add(this.inputs.input_remove);
            }
            else if(GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageColoring)
                && (FocusedBuildable as OisterBuilding).BuildingSignature.palette)
            {

                inputs.Add(this.inputs.input_custom);
            }
        }
        else if(SaveViewEvents.IsMoodUnlocked && IsHoveringMood)
        {
            inputs.Add(this.inputs.input_mood);
        }
        return inputs.ToArray();
    }
    /// <summary>
    /// Children are registered before base.Init. Customize starts locked because no buildable is
    /// focused yet.
    /// </summary>
    public override void Init()
    {
        AddChild(topName);
        AddChild(cursor);
        base.Init();

        inputs.input_custom.SetLocked(true);
        refreshTopName();
    }
    #endregion

    #region Cursor Focus
    /// <summary>
    /// Clearing focus here also resets the cursor and locks remove and customize through the
    /// setter. The mood input is hidden while the mood feature is locked.
    /// </summary>
    public override void AppearInstantly()
    {
        base.AppearInstantly();
        FocusedBuildable = null;
        if(!GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageMood))
        {
            inputs.input_mood.DisappearInstantly();
        }

        ClearZone();
    }
    public void ClearZone()
    {
        hoveredMood = null;
        refreshTopName();
        footerRefresh();
    }
    public void SetZone(VillageZoneMood vZone)
    {
        if(hoveredMood == vZone)
        {
            return;
        }
        hoveredMood = vZone;
        refreshTopName();
        footerRefresh();
    }
    /// <summary>
    /// Priority is the focused buildable's name, then the hovered zone's name, localized here, and
    /// otherwise the label is hidden.
    /// </summary>
    private void refreshTopName()
    {
        if(FocusedBuildable != null)
        {
            string uiname = FocusedBuildable.UiName;
            topName.SetContent(uiname);
            topName.AppearInstantly();
        }
        else if (hoveredMood != null)
        {
            string uiname = hoveredMood.UiName;
            topName.text.text = TiniesLocalizationQuery.extractLocalization(uiname);
            topName.AppearInstantly();
        }
        
        else
        {
            topName.DisappearInstantly();
        }
    }
    /// <summary>
    /// The zone is resolved before the buildable, so the setter's text refresh already sees the
    /// current zone.
    /// </summary>
    public void OnCameraPositionUpdated(Vector2 cursorPosition)
    {
        VillageZoneMood vZone = TiniesConstructionManager.instance
            .zones_moods.getUnlockedZoneAtPosition(cursorPosition);
        SetZone(vZone);

        refreshCameraFocusBuidlable(cursorPosition);
    }
    #endregion

    #region Floor Cursor
    // track moodable to highlight focused buildable
    private void refreshCameraFocusBuidlable(Vector2 cursorPosition)
    {
        // Focus is sticky: once set, it stays until the cursor leaves that buildable, even if
        // another one overlaps the same point. After it is cleared, a new buildable can only be
        // picked up on a later call.
        if (!FocusedBuildable)
        {
            // It's NOT tracking a buildable at this camera position
            OisterBuildable moodable = getBuildableAt(cursorPosition);
            if (moodable)
            {
                FocusedBuildable = moodable;

            }
        }
        else if (!FocusedBuildable.DoDecoratorOverlap(cursorPosition))
        {
            //  It is tracking a buildable, check if we stop overlap it
            FocusedBuildable = null;
        }

        // center cursor holder depending of the focused buildable
        if (FocusedBuildable != null)
        {
            // Runs even right after the setter sized the cursor to getBbox, so the final size is
            // the decorator cursor box.
            cursor.SetSizeAndPositionToBBox(BuildableBox);
        }
        else
        {
            // center to cameraFocus
            cursor.SetPosition(cursorPosition);
        }
    }
    /// <summary>
    /// Returns the first non-null buildable in the group whose decorator area contains the point.
    /// Returns null for an empty group or when nothing matches.
    /// </summary>
    private OisterBuildable getBuildableAt(Vector2 position)
    {
        var moodables = TinyFacebook.getGroup<OisterBuildable>();
        if(moodables.Count <= 0)
        {
            return null;
        }
        foreach (OisterBuildable moodable in moodables)
        {
            if (moodable == null)
            {
                continue;
            }
            if(moodable.DoDecoratorOverlap(position))
            {
                return moodable;
            }
        }
        return null;
    }
    /// <summary>
    /// Only constructed buildables are removed; for anything else the call does nothing. After
    /// Unplace, focus is cleared so the next camera update searches again.
    /// </summary>
    private void DeleteFocusedBuildable()
    {
        if(FocusedBuildable == null)
        {
            return;
        }
        if(!FocusedBuildable.signature.IsConstructed)
        {
            return;
        }
        FocusedBuildable?.Unplace();
        FocusedBuildable = null;
        cursor.ResetToDefaultSize();
        inputs.input_custom.SetLocked(true);
    }
    #endregion

    #region Inputs
    /// <summary>
    /// Only press events (status true) open menus, and mood is checked before build. Returns false
    /// without reaching base when CanInput refuses.
    /// </summary>
    public override bool processDpad(InputDPad dpad, bool status)
    {
        if(!CanInput()) 
        {
            return false;
        }
        if(status)
        {
            if(SaveViewEvents.IsMoodUnlocked && UIComponentControllerInputBar.IsButton(dpad, inputs.input_mood))
            {
                SendNotification("MoodMenu");
                return true;
            }

            if(UIComponentControllerInputBar.IsButton(dpad, inputs.input_build))
            {
                SendNotification("ConstructionMenu");
                return true;
            }
        }
        return base.processDpad(dpad, status);
    }
    protected override string GetCloseEvent() => "Close";
    /// <summary>
    /// Buttons are checked in the order teleport, customize, remove, and the first match consumes
    /// the release.
    /// </summary>
    protected override bool processButtonReleased(InputButtons button)
    {
        if(UIComponentControllerInputBar.IsButton(button, this.inputs.input_teleport))
        {
            SendNotification("Teleport");
            return true;
        }
        if(UIComponentControllerInputBar.IsButton(button, this.inputs.input_custom))
        {
            SendNotification("ModifyItem");
            return true;
        }
        if(UIComponentControllerInputBar.IsButton(button, this.inputs.input_remove))
        {
            DeleteFocusedBuildable();
            return true;
        }
        return base.processButtonReleased(button);
    }
    #endregion
}
