/*
 * Builds one text from an exception (optional comment, message, stack trace, then inner exception
 * details), writes it to trace output, and also submits it to the frame's message handler when one
 * exists. The shorter overloads pass null and zero for the missing arguments. TRACE is defined so
 * that the Trace.WriteLine call is compiled in.
 */
#define TRACE

using System.Collections.Generic;


namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// Contains logging helpers.
    /// </summary>
    internal class Log
    {
        
        public static void Exception(System.Exception ex)
        {
            Exception(ex, null, null, 0);
        }
        
        public static void Exception(System.Exception ex, string comment)
        {
            Exception(ex, comment, null, 0);
        }
        
        public static void Exception(System.Exception ex, string comment, string file, int line)
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            // A null or empty comment gives "message\n"; otherwise the comment comes first, so
            // comment "Load" with message "Boom" gives "Load; Boom\n".
            if (string.IsNullOrEmpty(comment))
            {
                message.AppendFormat("{0}\n", ex.Message);
            }
            else
            {
                message.AppendFormat("{0}; {1}\n", comment, ex.Message);
            }
            message.Append(ex.StackTrace);
            Module1.AppendExceptionDetails(ex.InnerException, message);
            string text = message.ToString();
            System.Diagnostics.Trace.WriteLine(text, "ComponentKernelNET");
            torneTec.Common.MessageHandler.IMessageHandler messageHandler = Frame.MessageHandler;
            // Without a message handler the text goes only to the trace output.
            if ((null != messageHandler))
            {
                System.Collections.Generic.List<torneTec.Common.MessageHandler.IParameterListItem> parameters = new System.Collections.Generic.List<torneTec.Common.MessageHandler.IParameterListItem>();
                parameters.Add(new torneTec.Common.MessageHandler.ParameterListItem(text));
                // The whole formatted text is passed as the message's single parameter, at Info
                // severity.
                messageHandler.SubmitChildMessage(MSG_UNEXPECTED_EXCEPTION, torneTec.Common.MessageHandler.Severity.Info, torneTec.Common.MessageHandler.DialogFormat.Top, parameters, null, null);
            }
        }
        
        private static int MSG_UNEXPECTED_EXCEPTION = 1;
    }
}
