using System.Diagnostics;

namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The usuarioMensagem:/mensagem:/httpStatusCode:/parametrosMensagemMail: form the callers
    /// write; it hands on to the constructors of BeltaroException.cs.
    /// </summary>
    public partial class BeltaroException
    {
        /// <summary>
        /// Failure shown to the user with its own text, keeping the technical message and the
        /// parameters of the mail that failed.
        /// </summary>
        public BeltaroException(int httpStatusCode, string usuarioMensagem, string mensagem, string parametrosMensagemMail)
            : this(usuarioMensagem, mensagem, new StackTrace(true), httpStatusCode, "", parametrosMensagemMail)
        {
        }
    }
}
