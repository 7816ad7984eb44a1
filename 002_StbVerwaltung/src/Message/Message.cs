namespace StbVerwaltung.Message
{
    /// <summary>
    /// Integer values to define the error severity
    /// </summary>
    public enum MType
    {
        /// <summary>
        /// Values are implicitly numbered from 0 upward, so inserting a member shifts every later
        /// value.
        /// </summary>
        OK,
        Info,
        Warning,
        Error,
        Fatal_Error,
    }
    
    /// <summary>
    /// To distinguish the sources of known erorrs
    /// </summary>
    public enum SourceType
    {
        OT2,
        General,
        Stb
    }
}
