/*
 * Groups the ZopoPolyStream children of one stream tree and forwards update, delayed update,
 * overlap solving and activity clearing to each of them. The poly array is refreshed from the
 * children whenever the instance is validated. Deactivation clears every poly before disabling the
 * object, and a miome unstream clears only the polys whose name equals the miome uid.
 */
using UnityEngine;
using System.Collections.Generic;

public class TiniesStreamTree : TiniesObjectUpdate
{
    public ZopoPolyStream[] polys;
    protected override void setupLate()
    {
        base.setupLate();

        optInDelay(60);
    }
    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);

        // Collects polys at any depth under this object, including the object itself;
        // GetComponentsInChildren skips inactive ones by default.
        polys = GetComponentsInChildren<ZopoPolyStream>();
    }

    protected override void update()
    {
        base.update();
        foreach (var poly in polys)
        {
            poly.updateStream();
        }
    }

    protected override void updateDelayed()
    {
        base.updateDelayed();
        foreach (var poly in polys)
        {
            poly.updateDelayed();
        }
    }

    public void unstreamMiome(MiomeHandle miome)
    {
        foreach (var poly in polys) {
            if (poly.name == miome.miomeUid) {
                poly.clearActivity();
            }
        }
    }

    public void deactivateTree()
    {
        foreach (var poly in polys) {
            poly.clearActivity();
        }
        gameObject.SetActive(false);
    }
    public void activateTree()
    {
        gameObject.SetActive(true);
    }

    public void solveOverlaps(List<iStreamCrawler> crawlers, bool noDelay = false)
    {
        foreach (var poly in polys)
        {
            poly.solvePolyGroupOverlap(crawlers, noDelay);
        }
    }

    /// <summary>
    /// Returns the first poly in child order that contains the crawler, or null.
    /// </summary>
    public ZopoPolyStream GetPolyOfCrawler(iStreamCrawler crawl)
    {
        if (crawl == null) {
            return null;
        }

        foreach (var poly in polys) {
            if (poly.contains(crawl)) {
                return poly;
            }
        }

        return null;
    }

    public override string stringify()
    {
        return base.stringify() + $"\npoly[] x{polys.Length}";
    }
}
