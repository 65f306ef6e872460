using MelveLin.Filters;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace MelveLin.Controllers
{
    [TypeFilter(typeof(DefaultExceptionHandler))]
    [TypeFilter(typeof(DefaultActionHandler))]
    [TypeFilter(typeof(DefaultResultHandler))]
    public class MelveLinControllerBase<T> : ControllerBase where T : class
    {
        /// <summary>
        /// Responsável pelo conversão do corpo da requisição para as DTO's
        /// </summary>
        /// <typeparam name="R">DTO's</typeparam>
        /// <returns>DTO's</returns>
        [NonAction]
        public R GetForm<R>() where R : new()
        {
            // Form fields and uploaded files are both passed to the converter, so a DTO can be
            // filled from either.
            return FuncoesGerais.ConvertRequestModel<R>(CNPUtils.getDictionary(Request.Form), Request.Form.Files.ToList());
        }

        /// <summary>
        /// Responsável retornar o arquivo via form
        /// </summary>
        /// <param name="name">Nome do arquivo no form</param>
        /// <returns>Conteúdo do arquivo</returns>
        [NonAction]
        public async Task<byte[]> GetForm(string name)
        {
            foreach (var file in Request.Form.Files?.ToList() ?? new List<IFormFile>())
            {
                // The comparison ignores case, so "Foto" matches a field named "FOTO". Only the
                // first matching file is returned, even when several share the name.
                if (file.Name.ToUpper() == name.ToUpper())
                {
                    return await file.GetBytes();
                }
            }

            // A null result means no uploaded file carries that field name; callers must check for
            // it.
            return null;
        }

        /// <summary>
        /// Responsável pelo retorno dos files da requisição
        /// </summary>
        /// <returns>IFormFileCollection</returns>
        [NonAction]
        public IFormFileCollection GetFormFile()
        {
            // Reading Request.Form on a request without form content would throw, so an empty
            // collection is returned instead.
            if (Request.HasFormContentType == false)
            {
                IFormFileCollection fileCollection = new FormFileCollection();
                return fileCollection;
            }
            return GetFormFile(Request.Form);
        }

        /// <summary>
        /// Responsável pelo retorno dos arquivo que veio no corpo da requisição 
        /// </summary>
        private IFormFileCollection GetFormFile(IFormCollection form)
        {
            return form.Files;
        }

        /// <summary>
        /// The HTTP statuses the actions declare (see ExceptionManager.StatusCodeDeErro): 208 a
        /// confirmation dialog, 412 a message for the user, 503 a service that cannot be reached.
        /// </summary>
        protected const int HttpStatusCode208 = 208;
        protected const int HttpStatusCode412 = 412;
        protected const int HttpStatusCode503 = 503;

        /// <summary>
        /// The same statuses by meaning: Usu_* answer the user (412 message, 208 dialog), Sys_* are
        /// system failures (500 processing error, 503 service unavailable).
        /// </summary>
        protected enum HttpStatusE
        {
            OK = 200,
            Usu_RequestDialog = 208,
            Usu_PreCondition = 412,
            Sys_InternalProcessingError = 500,
            Sys_InternalServiceUnavaliable = 503
        }
    }

    /// <summary>
    /// The non-generic static class shares the name of the generic controller base, which C# allows
    /// because their arity differs.
    /// </summary>
    public static class MelveLinControllerBase
    {
        public const string KEY_PARAMETROS = "BeltaroRequest-";

        public static string ObterRequest(HttpContext httpContext)
        {
            var request = new StringBuilder();

            // Matches keys that contain the prefix anywhere, not only at the start. Each item
            // becomes one line of the form "name: json", with the prefix removed from the name and
            // the value serialized by Newtonsoft.Json.
            httpContext.Items.Keys.ToList().FindAll(k => k.ToString().Contains(KEY_PARAMETROS)).ForEach(k =>
            {
                request.AppendLine(k.ToString().Replace(KEY_PARAMETROS, "") + ": " + JsonConvert.SerializeObject(httpContext.Items[k]));
            });

            return request.ToString();
        }
    }
}
