// à utiliser pour désactiver des canvas lorsque nécessaires, bien évidemment, que ce soit à l'ouverture de customisation,,,
// il n'y a plus qu'un seul canvas dans pepper, mais gardons ça.

using System;
using System.Collections.Generic;
using DalteLix.Fader;
using DalteLix.Map;
using UnityEngine;

/// <summary>
/// Enables its Canvas only while at least one UI object is subscribed, it is not locked and none of
/// its chosen interruptions is active. The static canvases list holds every built instance, so
/// refresh() can re-evaluate them all, for example after the map or pause overlay changes.
/// </summary>
public class UiResourceCanvas : TiniesObject
{
    [Tooltip("if a context is active : kill this canvas")]
    public Interruption interruptions;

    [Serializable][Flags]
    public enum Interruption
    {
        none = 0,
        pause = (1<<1),
        map = (1<<2),
    }

    [SerializeField][ReadOnly] private Canvas canvas;

    /// <summary>
    /// Subscribers keeping the canvas on; duplicates are refused in sub, and validateInstance
    /// empties the list.
    /// </summary>
    [SerializeField][ReadOnly] private List<TinyObjectUi> piles = new List<TinyObjectUi>();

    private bool _locked;
    private static List<UiResourceCanvas> canvases = new List<UiResourceCanvas>();

    #region editor-observer

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.Menuing;
    }

    protected override void build()
    {
        base.build();
        canvases.Add(this);
        // The canvas starts disabled and turns on only once a subscriber arrives.
        canvas.enabled = false;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        // Leaving the static list keeps refresh() from reaching destroyed instances.
        canvases.Remove(this);
    }

    protected override void validate(bool force = false)
    {
        base.validate(force);

        if (canvas == null)
        {
            canvas = GetComponent<Canvas>();
            if (canvas != null) setDirty();
        }
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);

        if (piles.Count > 0)
        {
            piles.Clear();
            setDirty();
        }
    }

    #endregion

    #region ux
    /// <summary>
    /// toggle(true) unlocks and toggle(false) locks; toggle(null) flips the lock, e.g. unlocked
    /// gives flag false, so _locked becomes true.
    /// </summary>
    public void toggle(bool? flag)
    {
        if (!flag.HasValue) flag = _locked;

        _locked = !flag.Value;

        Debug.LogWarning("ui.toggle.locked?" + _locked);
        refreshCanvasActivity();
    }
    #endregion

    #region refresh

    public void sub(TinyObjectUi candidate)
    {
        if (!piles.Contains(candidate)) piles.Add(candidate);

        //otherwise, enabling the canvas would override self-locking
        if (_locked) return;

        refreshCanvasActivity();
    }

    public void unsub(TinyObjectUi candidate)
    {
        if (piles.Contains(candidate)) piles.Remove(candidate);
        // Unsubscribing refreshes even while locked, since refresh keeps a locked canvas off
        // anyway.
        refreshCanvasActivity();
    }

    public void refreshCanvasActivity()
    {
        logLocal("refresh activity");

        // With two subscribers, unlocked, the map flag set and the map open, flag starts true and
        // ends false, so the canvas is disabled.
        bool flag = piles.Count > 0;

        //locking mecha
        if (_locked) flag = false;

        // special case on interruptions
        if (interruptions != Interruption.none)
        {
            //if we need to be interrupted by the map being up
            if (interruptions.HasFlag(Interruption.map))
                if (Map.instance != null && Map.instance.IsOpened())
                    flag = false;

            //if we need to be interrupted by the pause being up
            if (interruptions.HasFlag(Interruption.pause))
                if (TiniesOverlay.IsOverlayOpened(TiniesOverlays.pause))
                    flag = false;
        }

        // on applique
        canvas.enabled = flag;
    }
    #endregion

    #region state (debug)
    public override string stringify()
    {
        string r = base.stringify();

        r += "\ninterruptions:" + interruptions;
        if (Map.instance != null) r += "\nmap.open?" + Map.instance.IsOpened();

        if (TiniesOverlay.IsOverlayOpened(TiniesOverlays.pause))
            r += "\npause.open!";

        return r;
    }
    #endregion

    public static void refresh()
    {
        foreach (UiResourceCanvas canvas in canvases)
        {
            canvas.refreshCanvasActivity();
        }
    }
}
