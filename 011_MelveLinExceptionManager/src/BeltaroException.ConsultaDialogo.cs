using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The exceptionOrigem:/sql:/parameters: form the callers write; it hands on to the
    /// constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// Failure of a query: the trace of the original exception, the SQL text and its parameters.
        /// </summary>
        public BeltaroException(string message, StackTrace exceptionOrigem, string sql, object parameters) : this(message, exceptionOrigem, null, sql, parameters)
        {
        }

        /// <summary>
        /// A message with its status and the dialog (config) the screen shows, e.g. a yes/no
        /// question of ConfiguracoesComunsDeDialogo; the detailed message is the message unless given.
        /// </summary>
        public BeltaroException(string message, int statusCode, BeltaroDialogConfirmationModel config, string detailedMessage = null) : this(message, detailedMessage ?? message, new StackTrace(true), statusCode, "", config)
        {
        }

        /// <summary>
        /// A question for the user (status 209, as the dialogo: form).
        /// </summary>
        public BeltaroException(string message, BeltaroDialogConfirmationModel dialog) : this(message, dialog, (int?)null)
        {
        }

        /// <summary>
        /// A question for the user with its detailed message (status 209, as the dialogo: form).
        /// </summary>
        public BeltaroException(string message, string detailedMessage, BeltaroDialogConfirmationModel beltaroConfirmation) : this(message, detailedMessage, 209, beltaroConfirmation)
        {
        }

        /// <summary>
        /// A failed processing step: descricaoProcessamento is the detailed message, body the
        /// content it was processing (kept as the exception's parameters).
        /// </summary>
        public BeltaroException(string message, string descricaoProcessamento, StackTrace stackTrace, int? httpErrorCode, object body) : this(message, descricaoProcessamento, stackTrace, httpErrorCode, "", body)
        {
        }
    }
}
