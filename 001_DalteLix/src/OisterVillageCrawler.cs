using UnityEngine;

/// <summary>
/// class qui gère les npcs présents dans le village (uniquement le village)
/// </summary>
public class OisterVillageCrawler : OisterBase, iStreamCrawler
{
	/// <summary>
	/// Registers on the delayed setup and unregisters on destroy; both calls tolerate a missing
	/// crawl instance.
	/// </summary>
	public MonoBehaviour getCrawlerOwner() => this;
	public override bool isCrawling() => true;
	protected override void setupDelayed()
	{
		base.setupDelayed();
		TiniesStreamCrawl.instance?.sub(this);
	} // setupDelayed

	protected override void onDestroy()
	{
		base.onDestroy();

		TiniesStreamCrawl.instance?.unsub(this);
	} // onDestroy
} // OisterVillageCrawler
