/*
 * Joins or leaves the shared TiniesStreamCrawl registry on behalf of the owning brain, exposing
 * the brain's transform as the crawler pivot. Entered stream polygons are forwarded to the brain.
 * Crawling can start in LateInit and always stops on dematerialize.
 */
using UnityEngine;

public class KappaCrawlerProxy : KappaProxy, iStreamCrawlerMovable, iStreamCrawler
{
    [SerializeField] private bool activeAtStart;

    public override void LateInit()
    {
        base.LateInit();

        if (activeAtStart)
        {
            SetCrawlingActive(true);
        }
    }

    public override void dematerialize()
    {
        base.dematerialize();
        SetCrawlingActive(false);
    }

    public bool isCrawling()
    {
        // With no crawl singleton present, the kappa reports not crawling instead of failing.
        if (TiniesStreamCrawl.instance == null) { return false; }
        return TiniesStreamCrawl.instance.isActiveCrawler(this);
    }

    Transform iStreamCrawler.getCrawlerPivot()
    {
        if (brain == null) { return null; }
        return brain.transform;
    }

    public void SetCrawlingActive(bool value)
    {
        ((iStreamCrawlerMovable)this).setCrawling(value);
    }

    MonoBehaviour iStreamCrawler.getCrawlerOwner()
    {
        return brain;
    }

    void iStreamCrawlerMovable.setCrawling(bool crawl)
    {
        // Both directions use a null-conditional call, so toggling while no TiniesStreamCrawl
        // instance exists is silently ignored.
        if (crawl) TiniesStreamCrawl.instance?.sub(this);
        else TiniesStreamCrawl.instance?.unsub(this);
    }

    void iStreamCrawlerMovable.onStreamPolyEnter(ZopoPolyStream poly)
    {
        brain.onStreamPolyEnter(poly);
    }

    protected override bool isVerbose() => base.isVerbose() || fwp.verbosity.Verbosity.isToggled(TerbositySection.stream);

    public override string stringifyOneLiner()
    {
        var str = base.stringifyOneLiner();

        str += formatFlag(isCrawling(), "crawling");

        return str;
    }
}
