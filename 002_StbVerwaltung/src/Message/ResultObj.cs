using System.Collections.Generic;

namespace StbVerwaltung.Message
{
    /// <summary>
    /// Collects the messages of one operation along with the group it refers to and an overall
    /// status.
    /// </summary>
    public class ResultObj
    {
        //60400~64000 errornumbers
        //upload
        public SourceType sourceType { get; set; }

        //Error nummber description
        public List<ResultMessage> messages { get; set; }

        //gruppe ist da wegen der wandlung von obj zu ressourceobj.
        //In ro hat es multithreading probleme gegeben, daruf hin wurde pass jedem call die gruppe am object geknüpft.
        public DatenStb.Group device { get; set; }

        //Für eine whole message die können pro Thread auftreten.
        public MType globalMsgType { get; set; }

        public ResultObj() { }

        public ResultObj(SourceType _sourceTyp)
        {
            sourceType = _sourceTyp;
            messages = new List<ResultMessage>();
        }

        public ResultObj(SourceType _sourceTyp, DatenStb.Group _device)
        {
            sourceType = _sourceTyp;
            device = _device;
            messages = new List<ResultMessage>();
        }

        public ResultObj(SourceType _sourceTyp, DatenStb.Group _device, List<ResultMessage> _messages)
        {
            sourceType = _sourceTyp;
            device = _device;
            messages = _messages;
        }

        /// <summary>
        /// Any message whose type is not OK sets the overall status to Error; later OK messages
        /// never reset it.
        /// </summary>
        public void AddMessage(ResultMessage _message, Logger.eLoggingType eLogging)
        {
            if (_message.messageType != MType.OK)
            {
                globalMsgType = MType.Error;
            }
            // The parameterless constructor leaves messages null, so the list is created on first
            // add.
            if (messages == null)
            {
                messages = new List<ResultMessage>();
            }
            messages.Add(_message);
            // Every added message is also written to the log.
            Logger.LogMessage(_message, eLogging);
        }

        /// <summary>
        /// Copies newRo's messages into oldRo, logging each as INFO, and returns oldRo;
        /// newRo.messages must not be null.
        /// </summary>
        public ResultObj AddMessageToExisting(ResultObj newRo, ResultObj oldRo)
        {
            foreach (ResultMessage item in newRo.messages)
            {
                oldRo.AddMessage(item, Logger.eLoggingType.INFO);
            }

            return oldRo;
        }
    }
}
