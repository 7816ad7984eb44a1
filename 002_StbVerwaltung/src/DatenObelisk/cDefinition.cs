namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Feature bits tested against the cKonstDevice masks.
    /// </summary>
    public static class cDefinition
    {
        /// <summary>
        /// KanalFunktion is a CUhrTypP bit, Astrodat and UhrJahr are CUhrTypT bits (together 24).
        /// </summary>
        public enum tUhrTyp
        {
            KanalFunktion = 4096,
            Astrodat = 8,
            UhrJahr = 16,
        }

        /// <summary>
        /// CObeliskTyp bit of devices with the astro block in the memory image.
        /// </summary>
        public enum eType
        {
            MOro = 4,
        }
    }
}
