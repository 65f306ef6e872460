using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The kind of reply a BeltaroException gives, as the parts-sale checks name it: a question
    /// to confirm (208, StatusCodeDeErro.ValidarComUsuario) or a message of the application
    /// (412, StatusCodeDeErro.MensagemDoUsuario).
    /// </summary>
    public enum ExceptionType
    {
        Confirmation = ExceptionManager.StatusCodeDeErro.ValidarComUsuario,
        Application = ExceptionManager.StatusCodeDeErro.MensagemDoUsuario
    }

    /// <summary>
    /// The constructors in the forms the parts-sale checks write them (message, kind, then the
    /// dialog or the error code); each hands on to the constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// Message and dialog; the kind gives the status code.
        /// </summary>
        public BeltaroException(string message, ExceptionType exceptionType, BeltaroDialogConfirmationModel dialogo) : this(message, message, new StackTrace(true), (int?)exceptionType, "", dialogo)
        {
        }

        /// <summary>
        /// Message with its own error code, which is the status code of the reply.
        /// </summary>
        public BeltaroException(string message, ExceptionType exceptionType, int? idCodeErrorMessage) : this(message, message, new StackTrace(true), (int?)idCodeErrorMessage, "", null)
        {
        }
    }
}
