/*
 * Scene-wide day cycle: it maps a game hour to a moment and a half-day, then drives the sun light
 * toward that moment's tint from the current profile. Startup gathers the non-global 2D lights,
 * makes sure a profile is set and starts at noon. setTime and nextMoment both end in applyMoment.
 * applyMoment reads the moment from curProfil and hands it to StarlightSun, as a transition while
 * playing unless instant is asked for. Swapping the profile reapplies the current moment, and
 * static helpers convert hours to moments and half-days.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Starlight : TiniesObject
{
    /// <summary>
    /// Set by build; mgr searches the scene with FindObjectOfType only while this is still null.
    /// </summary>
    private static Starlight instance;
    public static Starlight mgr
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Starlight>();
            }

            return instance;
        }
    }

    [Header("params")]
    public StarlightSun sun;
    public DataStarlightProfil defaultProfil;
    /// <summary>
    /// Non-global Light2D components gathered by fetchLights; null until that runs.
    /// </summary>
    Light2D[] lights;

    [Header("runtime")]
    public StarlightHours currentHour = StarlightHours.h12;
    public StarlightHalfDay currentHalf = StarlightHalfDay.day;
    public StarlightMoments currentMoment = StarlightMoments.jour;
    [SerializeField][ReadOnly] DataStarlightProfil curProfil;

    protected override void build()
    {
        base.build();
        instance = this;
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        // Fills an empty curProfil from defaultProfil, which also applies the current moment
        // through swapProfil.
        if (curProfil == null)
        {
            swapProfil(defaultProfil);
        }
    }



    protected override void setupInternal()
    {
        base.setupInternal();

        // Lights and a profile are set before setTime, because setTime ends in applyMoment, which
        // reads curProfil.
        fetchLights();
        setupProfil();

        StarlightHalfDay half = StarlightHalfDay.day;
        setTime(half);
    }

    void setupProfil()
    {
        DataStarlightProfil regionProfil = null;
        if (regionProfil != null)
        {
            Debug.LogWarning(getStamp() + " applying region star profil");
            swapProfil(regionProfil);
            return;
        }

        // An existing curProfil is kept; only an empty one is replaced by the default.
        if (curProfil == null)
        {
            Debug.LogWarning(getStamp() + " applying default star profil");
            swapProfil(defaultProfil);
        }
    }

    public bool isHalfDay(StarlightHalfDay hd)
    {
        return currentHalf == hd;
    }

    [ContextMenu("fetch lights")]
    public void fetchLights()
    {
        List<Light2D> temp = new List<Light2D>();
        temp.AddRange(FindObjectsOfType<Light2D>());

        // The index only moves on when nothing was removed, since RemoveAt shifts the next element
        // into slot i.
        for (int i = 0; i < temp.Count;)
        {
            if (temp[i].lightType == Light2D.LightType.Global)
            {
                temp.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        lights = temp.ToArray();
        Debug.Log(string.Format("{0} found x{1} lights", getStamp(), lights.Length), this);
    }

    public void setTime(StarlightHalfDay half)
    {
        // day maps to h12 and night to h22; none matches no case and changes nothing.
        switch(half)
        {
            case StarlightHalfDay.day:
                setTime(StarlightHours.h12);
                break;
            case StarlightHalfDay.night:
                setTime(StarlightHours.h22);
                break;
        }
    }

    public void setTime(StarlightHours hour)
    {
        currentHour = hour;
        currentMoment = hoursToMoments(hour);
        currentHalf = hoursToHalfday(hour);

        // Passes the enum ordinal, not the clock hour: h12 sends 6 and h00 sends 18. The call is
        // skipped when Wrapper is null.
        FmodWrapper.Wrapper?.setupTime((int)hour);
        applyMoment();
    }

    void nextMoment()
    {
        // Steps the moment by one and wraps to aube once the value passes 3; currentHour and
        // currentHalf are left as they were.
        currentMoment = (StarlightMoments)((int)currentMoment + 1);
        if ((int)currentMoment > 3)
            currentMoment = StarlightMoments.aube;
        applyMoment();
    }

    private void applyMoment(bool instant = false)
    {
        // StarlightSun only runs transitions while playing, so edit-mode changes are forced at
        // once.
        if (!Application.isPlaying)
            instant = true;

        if (curProfil == null)
        {
            Debug.LogWarning("current profil is null, duplicate default", this);
            // swapProfil calls applyMoment again with the copied default, so returning here avoids
            // applying twice.
            swapProfil(defaultProfil, true);
            return;
        }

        StarlightMoment toApply = curProfil.getMoment(currentMoment);

        if (instant)
        {
            sun.forceTo(toApply);
        }
        else
        {
            sun.transitionTo(toApply);
        }
    }

    public void swapProfil(DataStarlightProfil newProfil, bool instant = false)
    {
        // Stores what newProfil.copy() returns rather than the given reference, then reapplies the
        // current moment; a null newProfil throws.
        curProfil = newProfil.copy();
        applyMoment(instant);
    }

    void toggleLights(bool flag)
    {
        // Returns when lights were never fetched; null entries and global lights are also left
        // alone.
        if (lights == null) return;

        //eventualité où les lumiere globales sont useless
        if (lights.Length == 0) return;
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] == null) continue;
            if (lights[i].lightType == Light2D.LightType.Global)
                continue;
            lights[i].enabled = flag;
        }
    }

    #region statics
    public static StarlightHalfDay hoursToHalfday(StarlightHours hours)
    {
        StarlightMoments moment = hoursToMoments(hours);

        // Twilight hours count as night, so h18 gives crepuscule and therefore night. Only an
        // unmapped moment yields none.
        switch (moment)
        {
            case StarlightMoments.aube:
            case StarlightMoments.jour:
                return StarlightHalfDay.day;

            case StarlightMoments.crepuscule:
            case StarlightMoments.nuit:
                return StarlightHalfDay.night;
        }

        return StarlightHalfDay.none;
    }
    public static StarlightMoments hoursToMoments(StarlightHours hours)
    {
        // Ranges: 06 to 11 aube, 12 to 16 jour, 17 to 20 crepuscule, 21 to 05 nuit.
        switch (hours)
        {
            case StarlightHours.h06:
            case StarlightHours.h07:
            case StarlightHours.h08:
            case StarlightHours.h09:
            case StarlightHours.h10:
            case StarlightHours.h11:
                return StarlightMoments.aube;
            case StarlightHours.h12:
            case StarlightHours.h13:
            case StarlightHours.h14:
            case StarlightHours.h15:
            case StarlightHours.h16:
                return StarlightMoments.jour;
            case StarlightHours.h17:
            case StarlightHours.h18:
            case StarlightHours.h19:
            case StarlightHours.h20:
                return StarlightMoments.crepuscule;
            case StarlightHours.h21:
            case StarlightHours.h22:
            case StarlightHours.h23:
            case StarlightHours.h00:
            case StarlightHours.h01:
            case StarlightHours.h02:
            case StarlightHours.h03:
            case StarlightHours.h04:
            case StarlightHours.h05:
                return StarlightMoments.nuit;
        }

        // Reached only by a value outside the declared hours, such as a cast integer; it logs and
        // falls back to jour.
        Debug.LogWarning("wrong implem?");
        return StarlightMoments.jour;
    }
    #endregion

    #region debuggers
    [ContextMenu("set:  aube")]
    void setProfilEarlyMorning()
    {
        setTime(StarlightHours.h07);
    }

    [ContextMenu("set:  jour")]
    void setProfilDay()
    {
        setTime(StarlightHours.h12);
    }

    [ContextMenu("set:  crepuscule")]
    void setProfilTwilight()
    {
        setTime(StarlightHours.h18);
    }

    [ContextMenu("set:  nuit")]
    void setProfilNight()
    {
        setTime(StarlightHours.h22);
    }

    [ContextMenu("next moment")]
    void cmNextMoment()
    {
        nextMoment();
    }

    [ContextMenu("force default profil")]
    void cmDefaultProfil()
    {
        swapProfil(defaultProfil);
    }

    public override string stringify()
    {
        string[] res = new string[]{
            base.stringify(),
            "\nhour    ? " + currentHour.ToString(),
            "\nhalf    ? " + currentHalf.ToString(),
            "\nmoment  ? " + currentMoment.ToString(),
        };

        string final = string.Concat(res);

        // A half of none appends neither line.
        if (isHalfDay(StarlightHalfDay.night))
        {
            final += "\n is NIGHT";
        }
        else if (isHalfDay(StarlightHalfDay.day))
        {
            final += "\n is DAY";
        }

        return final;
    }
    #endregion
}
