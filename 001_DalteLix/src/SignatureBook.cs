/*
 * Adds lookups over a book of signature pages. Pages can be found by reference, by identity or by
 * sub id. Identity-based lookups skip null and deprecated pages, while the sub lookup does not.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SignatureBook<Signature>: DataBook<Signature> where Signature: DataSignature
{
  public bool hasSignature(DataSignature sign)
  {
    foreach (Signature page in Pages)
    {
      // Unity reference equality, not identity comparison.
      if (page == sign)
        return true;
    }
    return false;
  }
  /// <summary>
  /// Returns the first non-deprecated page whose identity matches, or null; null slots are warned
  /// about and skipped.
  /// </summary>
  public Signature filterByIdentity(TinyIdentity id)
  {
    foreach (Signature page in Pages)
    {
      // warn if slot has no signature
      if (page == null)
      {
        Debug.LogWarning("null signature in book " + name, this);
        continue;
      }

      //only if not deprecated... then :
      if(page.IsDeprecated == false)
      {
        if (page.Identity.compare(id))
          return page; 
      }
    }
    return null;
  }

  public void dumpContent()
  {
    Debug.Log(string.Format("book {0}, pages x{1}", typeof(Signature).ToString(), Pages.Length));
    foreach (Signature page in Pages)
    {
      Debug.Log(page);
    }
  }

  /// <summary>
  /// For each requested signature it scans all pages and keeps the last match, so duplicates
  /// resolve to the later page. Unmatched requests are dropped, and output order follows the input.
  /// </summary>
  public List<Signature> filterBySignatures(List<Signature> ids)
  {
    List<Signature> ret = new List<Signature>();
    foreach (Signature id in ids)
    {
      Signature tmp = null;
      foreach (Signature page in Pages)
      {
        if (page == null)
          continue;
        if (page.IsDeprecated == false)
        {
          if (page.Identity.compare(id.Identity))
            tmp = page;
        }
      }

      if (tmp != null)
        ret.Add(tmp);
    }
    return ret;
  }
  
  /// <summary>
  /// Returns the first page whose sub matches, including deprecated pages, or null.
  /// </summary>
  public Signature getMatchingIdentitySub(string sub)
  {
    for (int i = 0; i < Pages.Length; i++)
    {
      if (Pages[i].isSub(sub))
        return Pages[i];
    }
    return null;
  }
  
}
