using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.ExceptionManager
{
    public static class ExceptionManager
    {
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
