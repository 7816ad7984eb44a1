namespace StbVerwaltung.DatenObelisk
{
    /// <summary>
    /// Für alle Fehlertext mit enumFehler
    /// </summary>
    public enum eErrorData
    {
        /// <summary>
        /// kein Fehler, alles Ok
        /// </summary>
        Ok = 0,
        /// <summary>
        /// wrong checksum in S and Z area
        /// </summary>
        CheckSZ = 1,
        /// <summary>
        /// Configuration Table was full
        /// </summary>
        Full = 2,
        /// <summary>
        /// Daten konnten nicht zusammengesetzt werden
        /// </summary>
        Paste = 3,
        /// <summary>
        /// can’t sort data
        /// </summary>
        Sort = 4,
        /// <summary>
        /// ObeliskVar Transfer is sent with wrong checksum
        /// </summary>
        ChkObeliskVar = 5,
        /// <summary>
        /// Programmkennung Flag was wrong
        /// </summary>
        KennungS = 6,
        /// <summary>
        /// There is no program within Obelisk
        /// </summary>
        NoProgObelisk = 7,
        /// <summary>
        /// The target device sent a wrong checksum for the Program
        /// </summary>
        Checksum = 8,
        /// <summary>
        /// The target device sent a wrong variable for Obelisk
        /// </summary>
        ObeliskVar = 9,
        /// <summary>
        /// No data found within the Obelisk file
        /// </summary>
        ObeliskEmpty = 10,
        /// <summary>
        /// Targeted Device returned a wrong Device ID
        /// </summary>
        WrongDevice = 11,
        /// <summary>
        /// the version given by the Obelisk file is wrong
        /// </summary>
        ObeliskVersion = 12,

        /// <summary>
        /// FileLastAdr = 13
        /// </summary>
        FileLastAdr = 13,
        /// <summary>
        /// FileLen = 14
        /// </summary>
        FileLen = 14,
        /// <summary>
        /// FileShort = 15
        /// </summary>
        FileShort = 15,
        /// <summary>
        /// FileRead = 16
        /// </summary>
        FileRead = 16,
        /// <summary>
        /// FileName = 17
        /// </summary>
        FileName = 17,
        /// <summary>
        /// FileWrite = 18
        /// </summary>
        FileWrite = 18,
        /// <summary>
        /// FileIndex = 19
        /// </summary>
        FileIndex = 19,
        /// <summary>
        /// FileDevice = 20
        /// </summary>
        FileDevice = 20,
        /// <summary>
        /// FileError = 21
        /// </summary>
        FileError = 21,
        /// <summary>
        /// device number of obelisk file and target device are not equal
        /// </summary>
        DeviceNr = 22
    }
}
