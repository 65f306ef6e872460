/*
 * Hands the posted owner-change data to OfiFichaProprietarioModulo.TrocaProprietario and answers
 * true when the call returns without throwing. Both outcomes are logged through
 * CNPUtils.GravaLogRequest with the serialized input. A success entry records "True", and a
 * failure entry records the exception message. The error status comes from ExceptionManager, with
 * 500 as the default.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// api OISX317
    /// </summary>
    [ApiController]
    [Route("Oficina/FichaSeguimento/Proprietario")]
    public class OfiFichaProprietarioController : ControllerBase
    {
        readonly OfiFichaProprietarioModulo modulo = new OfiFichaProprietarioModulo();
        /// <summary>
        /// Método que troca o proprietário do vículo, o dono da revenda deve ser alterada para filial e a empresa deve ser mantida
        /// </summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        [HttpPost("Troca")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> TrocaProprietario(OfiTrocarProprietarioModel dados)
        {
            try
            {
                // Nothing from this call is used, so success means only that no exception was
                // thrown.
                modulo.TrocaProprietario(dados);
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), JsonConvert.SerializeObject(dados), "True", "", "log", false);
                // The body is always true, and every failure leaves through the catch with an
                // error status.
                return Ok(true);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Unlike the periodic-sheet controller, this failure entry keeps the request data,
                // so the input that failed can be read back from the log.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), JsonConvert.SerializeObject(dados), e.Message, "", "log", false);
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
