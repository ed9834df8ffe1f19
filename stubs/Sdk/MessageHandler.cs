// Stand-in for the maker's SDK types (torneTec.Common.MessageHandler): the message handler the kernel reports
// to. The factory keeps every handler it created and each handler keeps the messages submitted to it, so a
// test can read what was reported.
namespace torneTec.Common.MessageHandler
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface IMessageHandler
    {
        void SubmitChildMessage(int messageId, Severity severity, DialogFormat format, List<IParameterListItem> parameters, object parent, object details);
    }

    public interface IParameterListItem
    {
    }

    /// <summary>One text parameter of a message.</summary>
    public class ParameterListItem : IParameterListItem
    {
        public ParameterListItem(string value)
        {
            m_value = value;
        }

        public string Value => m_value;

        private readonly string m_value;
    }

    public enum Severity
    {
        Info,
    }

    public enum DialogFormat
    {
        Top,
    }

    public static class MessageHandlerFactory
    {
        public static IMessageHandler CreateMessageHandler(int moduleNr, int submoduleNr, string moduleName)
        {
            var handler = new MessageHandler(moduleNr, submoduleNr, moduleName);
            lock (s_handlers)
            {
                s_handlers.Add(handler);
            }
            return handler;
        }

        /// <summary>Every handler created so far, oldest first.</summary>
        public static ReadOnlyCollection<MessageHandler> CreatedHandlers
        {
            get
            {
                lock (s_handlers)
                {
                    return new List<MessageHandler>(s_handlers).AsReadOnly();
                }
            }
        }

        private static readonly List<MessageHandler> s_handlers = new List<MessageHandler>();
    }

    /// <summary>A handler for one module; keeps the messages submitted to it.</summary>
    public class MessageHandler : IMessageHandler
    {
        internal MessageHandler(int moduleNr, int submoduleNr, string moduleName)
        {
            ModuleNr = moduleNr;
            SubmoduleNr = submoduleNr;
            ModuleName = moduleName;
        }

        public int ModuleNr { get; }

        public int SubmoduleNr { get; }

        public string ModuleName { get; }

        public ReadOnlyCollection<SubmittedMessage> Messages => m_messages.AsReadOnly();

        public void SubmitChildMessage(int messageId, Severity severity, DialogFormat format, List<IParameterListItem> parameters, object parent, object details)
        {
            m_messages.Add(new SubmittedMessage(messageId, severity, format, new List<IParameterListItem>(parameters ?? new List<IParameterListItem>()).AsReadOnly(), parent, details));
        }

        private readonly List<SubmittedMessage> m_messages = new List<SubmittedMessage>();
    }

    /// <summary>A message as it was submitted.</summary>
    public class SubmittedMessage
    {
        internal SubmittedMessage(int messageId, Severity severity, DialogFormat format, ReadOnlyCollection<IParameterListItem> parameters, object parent, object details)
        {
            MessageId = messageId;
            Severity = severity;
            Format = format;
            Parameters = parameters;
            Parent = parent;
            Details = details;
        }

        public int MessageId { get; }

        public Severity Severity { get; }

        public DialogFormat Format { get; }

        public ReadOnlyCollection<IParameterListItem> Parameters { get; }

        public object Parent { get; }

        public object Details { get; }
    }
}
