using MelveLin.DTO.Responses.Geral;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Linq;

namespace MelveLin.Filters
{
    /// <summary>
    /// FileResponse does not write itself: this filter writes it as a file download, with the file
    /// name in the "downloadfilename" header (exposed by the CORS policy), and answers 201 when the
    /// action's Beltaro verb attribute declares 201.
    /// </summary>
    public class DefaultResultHandler : IResultFilter
    {
        public void OnResultExecuting(ResultExecutingContext context)
        {
            if (context.Result is FileResponse arquivo)
            {
                if (!string.IsNullOrEmpty(arquivo.NomeArquivo))
                {
                    context.HttpContext.Response.Headers["downloadfilename"] = arquivo.NomeArquivo;
                }

                if (DeclaraStatus(context, StatusCodes.Status201Created))
                {
                    context.HttpContext.Response.StatusCode = StatusCodes.Status201Created;
                }

                context.Result = new FileContentResult(arquivo.Arquivo ?? new byte[0], arquivo.TipoArquivo ?? "application/octet-stream")
                {
                    FileDownloadName = string.IsNullOrEmpty(arquivo.NomeArquivo) ? null : arquivo.NomeArquivo
                };
            }
        }

        public void OnResultExecuted(ResultExecutedContext context)
        {
        }

        private static bool DeclaraStatus(FilterContext context, int statusCode)
        {
            if (context.ActionDescriptor is not ControllerActionDescriptor acao)
                return false;

            return acao.MethodInfo.GetCustomAttributes(typeof(IHttpAttributeBeltaro), false)
                .Cast<IHttpAttributeBeltaro>()
                .Any(a => a.StatusCode.Contains(statusCode.ToString()));
        }
    }
}
