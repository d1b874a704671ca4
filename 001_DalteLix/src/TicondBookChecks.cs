/*
 * Condition on encyclopedia signature pages, read from the liflet when one is set and otherwise
 * from the book. With any on, a single page found in the encyclopedia passes; with it off, every
 * page must be found. Pages that are not encyclopedia signatures are skipped.
 */
using System;
using UnityEngine;
using DalteLix.Tico;

[Serializable]
public class TicondBookChecks : Ticond
{
    public LifletSignatures liflet;
    public BookEncyclopedia book;
    public bool any;

    protected override bool Satisfied()
    {
        // A missing or page-less book fails here, before the liflet is considered.
        if (book == null || !book.HasPages)
        {
            return false;
        }

        if (liflet == null)
        {
            foreach (DataSignature need in book.Pages)
            {
                var asEncyclo = need as SignatureEncyclopedia;
                if (asEncyclo != null)
                {
                    var contained = Encyclopedia.Instance.Contains(asEncyclo);
                    if (any && contained)
                    {
                        return true;
                    }
                    if (!any && !contained)
                    {
                        return false;
                    }
                }
            }

            // No early return was taken: any mode found nothing and fails, and all mode missed
            // nothing and passes.
            return !any;
        }
        else 
        {
            foreach (var need in liflet.Pages)
            {
                var asEncyclo = need as SignatureEncyclopedia;
                if (asEncyclo != null)
                {
                    var contained = Encyclopedia.Instance.Contains(asEncyclo);
                    if (any & contained)
                    {
                        return true;
                    }
                    if (!any && !contained)
                    {
                        return false;
                    }
                }
            }

            return !any;
        }
    }
}
