/*
 * Abstract base for selectables that open one overlay on a press. Subclasses pick the overlay and
 * decide which button or d-pad direction opens it, while onButton and onDPad are sealed. The
 * overlay reference is cached: an already active instance is opened directly, otherwise an
 * asynchronous open is requested and input is held off until its callback delivers the screen.
 * Input is refused while disabled through SetActive, while the cached overlay is open, while the
 * map is open, or when the feature is unavailable.
 */
using UnityEngine;

public abstract class SelectableToggleOverlay : SelectableInputReactor
{
    private TiniesOverlay overlay;
    private bool        disabled;

    protected abstract TiniesOverlays OverlayToOpen();

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.menuing);
    }

    #region public
    public override string Summary()
    {
        return "selectable:will open an overlay";
    }

    public void SetActive(bool value)
    {
        // Only sets the internal flag that CanOpenOverlay checks; the GameObject is untouched.
        disabled = value == false;
    }

    public bool isDisabled()
    {
        return disabled;
    }
    #endregion
    
    #region Private
    private bool AlreadyOpen()
    {
        return overlay != null && overlay.isOpened();
    }

    protected virtual bool SolveOpeningButton(InputButtons button)
    {
        return false;
    }

    protected virtual bool SolveOpeningDPad(InputDPad dpad)
    {
        return false;
    }

    private void OpenOverlay(TiniesOverlays toOpen)
    {
        // A cached reference means the overlay was already obtained. While an asynchronous open is
        // pending, the noInput flag blocks a second request through CanInput instead.
        if (overlay != null)
        {
            return;
        }

        overlay = TiniesOverlay.getActiveOverlay(toOpen);
        
        Debug.Log($"(overlay) toOpen:{toOpen} && instance:{overlay}", this);
        if (overlay != null)
        {
            overlay.open();
            OnOverlayOpening();
        }
        else
        {
            noInput.noInput = true;
            TiniesOverlay.openOverlay(toOpen, screen =>
            {
                overlay = screen;
                noInput.noInput = false;
                OnOverlayOpening();
            });
        }
    }

    protected virtual void OnOverlayOpening()
    {
        // Passes 10 to optInDelay; OnOverlayClosed opts out again.
        optInDelay(10);
    }

    protected sealed override void updateDelayed()
    {
        base.updateDelayed();

        // Runs on every delayed update while no overlay reference is held, not only right after a
        // close.
        if (overlay == null)
        {
            OnOverlayClosed();
        }
    }

    protected virtual void OnOverlayClosed()
    {
        optOutDelay();
    }
    #endregion
    
    public override bool CanInput()
    {
        if (!base.CanInput())
        {
            return false;
        }
        
        if (DalteLix.Map.Map.instance != null && DalteLix.Map.Map.instance.IsOpened())
        {
            return false;
        }

        if (!CanOpenOverlay())
        {
            return false;
        }
        
        if (!isFeatureAvailable())
        {
            return false;
        }

        return true;
    }

    private bool CanOpenOverlay()
    {
        if(disabled)
        {
            return false;
        }

        if(AlreadyOpen())
        {
            return false;
        }
        
        return true;
    }
    
    public override string stringify()
    {
        return base.stringify() +
               stringifyFormatStatus(isFeatureAvailable(), "feature.available") +
               stringifyFormatStatus(CanOpenOverlay(), "overlay.can?open");
    }

    #region ISelectable

    public sealed override bool onButton(InputButtons type, bool status)
    {
        // Releases are ignored, so only a press can open the overlay.
        if(!status)
        {
            return false;
        }
        if (!CanInput())
        {
            return false;
        }

        if (!SolveOpeningButton(type))
        {
            return false;
        }
        
        OpenOverlay(OverlayToOpen());
        return true;
    }
    
    public sealed override bool onDPad(InputDPad type, bool status)
    {
        if(!status)
        {
            return false;
        }
        if (!CanInput())
        {
            return false;
        }

        if (!SolveOpeningDPad(type))
        {
            return false;
        }

        OpenOverlay(OverlayToOpen());
        return true;
    }
    #endregion
}
