/*
 * Condition on the liflet's encyclopedia pages: a missing or page-less liflet fails. With foundAll
 * set, every encyclopedia page must be in the encyclopedia; with it off, the check passes without
 * looking at the pages.
 */
using System;
using UnityEngine;
using DalteLix.Tico;

[Serializable]
public class TicondLifletChecks : Ticond
{
    public LifletSignatures liflet;
    public bool foundAll;

    protected override bool Satisfied()
    {
        if (liflet == null)
        {
            return false;
        }

        if (!liflet.HasPages)
        {
            return false;
        }

        if (foundAll)
        {
            foreach (var need in liflet.Pages)
            {
                // Pages that are not encyclopedia signatures are skipped and never cause a
                // failure.
                var asEncyclo = need as SignatureEncyclopedia;
                if (asEncyclo != null)
                {
                    var contained = Encyclopedia.Instance.Contains(asEncyclo);
                    if (!contained)
                    {
                        if (foundAll)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A contained page passes; later pages are still checked.
                        continue;
                    }
                }
            }
        }

        return true;
    }
}
