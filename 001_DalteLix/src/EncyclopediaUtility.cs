/// <summary>
/// Bulk unlock helpers: each looks up the library book for a meta type and adds its pages to the
/// encyclopedia, returning silently when no book exists.
/// </summary>
public static class EncyclopediaUtility
{
    public static void UnlockPartial(MetaType type)
    {
        var book = GuardianData.Instance.library.getBookByMeta(type);
        if (book == null) return;

        SignatureEncyclopedia[] signs = book.Pages;
        for (int i = 0; i < signs.Length; i++)
        {
            // Only odd indices are added; a book of 5 pages unlocks indices 1 and 3.
            if (i % 2 != 0)
            {
                var sign = signs[i];
                Encyclopedia.Instance?.AddItem(sign);
            }
        }
    }

    public static void UnlockAll(MetaType type)
    {
        var book = GuardianData.Instance.library.getBookByMeta(type);
        if (book == null) return;

        foreach (var sign in book.Pages)
            Encyclopedia.Instance?.AddItem(sign);
    }
}
