using UnityEngine;
public interface iStreamCrawler
{
    /// <summary>
    /// fusion to recover reference of the concrete type
    /// </summary>
    MonoBehaviour getCrawlerOwner();

    /// <summary>
    /// all crawler must have a transform pivot to allow smooth alignment
    /// </summary>
    /// <returns></returns>
    Transform getCrawlerPivot();

    /// <summary>
    /// crawler may have state to handle interactions
    /// </summary>
    /// <returns></returns>
    bool isCrawling();
}
public interface iStreamCrawlerMovable : iStreamCrawler
{
    /// <summary>
    /// Only movable crawlers can switch crawling and receive stream polygon entries.
    /// </summary>
    void setCrawling(bool crawl);
    void onStreamPolyEnter(ZopoPolyStream poly);

}
