/*
 * Base for one splash slide run by a Splashscreens owner. launch stores the owner, starts the
 * subclass coroutine and reports the start. The slide ends when that coroutine finishes, when a
 * skip is accepted, or at once when it is unavailable on console. onEnded stops the coroutine,
 * reports to the owner, clears it and hides the group, so a second call only logs an error and
 * hides again.
 */
using System.Collections;
using UnityEngine;

public abstract class SplashSlide : TiniesAtom
{
    public CanvasGroup group;

    /// <summary>
    /// waitBeforeSkip counts this field down to zero or below and nothing restores it, so a
    /// relaunched slide can be skipped at once.
    /// </summary>
    [SerializeField] private float timeBeforeSkip = 0;
    [SerializeField, ReadOnly] Splashscreens splashs;

    private Coroutine coExec;
    public bool notConsole;
    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.menuing);
    public bool isRunning => coExec != null;

    public bool IsAvailable()
    {
        if (TiniesStatics.IsConsole && notConsole) return false;
        return true;
    }

    /* --- SETUP */
    protected override void build()
    {
        base.build();
        setVisible(false);
    }
    
    private void setVisible(bool visible)
    {
        if (group != null)
            group.alpha = visible ? 1 : 0;
    }

    public void launch(Splashscreens owner)
    {
        splashs = owner;
        coExec = StartCoroutine(execSlide());

        owner.slideLaunched(this);
        
        // An unavailable slide still starts its coroutine and reports its launch, then ends inside
        // this same call, which moves the owner on to the next slide.
        if (IsAvailable())
        {
            setVisible(true);
            if (timeBeforeSkip > 0)
                StartCoroutine(waitBeforeSkip());
        }
        else
        {
            Debug.LogWarning("slide DISABLED");
            onEnded();
        }
    }

    public virtual bool canSkip() => timeBeforeSkip <= 0;
    public bool doSkip()
    {
        if (!canSkip())
            return false;
        
        onEnded();
        return true;
    }

    /* --- USER CODE */
    IEnumerator execSlide()
    {
        yield return execSlideSpecifics();
        onEnded();
    }
    protected abstract IEnumerator execSlideSpecifics();

    /* --- INTERNAL LOGIC */
    private void onEnded()
    {
        /* --- cleanup */
        if (coExec != null)
        {
            StopCoroutine(coExec);
            coExec = null;
        }

        if (splashs == null)
        {
            Debug.LogError($"?{name} should have a on end()", this);
        }
        else
        {
            splashs.slideEnded(this);
            splashs = null;
        }

        setVisible(false);
    }

    IEnumerator waitBeforeSkip()
    {
        while (timeBeforeSkip>0)
        {
            yield return null;
            timeBeforeSkip -= Time.deltaTime;
        }
    }
}
