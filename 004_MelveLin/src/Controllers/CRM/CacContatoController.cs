/*
 * Exposes one POST endpoint, CRM/Contato/ReparoPendente, that creates a contact record from the
 * given parameters and returns the nullable integer identifier the module produces. Both success
 * and failure are logged with the request URL and the parameters serialized as JSON.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.CRM
{
    [ApiController]
    [Route("CRM")]
    public class CacContatoController : ControllerBase
    {
        readonly CacContatoModulo modulo = new CacContatoModulo();

        #region NovoContatoReparoPendente

        /// <summary>
        /// Cria um novo registro de contato referente à tela de reparo pendente
        /// </summary>
        /// <param name="parametros"></param>
        /// <returns>Retorna "Sequencia" com o número gerado do registro</returns>
        [ProducesResponseType(200, Type = typeof(Nullable<int>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("Contato/ReparoPendente")]
        public ActionResult<Nullable<int>> NovoContatoReparoPendente(CacContatoReparoPendenteParametros parametros)
        {
            try
            {
                // The module may return null. With the default output formatters, Ok(null) is sent
                // as 204 No Content.
                Nullable<int> identificador = modulo.NovoContatoReparoPend(parametros);
                // Convert.ToString on a null identifier yields an empty string, so the log line
                // still gets written.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), Convert.ToString(identificador), "", "log", false);
                return Ok(identificador);
            }
            catch (Exception e)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The log records the raw exception message, while the client receives the value
                // produced by ExceptionManager.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message, "", "log", false);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        #endregion NovoContatoReparoPendente
    }

}
