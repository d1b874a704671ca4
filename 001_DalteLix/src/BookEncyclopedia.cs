/*
 * Keeps an editor asset listing encyclopedia signatures that share one meta type. On validation it
 * renames the asset from that meta and warns about any page whose meta differs. From a context
 * menu it pushes every page into the Encyclopedia, loading the save first when not in play mode.
 * Its compatibility test accepts only pages that are not deprecated and carry the book's meta.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Collections/Books/new encyclopedia", order = 1)]
public class BookEncyclopedia : SignatureBook<SignatureEncyclopedia>
{
  public const string menupath_books = "Lanravex/Collections/Books/";
  /// <summary>
  /// Every page is expected to carry this meta; it also drives the asset name and the compatibility
  /// filter.
  /// </summary>
  [Header("book type")]
  public MetaType bookOfMetas;

  protected override void reactValidate(bool force = false)
  {
    base.reactValidate(force);
    // The asset name follows the meta, e.g. a book of meta building becomes "book_building".
    renameScriptable("book_" + bookOfMetas.ToString());

    // verify signature metas
    foreach (SignatureEncyclopedia pg in Pages)
    {
      // false catch 
      if (pg == null)
        continue;
      // Only a warning is logged; the mismatched page stays in the book.
      if (pg.IdentityMeta != bookOfMetas)
      {
        Debug.LogWarning(string.Format("signature MISSMATCH in book {0}, check meta enum", bookOfMetas), this);
      }
    }
  }

  [ContextMenu("inject(s)")]
  public void injectSignatures()
  {
    // In edit mode a save is fetched first so the Encyclopedia has save data to add items to.
    if(!Application.isPlaying)
    {
      SaveMgr.edFetchSave();
    }
    Debug.Log("(debug) injecting x" + Pages.Length + " signatures from book " + name, this);

    // Every page is added, with no isCompat filtering or meta check on this path.
    foreach (SignatureEncyclopedia pg in getSignatures())
    {
      Encyclopedia.Instance.AddItem(pg);
    }

  }

  /// <summary>
  /// Checks run cheapest first: deprecated pages and pages of another meta are rejected before the
  /// base rules are consulted.
  /// </summary>
  protected override bool isCompat(SignatureEncyclopedia candid)
  {
    if (candid.IsDeprecated)
      return false;
    if (candid.Identity.meta != bookOfMetas)
    {
      return false;
    }
    return base.isCompat(candid);
  }



}
