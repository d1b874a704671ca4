/*
 * Pins a stream crawler at a chosen position through selection. lockStreamAt moves it there and
 * queues it with the selector. Being selected subscribes it to TiniesStreamCrawl and sets
 * crawling, and unselection reverses both. clear removes it from the selection queue.
 */
using fwp.industries.facebook;
using UnityEngine;

public class CrawlerLocker : TiniesObject, iStreamCrawler, ISelectableAbsorb
{
    [SerializeField][ReadOnly] bool crawling;

    public MonoBehaviour getCrawlerOwner()
    {
        return this;
    }

    public static CrawlerLocker getLocker()
    {
        return GameObject.FindObjectOfType<CrawlerLocker>();
    }
    public void clear()
    {
        TinySelector.instance.unqueueSelection(this);
    }
    public void lockStreamAt(Vector2 at)
    {
        transform.position = at;
        TinySelector.instance.queueSelection(this, true);
    }

    public bool isCrawling()
    {
        return crawling;
    }

    public bool IsSelectable()
    {
        return true;
    }

    public void onSelected()
    {
        TiniesStreamCrawl.instance?.sub(this);
        crawling = true;
    }

    public void onUnselected()
    {
        TiniesStreamCrawl.instance?.unsub(this);
        crawling = false;
    }

    public bool isAbsorb()
    {
        return false;
    }
}
