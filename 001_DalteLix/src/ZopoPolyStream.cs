/*
 * Polygon zone that tracks which stream crawlers have their pivot inside it. It streams in a miome
 * connector named after the object while occupied and streams it out after a while empty.
 * Occupancy changes prime one of two countdowns: 1 s to stream (near zero with noDelay) or 5 s to
 * unstream. updateStream ticks them and calls MiomesStreamer when one runs out. updateDelayed
 * drops crawlers that left or stopped crawling and hands crawling ones to overlapping neighbours.
 * solvePolyGroupOverlap rebuilds membership from a full crawler list.
 */
using System.Collections.Generic;
using fwp.halpers;
using UnityEngine;

public class ZopoPolyStream : TiniesAtom
{
    /// <summary>
    /// Both delays are in seconds and are counted down by deltaTime in TempoTimer.
    /// </summary>
    const float streamDelay = 1f;
    const float unstreamDelay = 5f;

    public PolygonCollider2D poly;
    public List<iStreamCrawler> localCrawlers = new List<iStreamCrawler>();
    public ZopoPolyStream[] neighbours;

    [Header("debug")]
    TempoTimer tempoAlive;
    TempoTimer tempoUnalive;
    bool alive;

    public bool HasCrawlers => localCrawlers.Count > 0;

    public string destination => name;

    InfoConnector _conn;
    /// <summary>
    /// Built once with the object name as its miome signature, so stream and unstream target the
    /// same connector.
    /// </summary>
    InfoConnector Conn
    {
        get
        {
            if (_conn == null)
            {
                _conn = new InfoConnector();
                _conn.setupMiomeSignature(destination);
            }
            return _conn;
        }
    }


#region calcs
    public bool contains(iStreamCrawler c) => localCrawlers.Contains(c);

    /// <summary>
    /// Only the transform position is added to the local points; collider offset, rotation and
    /// scale are not applied.
    /// </summary>
    public Vector2[] getPolyPoints()
    {
        Vector2[] points = poly.points;
        for (int i = 0; i < points.Length; i++)
        {
            Vector2 worldPoint = points[i];
            worldPoint += (Vector2)poly.transform.position;
            points[i] = worldPoint;
        }
        return points;
    }

    public void solvePolyGroupOverlap(List<iStreamCrawler> managerCrawlers, bool noDelay = false)
    {
        // Clearing first drops crawlers no longer in the list without onExit. alive keeps its old
        // value, so a zone that had crawlers and now overlaps none primes the unstream countdown
        // at the final check.
        localCrawlers.Clear();
        //solve all my crawlers
        foreach (var crawl in managerCrawlers)
            if (overlap(crawl.getCrawlerPivot()))
                onEnter(crawl, noDelay);
        checkAliveState(noDelay);
    }

    public bool overlap(Transform pivot)
    {
        if (poly == null)
            return false;
        if (pivot == null)
            return false;
        // The pivot's world position is tested against the collider.
        return poly.OverlapPoint(pivot.position);
    }

    public void unsub(iStreamCrawler crawler)
    {
        onExit(crawler);
    }

    void checkAliveState(bool noDelay = false)
    {
        bool has = localCrawlers.Count > 0;
        // Acts only on a change, so extra entries while alive don't restart the stream countdown.
        // Priming one timer unprimes the other: if the last crawler leaves and one comes back
        // within 5 s, unstream is cancelled and a new 1 s stream countdown starts.
        if (has != alive)
        {
            alive = has;

            if (alive)
            {
                //was not alive, now is
                tempoAlive.prime(noDelay ? 0.001f : streamDelay);
                tempoUnalive.unprime();
            }
            else
            {
                //was alive, now unalive
                tempoUnalive.prime(unstreamDelay);
                tempoAlive.unprime();
            }
        }
    }

