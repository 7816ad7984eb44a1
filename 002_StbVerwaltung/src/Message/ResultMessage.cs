namespace StbVerwaltung.Message
{
    /// <summary>
    /// Resultmessage gehört zur obejct. Enthält Fehlermeldungen.
    /// </summary>
    public class ResultMessage
    {
        /// <summary>
        /// Resultmessage text
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// Errorcode
        /// </summary>
        public int messageCode { get; set; }

        /// <summary>
        /// MType für die ValidationArea
        /// </summary>
        public MType messageType { get; set; }

        public ResultMessage() { }

        /// <summary>
        /// Holds a message text, a numeric code and a display type for one outcome.
        /// </summary>
        public ResultMessage(string _message, int _messageCode, MType _messageType)
        {
            message = _message;
            messageCode = _messageCode;
            messageType = _messageType;
        }
    }
}
