using System;
using System.Runtime.ExceptionServices;

namespace MelveLin.Utils.Extensions
{
    public static class ExceptionStackTraceExtensions
    {
        /// <summary>
        /// Gives an exception created here (not yet thrown) the stack trace of the place it is
        /// raised from, so `throw new Exception(...).PreservarStackTrace()` keeps the caller's
        /// frames; an exception that already carries a trace is returned as it is.
        /// </summary>
        public static Exception PreservarStackTrace(this Exception excecao)
        {
            if (excecao != null && excecao.StackTrace == null)
                ExceptionDispatchInfo.SetCurrentStackTrace(excecao);
            return excecao;
        }
    }
}
