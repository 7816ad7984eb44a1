namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Calendar types of a device profile.
    /// </summary>
    public enum eCalendarType
    {
        DATE = 0,
        DATE_YEARLY = 1,
        EASTER = 2,
        ALWAYS = 3,
    }
}
