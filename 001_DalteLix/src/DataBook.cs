/*
 * Provides a generic serialized array of pages for book assets. Typed lookups filter the pages by
 * subtype once and cache the resulting array per type. Derived books can override the
 * compatibility check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class DataBook<Candidate> : TiniesScriptable where Candidate : TiniesScriptable
{
  /// <summary>
  /// The serialized backing store; Pages and getSignatures() expose this same array and not a copy.
  /// </summary>
  [SerializeField] protected Candidate[] buffPages;
  public Candidate[] Pages => buffPages;
  public bool HasPages => buffPages != null && buffPages.Length > 0;

  public Candidate[] getSignatures()
  {
    return Pages;
  }

  /// <summary>
  /// get pages filterd by type <see cref="Candidate"/>
  /// </summary>
  public T[] getSignatures<T>() where T : Candidate
  {
    // The filtered array is built on first request for T and reused afterwards, so later changes
    // to the pages do not show up in it.
    if(atlas.ContainsKey(typeof(T)) == false)
    {
      List<T> tmp = new List<T>();
      foreach (Candidate pg in Pages)
      {
        if (pg is T t)
          tmp.Add(t);
      }
      // A T[] is stored in the Candidate[] slot through array covariance, which lets the cast on
      // return succeed.
      atlas.Add(typeof(T),tmp.ToArray());
    }
    return (T[])atlas[typeof(T)];
  }

  private Dictionary<Type, Candidate[]> atlas = new Dictionary<Type, Candidate[]>();

  /// <summary>
  /// Accepts everything by default; derived books narrow it.
  /// </summary>
  protected virtual bool isCompat(Candidate candid)
  {
    return true;
  }

  public Candidate browseBookRandom()
  {
    // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1 can
    // be picked.
    return Pages[UnityEngine.Random.Range(0, Pages.Length)];
  }
}
