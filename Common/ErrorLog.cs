using System;
using System.Collections.Generic;
using log4net;

namespace Tool.Common
{
    internal class ErrorLog
    {
        private static readonly ILog Loglog = LogManager.GetLogger("Loglog");
        internal static List<Exception> Exceptions = new List<System.Exception>();
        internal static void Log(object message, Exception ex = null)
        {
            if (ex != null)
            {
                Exceptions.Add(ex);
            }

            if (!Loglog.IsFatalEnabled)
            {
                return;
            }
            Loglog.Fatal(message, ex);
        }        
    }
}
