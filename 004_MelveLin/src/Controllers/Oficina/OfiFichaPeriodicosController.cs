/*
 * Returns, for one chassis value, the list built by OfiFichaPeriodicosModulo.ObterLista. Every
 * request is logged through CNPUtils.GravaLogRequest. A successful log records the full URL, the
 * chassis and the list serialized with Newtonsoft.Json. A failure log records the URL and the
 * exception message. The status code comes from ExceptionManager, with 500 as the default.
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
    /// api OISX322
    /// </summary>
    [ApiController]
    [Route("Oficina/Ficha/Periodicos")]
    public class OfiFichaPeriodicosController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller instance and used by its only action.
        /// </summary>
        private readonly OfiFichaPeriodicosModulo modulo = new OfiFichaPeriodicosModulo();

        /// <summary>
        /// Retorna a lista de ofi ficha periodicos 
        /// </summary>
        /// <param name="Chassi"></param>
        /// <returns></returns>
        [HttpGet("{Chassi}")]
        [ProducesResponseType(200, Type = typeof(List<OfiFichaPeriodicosCompletoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiFichaPeriodicosCompletoModel>> ObterLista(string Chassi)
        {
            try
            {
                var lista = modulo.ObterLista(Chassi);
                // This runs after the list is fetched, so a failure in ObterLista skips it and is
                // logged in the catch instead. An exception thrown by the logging call itself also
                // lands in the catch, which turns a fetched list into an error response.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), "Chassi: " + Chassi, JsonConvert.SerializeObject(lista), "", "log", false);
                return Ok(lista);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The request field is null here, so the failure entry does not record which
                // chassis was asked for.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), null, e.Message, "", "log", false);
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
