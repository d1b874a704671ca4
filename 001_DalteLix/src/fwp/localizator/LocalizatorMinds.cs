namespace fwp.localizator
{
    /// <summary>
    /// The minds of the localization, each set by the game when it builds its own.
    /// </summary>
    public static class LocalizatorMinds
    {
        public static LanguagesMind Languages { get; set; }
        public static SheetsMind Sheets { get; set; }
        public static DialogsMind Dialogs { get; set; }
    }
}
