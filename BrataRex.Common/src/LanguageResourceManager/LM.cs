namespace BrataRex.Common.LanguageResourceManager
{
    /// <summary>
    /// Texts are written in Swedish in the code and looked up through Language.ResourceManager.
    /// </summary>
    public static class LM
    {
        /// <summary>
        /// The translation of text, or text itself when no resource manager is set or it holds none.
        /// </summary>
        public static string Text(string text)
        {
            if (Language.ResourceManager != null)
            {
                try
                {
                    string translated = Language.ResourceManager.GetString(text);
                    if (translated != null)
                        return translated;
                }
                catch (System.Resources.MissingManifestResourceException)
                {
                }
            }
            return text;
        }
    }
}
