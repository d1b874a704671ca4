/*
 * Static helpers that unlock random encyclopedia pages and ask the cartographer and observatory to
 * update. GetBook fetches a book by meta type from the GuardianData library, warning and returning
 * null when it cannot be used. unlockRandomCairns first runs DebugUnlocker.unlockMap. It then
 * makes four random draws from the cairn book, skipping null pages and pages already in the
 * encyclopedia, so between zero and four pages are added.
 */
using System;
using System.Linq;
using UnityEngine;

public static class HelperUnlockMap
{
    private static BookEncyclopedia GetBook(MetaType meta)
    {
        BookEncyclopedia book = GuardianData.Instance.library.getBookByMeta(meta);
        if (book == null)
        {
            Debug.LogWarning("no book of cairn ?");
            return null;
        }
        
        if (!book.HasPages && book.Pages.Length > 2)
        {
            Debug.LogWarning("not enough pages ?");
            return null;
        }    
      return book;
    }

    public static void unlockVangs()
    {
        BookEncyclopedia bookVang= GetBook(MetaType.vanguardia);
        if (bookVang == null)
        {
            return;
        }
        
        // Two random draws. Unlike the cairn loop there is no Contains check, so the same page can
        // be passed to AddItem on both draws.
        var showNotifPerUnlocks = 2;
        for (int index = 0; index < showNotifPerUnlocks; index++)
        {
            // The integer Random.Range excludes its maximum, so the index is always in [0,
            // Length).
            SignatureEncyclopedia pageToUnlock = bookVang.Pages[UnityEngine.Random.Range(0, bookVang.Pages.Length)];
            if (pageToUnlock == null)
            {
                continue;
            }
            Encyclopedia.Instance.AddItem(pageToUnlock);
            Debug.LogWarning("+vang:"+pageToUnlock,pageToUnlock);
        }        
    }
    private static void unlockCairnsAndTalk()
    {
        //0. unlocks cairns (villagers celebrate :D)
        unlockRandomCairns();
        //1. request carto synchro
        talkToCarto();
        //2a. villagers books references
        talkToObs();
    }

    public static void unlockRandomCairns()
    {
        DebugUnlocker.unlockMap();//contextual...

        BookEncyclopedia bookCairn= GetBook(MetaType.cairn);
        if (bookCairn == null)
        {
            return;
        }        
        // A fixed four draws rather than four unlocks, because skipped draws are not retried.
        for (int index = 0; index < 4; index++)
        {
            SignatureEncyclopedia pageToUnlock = bookCairn.Pages[UnityEngine.Random.Range(0, bookCairn.Pages.Length)];
            if (pageToUnlock == null || Encyclopedia.Instance.Contains(pageToUnlock))
            {
                continue;
            }
            Encyclopedia.Instance.AddItem(pageToUnlock);
            Debug.LogWarning("+cairn:"+pageToUnlock,pageToUnlock);
        }
    }

    public static void talkToCarto()
    {
        GlobalCartographer.Instance.CartoSolveNewDiscoveries();
    }
    
    public static void talkToObs()
    {
        GlobalCartographer.Instance.ObservatorSolveNewHints();
    }
}
