using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.ExceptionManager
{
    public static class ExceptionManager
    {
        /// <summary>
        /// The HTTP statuses the actions declare, each with the body BeltaroException gives it:
        /// OK 200; ValidarComUsuario 208, a confirmation dialog (BeltaroDialogConfirmationModel);
        /// MensagemDoUsuario 412, the bare message; ErroDeParametrizacao 400 and ErroGenerico 500,
        /// a message/detail object.
        /// </summary>
        public enum StatusCodeDeErro
        {
            OK = 200,
            ValidarComUsuario = 208,
            ErroDeParametrizacao = 400,
            MensagemDoUsuario = 412,
            ErroGenerico = 500
        }

        /// <summary>
        /// BeltaroException keeps its own status code and body. Any other exception becomes a 500
        /// with a short user message plus the exception type name.
        /// </summary>
        public static ObjectResult RetornaMensagemDeErro(Exception e)
        {
            if (e is BeltaroException)
                return new ObjectResult(((BeltaroException)e).GetErrorObject())
                {
                    StatusCode = ((BeltaroException)e).GetStatusCode()
                };
            return new ObjectResult(new
            {
                mensagem = BeltaroException.MensagemResumida(e.Message),
                detalhe = e.GetType().Name
            })
            {
                StatusCode = 500
            };
        }

    }

}
