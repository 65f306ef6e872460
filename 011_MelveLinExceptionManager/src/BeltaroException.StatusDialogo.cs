using System.Diagnostics;
using System.Net;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The constructors in the forms the callers write them (httpStatusCode:, stackTrace:/statusCode:/inner:,
    /// dialogo:); each hands on to the constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// Message and HTTP status code; with a dialog the body of a 208/209 is that dialog.
        /// </summary>
        public BeltaroException(string message, int httpStatusCode, BeltaroDialogConfirmationModel confirmationDialogResult = null) : this(message, message, new StackTrace(true), httpStatusCode, "", confirmationDialogResult)
        {
        }

        public BeltaroException(string message, HttpStatusCode httpStatusCode, BeltaroDialogConfirmationModel informacoesAdicionais = null) : this(message, message, new StackTrace(true), (int)httpStatusCode, "", informacoesAdicionais)
        {
        }

        /// <summary>
        /// Message, detail (the message when null) and HTTP status code.
        /// </summary>
        public BeltaroException(string message, string detailedMessage, HttpStatusCode httpStatusCode) : this(message, detailedMessage ?? message, new StackTrace(true), (int)httpStatusCode)
        {
        }

        public BeltaroException(Exception e, string message, string detailedMessage, StackTrace stack, int httpStatusCode) : this(e, message, detailedMessage, stack, (int?)httpStatusCode)
        {
        }

        /// <summary>
        /// Message, trace (taken here when null) and status code.
        /// </summary>
        public BeltaroException(string message, StackTrace stackTrace, int statusCode) : this(message, stackTrace ?? new StackTrace(true), (int?)statusCode)
        {
        }

        /// <summary>
        /// As above; inner is the dialog sent back with the error (as parametros), e.g. for a 208.
        /// </summary>
        public BeltaroException(string message, StackTrace stackTrace, int statusCode, BeltaroDialogConfirmationModel inner) : this(message, stackTrace ?? new StackTrace(true), (int?)statusCode, "", inner)
        {
        }

        /// <summary>
        /// Confirmation dialog with its message; status 209 unless given (see BeltaroException(dialog)).
        /// </summary>
        public BeltaroException(string message, BeltaroDialogConfirmationModel dialogo, int? statusCode = null) : this(message, message, new StackTrace(true), statusCode ?? 209, "", dialogo)
        {
        }

        public BeltaroException(string message, string detailedMessage, int? statusCode, BeltaroDialogConfirmationModel dialogo) : this(message, detailedMessage, new StackTrace(true), statusCode, "", dialogo)
        {
        }

        public BeltaroException(string message, string detailedMessage, StackTrace stack, int? statusCode, BeltaroDialogConfirmationModel dialogo) : this(message, detailedMessage, stack, statusCode, "", dialogo)
        {
        }
    }
}
