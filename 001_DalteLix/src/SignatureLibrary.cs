/*
 * Finds books by meta type and forwards signature queries to them. Each lookup scans the books
 * array in order and takes the first non-null book whose bookOfMetas equals the meta. It returns
 * null when no book matches. getSignatureByIdentity also returns null, after logging, when the
 * book exists but has no pages.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Books/(singleton) library", order = 1)]
public class SignatureLibrary : TiniesScriptable
{
    public BookEncyclopedia[] books;

    public T getBookByMeta<T>(MetaType meta) where T : BookEncyclopedia
    {
        // The as cast returns null both when no book matches and when the matching book is not of
        // type T.
        return getBookByMeta(meta) as T;
    }

    public BookEncyclopedia getBookByMeta(MetaType meta)
    {
        foreach (BookEncyclopedia book in books)
        {
            if (book == null) continue;
            if (book.bookOfMetas!=meta) continue;
            return book;
        }
        return null;
    }

    
    
    public SignatureEncyclopedia getSignature(MetaType meta, string sub)
    {
        return getBookByMeta(meta).getMatchingIdentitySub(sub);
    }

    public SignatureEncyclopedia[] getSignatureByMeta(MetaType meta)
    {
        BookEncyclopedia book = getBookByMeta(meta);
        if (book == null) return null;

        return book.getSignatures();
    }
    public SignatureEncyclopedia getSignatureByIdentity(TinyIdentity id)
    {
        BookEncyclopedia book = getBookByMeta(id.meta);
        if (book == null){
            Debug.LogError("no book of meta : "+id.meta);
            return null;
        }
        if (!book.HasPages)
        {
            Debug.LogWarning($"book {book.bookOfMetas} has no pages");
            return null;
        }

        return book.filterByIdentity(id);
    }

    public T getSignatureByIdentity<T>(TinyIdentity id) where T : SignatureEncyclopedia
    {
        return getSignatureByIdentity(id) as T;
    }
    



}