    void onEnter(iStreamCrawler crawler, bool noDelay = false)
    {
        // Duplicate entries are ignored, so a movable crawler is notified only on its first entry.
        if (localCrawlers.Contains(crawler))
            return;

        localCrawlers.Add(crawler);
        checkAliveState(noDelay);

        if (crawler is iStreamCrawlerMovable movable)
            movable.onStreamPolyEnter(this);
    }

    void onExit(iStreamCrawler crawler)
    {
        if (!localCrawlers.Contains(crawler))
            return;

        localCrawlers.Remove(crawler);
        checkAliveState();
    }

#endregion
    public void updateStream()
    {
        // Unstream is checked first, and at most one timer can expire per call.
        if (tempoUnalive.primed)
        {
            if (tempoUnalive.updateTime())
            {
                tempoUnalive.unprime();
                MiomesStreamer.unstreamConnector(Conn);
            }
        }
        else if (tempoAlive.primed)
        {
            if (tempoAlive.updateTime())
            {
                tempoAlive.unprime();
                // onMiomeStreamed is passed as the callback for when streaming finishes.
                MiomesStreamer.streamConnector(Conn, onMiomeStreamed);
            }
        }
    }

    /// <summary>
    /// Once streamed, every current movable crawler is told again that it is in this zone.
    /// </summary>
    void onMiomeStreamed(MiomeHandle handle)
    {
        //force re drop it's effected  crawlers
        foreach (iStreamCrawler crawler in localCrawlers)
            if (crawler is iStreamCrawlerMovable movable)
                movable.onStreamPolyEnter(this);
    }

    /// <summary>
    /// Skipped while the object is inactive or the zone holds no crawlers.
    /// </summary>
    public void updateDelayed()
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (!alive)
            return;

        for (int i = 0; i < localCrawlers.Count; i++)
        {
            iStreamCrawler crawler = localCrawlers[i];
            Transform pivot = crawler.getCrawlerPivot();
            bool crawling = crawler.isCrawling();
            // Only crawlers that are still crawling are offered to neighbours; a stopped crawler
            // is removed without that hand-off.
            if (crawling)
                solveNeighb(localCrawlers[i]);
            if (!overlap(pivot) || !crawling)
            {
                onExit(crawler);
                // After a removal the index steps back so the element that moved into slot i is
                // not skipped.
                i--;
            }
        }
    }

    /// <summary>
    /// Neighbours that already hold the crawler are skipped; the others take it with the normal
    /// delay. It stays in this zone too until this zone's own check sees its pivot outside.
    /// </summary>
    void solveNeighb(iStreamCrawler crawl)
    {
        var crPivot = crawl.getCrawlerPivot();
        for (int i = 0; i < neighbours.Length; i++)
        {
            ZopoPolyStream neighb = neighbours[i];
            if (neighb.contains(crawl))
                continue;

            if (neighb.overlap(crPivot))
                neighb.onEnter(crawl);
        }
    }

    /// <summary>
    /// Resets timers and membership without streaming, unstreaming or notifying crawlers.
    /// </summary>
    public void clearActivity()
    {
        tempoAlive.unprime();
        tempoUnalive.unprime();
        localCrawlers.Clear();
        alive = false;
    }

    public override string stringify()
    {
        var str = base.stringify();
        str += stringifyFormatStatus(gameObject.activeInHierarchy, "go.active");
        str += stringifyFormatStatus(alive, "alive");
        str += "\ncrawlers.local x" + localCrawlers.Count;
        return str;
    }

    /// <summary>
    /// A timer above zero counts as primed, and unprime sets it to zero.
    /// </summary>
    public struct TempoTimer
    {
        public float timer;
        public void prime(float delay)
        {
            timer = delay;
        }
        public bool primed => timer > 0;
        public bool updateTime()
        {
            var was = timer;
            timer -= Time.deltaTime;
            // True only on the frame it crosses zero: 0.02 with deltaTime 0.03 gives -0.01,
            // returns true and resets to 0.
            bool unprimed = was > 0 && timer <= 0;
            if (unprimed)
                unprime();
            return unprimed;
        }
        public void unprime()
        {
            timer = 0;
        }
    }
}
