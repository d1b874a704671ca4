/*
 * Resolves the selected brain and sets its crawling flag only when it implements
 * iStreamCrawlerMovable. Other brains, or no brain, are skipped.
 */
using System;
using DalteLix.Tico;

[Serializable]
public class TicoutSetCrawling : Ticout {
    public BrainSelector brain;
    public bool crawl = true;

    public override void Execute(System.Action onDone) {
        if (brain.Get() is iStreamCrawlerMovable trueBrain)
        {
            trueBrain.setCrawling(crawl);
        }
        onDone?.Invoke();
    }
}
