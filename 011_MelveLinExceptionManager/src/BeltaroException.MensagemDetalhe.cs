using System.Diagnostics;
using System.Net;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The constructors in the forms the parts callers write them (detail and trace with statusCode:); each
    /// hands on to the constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// Message, detail, trace and status code.
        /// </summary>
        public BeltaroException(string message, string detailedMessage, StackTrace stack, int? statusCode) : this(message, detailedMessage, stack, statusCode, "", null)
        {
        }

        /// <summary>
        /// Message, detail, trace and the status the message is shown with (messageDisplayType:,
        /// e.g. 412 for a warning to the user).
        /// </summary>
        public BeltaroException(string message, string detailedMessage, StackTrace stack, int messageDisplayType) : this(message, detailedMessage, stack, (int?)messageDisplayType, "", null)
        {
        }

        /// <summary>
        /// The message alone, named mensagemRetorno: by the parts callers; the same as the message-only form.
        /// </summary>
        public BeltaroException(string mensagemRetorno) : this(mensagemRetorno, (int?)null)
        {
        }

        /// <summary>
        /// Message, trace, the HTTP status, the SQL and its parameters.
        /// </summary>
        public BeltaroException(string message, StackTrace stack, HttpStatusCode httpStatusCode, string sqlQuery, object parametros) : this(message, stack, (int?)httpStatusCode, sqlQuery, parametros)
        {
        }
    }
}
