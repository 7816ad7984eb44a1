namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Month names of a calendar point; value 0 is month 1.
    /// </summary>
    public enum eMonth
    {
        JANUARY = 0,
        FEBRUARY = 1,
        MARCH = 2,
        APRIL = 3,
        MAY = 4,
        JUNE = 5,
        JULY = 6,
        AUGUST = 7,
        SEPTEMBER = 8,
        OCTOBER = 9,
        NOVEMBER = 10,
        DECEMBER = 11,
    }
}
