/*
 * Home screen overlay with a vertical list of HomeButton children. Init collects the buttons,
 * clears focus and shows or hides the continue button; Select focuses the first available button
 * when none is focused. Left-stick vertical input moves focus to the next available button in that
 * direction and stays put at either end. The validation button sends a notification named after
 * the last underscore-separated part of the focused button's name. The wishlist input joins the
 * footer inputs only in demo builds and opens a store page.
 */
using UnityEngine;

public class UiSettingsHome : UIOverlaySubscreen
{
    public CanvasGroup foreground;
    public CanvasGroup foreforeground;

    [Header("demo")]
    public UIComponentControllerInput input_wishlist;

    [Header("festival")]
    public GameObject qrCodec;

    public const string event_continue = "CONTINUE";

    HomeButton[] buttons;

    /// <summary>
    /// -1 means no button has focus; any other value is an index into buttons.
    /// </summary>
    [SerializeField][ReadOnly] int selectedIndex=-1;
    HomeButton SelectedButton
    {
        get {
            if(buttons==null)return null;
            if(selectedIndex<0)return null;
            return buttons[selectedIndex];
        }
    }


    [SerializeField] DataCondevMajor condevBackpack;
    /// <summary>
    /// False only when a backpack condition is assigned and not yet satisfied.
    /// </summary>
    public bool HasProgress { 
        get { 
            if (condevBackpack != null)
            {
                if (!condevBackpack.IsSatisfied)
                {
                    return false;
                }
            }

            var spawn = SaveMgr.SaveActive.HasSpawnDeets;
            return true;
        } 
    }


    public override void Init()
    {
        base.Init();
        // Includes inactive children, so the index order follows the hierarchy and hidden buttons
        // are still counted.
        buttons = GetComponentsInChildren<HomeButton>(true);

        foreground.alpha=1;
        foreforeground.alpha=1;

        // The QR code object is toggled only in festival builds.
        if(qrCodec!=null)  if(TiniesStatics.IsFestival)
        qrCodec.gameObject.SetActive(TiniesStatics.HomeQrCode);

        footer.bar.Init();
        // Clears any focus; a button is focused only once Select runs.
        focusButton(-1);
        setupContinue();
    }

    public override void Select()
    {
        base.Select();

        // Keeps any existing focus. Only when none is set does it fall back to the first available
        // button, and if none is available focus stays at -1.
        var i = selectedIndex;
        if (i < 0)
        {
            var nextAvailableButtonIndex = getFirstButtonAvailable();
            if (nextAvailableButtonIndex >= 0)
            {
                i = nextAvailableButtonIndex;
            }
        }

        if (i >= 0)
        {
            focusButton(i);
        }

        FooterBar.AppearInstantly();
    }

    protected override UIComponentControllerInput[] GetInputs()
    {
        var inputs=new System.Collections.Generic.List<UIComponentControllerInput>();

        inputs.AddRange(base.GetInputs());

        if(TiniesStatics.IsDemo)
        {
            inputs.Add(input_wishlist);
        }

        return inputs.ToArray();
    }

    //interface

    public void setupContinue(bool force=false)
    {
        var continueButton = getButtonBySuffix(event_continue);

        // force shows the button even when the save checks fail.
        var cmsg = mustDisplayContinueButton() || force;

        if(cmsg)
        {
        
            continueButton.show();
        } 
        else
        {
            continueButton.hide();
        }
    }

    
    /// <summary>
    /// Requires an active save, progress and the continue feature flag, checked in that order.
    /// </summary>
    public bool mustDisplayContinueButton()
    {
        if(SaveMgr.SaveActive==null) return false;

        Debug.Log("has save");

        if(!HasProgress) return false;

        Debug.Log("has progress ? "+SaveMgr.SaveRuntime.getCoupleInstance<GlobalSpawn>());
        
        if(!TiniesStatics.FeatureContinue) return false;

        return true;
    }

    public int getFirstButtonAvailable()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].IsAvailable)
            {
                return i;
            }
        }

        Debug.LogError("no button available ?");

        return -1;
    }

    HomeButton getButtonBySuffix(string suf)
    {
        foreach (var button in buttons)
        {
            if(button.Is(suf)) 
                return button;
        }

        Debug.LogWarning("no button named : " + suf);
        return null;
    }

    int getAvailableIndex(int index, int direction)
    {
        // Keeps the current index when browsing runs off either end. Example: with 4 buttons,
        // index 3 and direction 1, browsing gives 4, so 3 is kept.
        var a=browseAvailableIndex(index, direction);

        if(a<0 || a>= buttons.Length)
        {
            return index;
        }

        return a;




    }
    int browseAvailableIndex(int index, int direction)
    {
        // With at most one button, 0 is returned; getAvailableIndex then keeps 0 only if a button
        // exists.
        if(buttons.Length<=1)
        {
            return 0;
        }

        if(direction==0) 
                return index;

        // Steps at least once, then skips unavailable buttons until it reaches an available one or
        // leaves the array. Example: buttons A, B (unavailable), C, starting at 0 with direction
        // 1: index 1 is skipped and 2 is returned.
        do
        {
            index+=direction;
        } while(index>=0 && index<buttons.Length &&
        !buttons[index].IsAvailable);
    
        return index;
    }

    /// <summary>
    /// Unfocuses the old button only when the index changes, then focuses the new one; -1 leaves
    /// nothing focused.
    /// </summary>
    void focusButton(int focusIndex)
    {
        if(SelectedButton!=null && selectedIndex!=focusIndex)
        {
           SelectedButton.Focused=false;
        }

        selectedIndex = focusIndex;
            
        if(selectedIndex > -1)
        {
            SelectedButton.Focused=true;
        }
    }

    // input

    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        // Direction 0 falls through to the base class. Starting from -1, direction 1 can reach
        // index 0, while direction -1 keeps -1.
        if (joy == InputJoystickSide.LEFT && direction!=0)
        {
            var i = getAvailableIndex(selectedIndex,direction);
            focusButton(i);

            return true;
        }

        return base.processInputVertical(joy, direction);
    }
    protected override bool processButtonReleased(InputButtons button)
    {
        // Checked before the focused-button test, so it fires whether or not a button has focus.
        if (input_wishlist.matchInput(button))
        {
            open_wishlist();
            return true;
        }

        if (SelectedButton != null)
        {
            if (footer.valid.matchInput(button))
            {
                evalValidation();
                return true;
            }
        }


        return base.processButtonReleased(button);
    }

    void evalValidation()
    {
        // Example: a button named Home_CONTINUE sends CONTINUE, which matches event_continue;
        // names without an underscore send nothing.
        if (SelectedButton.name.Contains("_"))
        {
            var suffixes = SelectedButton.name.Split("_");
            var suffix = suffixes[suffixes.Length - 1];
            SendNotification(suffix);
        }

    }
    /// <summary>
    /// Static, so other code can open the page without an instance.
    /// </summary>
    public static void open_wishlist()
    {
        Debug.LogWarning("WISHLIST !");
        Application.OpenURL("https://store.steampowered.com/app/YOUR_STEAM_APP_ID/The_Lanravex/");
    }
}
