using MelveLin.Controllers;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;

namespace MelveLin.Filters
{
    /// <summary>
    /// Turns an exception left unhandled by an action into the response that
    /// ExceptionManager.RetornaMensagemDeErro builds: a BeltaroException keeps its own status code
    /// and body (208 dialogs, 412 messages...), anything else becomes a 500. Exceptions that are
    /// not BeltaroException are logged with the request's parameters.
    /// </summary>
    public class DefaultExceptionHandler : IExceptionFilter
    {
        private readonly ILogger<DefaultExceptionHandler> _logger;

        public DefaultExceptionHandler(ILogger<DefaultExceptionHandler> logger)
        {
            _logger = logger;
        }

        public void OnException(ExceptionContext context)
        {
            if (context.ExceptionHandled || context.Exception == null)
                return;

            if (!(context.Exception is BeltaroException))
            {
                _logger?.LogError(context.Exception, "Erro não tratado em {Caminho}\n{Request}",
                    context.HttpContext.Request.Path.ToString(), MelveLinControllerBase.ObterRequest(context.HttpContext));
            }

            context.Result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(context.Exception);
            context.ExceptionHandled = true;
        }
    }
}
