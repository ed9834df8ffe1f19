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
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            if (string.IsNullOrEmpty(comment))
            {
                // The message comes first, optionally prefixed with "comment; ", then the stack
                // trace, then details from the inner exception chain, all in one string.
                b.AppendFormat("{0}\n", ex.Message);
            }
            else
            {
                b.AppendFormat("{0}; {1}\n", comment, ex.Message);
            }
            b.Append(ex.StackTrace);
            Module1.AppendExceptionDetails(ex.InnerException, b);
            string a = b.ToString();
            // The trace write always happens, because the file defines TRACE. The message handler
            // report below is added only when Frame.MessageHandler is not null.
            System.Diagnostics.Trace.WriteLine(a, "ComponentKernelNET");
            torneTec.Common.MessageHandler.IMessageHandler m = Frame.MessageHandler;
            if ((null != m))
            {
                System.Collections.Generic.List<torneTec.Common.MessageHandler.IParameterListItem> pl = new System.Collections.Generic.List<torneTec.Common.MessageHandler.IParameterListItem>();
                pl.Add(new torneTec.Common.MessageHandler.ParameterListItem(a));
                // The full text goes to the handler as one parameter with Info severity, so the
                // error is reported to the user without being raised as an error.
                m.SubmitChildMessage(MSG_UNEXPECTED_EXCEPTION, torneTec.Common.MessageHandler.Severity.Info, torneTec.Common.MessageHandler.DialogFormat.Top, pl, null, null);
            }
        }
        
        private static int MSG_UNEXPECTED_EXCEPTION = 1;
    }
}
