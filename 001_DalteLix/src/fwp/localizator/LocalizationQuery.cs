namespace fwp.localizator
{
    public static class LocalizationQuery
    {
        /// <summary>
        /// The text of the key in the language in use, or an empty string when no sheet has it.
        /// </summary>
        public static string GetContent(string uid)
        {
            if (string.IsNullOrEmpty(uid)) return string.Empty;
            if (LocalizatorMinds.Sheets == null || LocalizatorMinds.Languages == null) return string.Empty;
            return LocalizatorMinds.Sheets.getContent(uid, LocalizatorMinds.Languages.getLanguage());
        }
    }
}
