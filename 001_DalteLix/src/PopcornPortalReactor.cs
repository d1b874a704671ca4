/*
 * Jumps a PlayableDirector to the time of a named portal marker and stops the ear orders tied to
 * that name. react ignores a repeat of the last name. Otherwise it finds the first
 * TignalTimePortal with a matching iso on an output track whose name contains "ear.", then seeks,
 * enables and plays the director. After the jump, each ear listed in an OrderKiller entry with the
 * same iso is stopped.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class PopcornPortalReactor : TiniesAtom
{
    [Serializable]
    public struct OrderKiller
    {
        public string iso;
        public TignalEarOrderStoppable[] earsToStop;
    }

    public PlayableDirector director;
    public OrderKiller[] orderKills;

    /// <summary>
    /// Set before the marker lookup, so a name with no marker is logged once; later calls with that
    /// name return early until another name is passed to react.
    /// </summary>
    private string _last_iso;

    /// <summary>
    /// False while the director component is disabled; a successful react turns it back on.
    /// </summary>
    public bool IsAvailable => director.enabled;

    public bool IsPlayingIso(string iso)
    {
        return _last_iso == iso;
    }

    public void react(string iso)
    {
        if(_last_iso == iso) {
            return;
        }

        _last_iso = iso;
        var tp = getTignalIso(iso);

        if (tp == null) {
            Debug.LogError("pop.reactor : no <TignalTimePortal> marker for iso " + iso,this);

            Debug.LogError("> need to add to popcorn track a marker<TignalTimePortal>#" + iso, director);
            Debug.LogError("> need to make sure marker are on a track with prefix 'ear.'", director.playableAsset);

            return;
        }

        director.Pause();
        director.time = tp.time;
        if (!director.enabled) {
            director.enabled = true;
        }

        director.Play();

        evalStopOrder(tp);
    }

    private TignalTimePortal getTignalIso(string iso) {
        TimelineAsset timeline = director.playableAsset as TimelineAsset;
        bool found = false;
        foreach(var track in timeline.GetOutputTracks()) {
            if(found == false && track.name.Contains("ear.")) {
                foreach(var mark in track.GetMarkers()) {
                    if(found == false && mark is TignalTimePortal ttp) {
                        if(ttp.iso == iso) {
                            return ttp;
                        }
                    }
                }
            }
        }

        return null;
    }

    private bool evalStopOrder(TignalTimePortal tp)
    {
        bool killed = false;
        // Several entries may share an iso, and all of them are applied.
        foreach(var orderKiller in orderKills) {
            if(orderKiller.iso != tp.iso) {
                continue;
            }

            foreach(var order in orderKiller.earsToStop) {
                order.Stop();
                killed = true;
            }
        }

        return killed;
    }

    public override string stringifyOneLiner()
    {
        return base.stringifyOneLiner() + (director!=null?" director:"+director.name:string.Empty);
    }

    public override string stringify()
    {
        return base.stringify();
    }
}
