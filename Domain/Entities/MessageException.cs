/*
 * An exception whose Message is fixed at construction, taken from a server error, from a localized
 * key with optional format arguments, or from a raw string.
 */
using System;
using App.Gateways.Server;

namespace Domain.Entities
{
    public class MessageException : Exception
    {
        public override string Message { get; }

        public MessageException(VelvovexError error)
        {
            Message = error.Message;
        }

        public MessageException(R message)
        {
            // The localized text is resolved here, so a later language switch does not change this
            // message.
            Message = Domain.Entities.Localization.Localized(message);
        }

        public MessageException(R message, params object[] args)
        {
            Message = Domain.Entities.Localization.Localized(message, args);
        }

        public MessageException(string message)
        {
            Message = message;
        }
    }
}
