/*
 * Serves a POST endpoint that returns a paged vehicle stock list. The filter goes to the vehicle
 * module along with a new cover-photo module, and the request and result are logged as JSON. Any
 * exception becomes an error response whose status defaults to 500.
 */
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Veiculo")]
    public class VeiVeiculoController : ControllerBase
    {
        #region Declaração
        /// <summary>
        /// The module is created with the controller and reused for that controller's requests.
        /// </summary>
        private readonly Veiculo.Modulo.VeiVeiculoModulo modulo = new Veiculo.Modulo.VeiVeiculoModulo();
        #endregion
        #region Métodos
        [ProducesResponseType(typeof(SQLPaginacaoResultado<MelveLin.DTO.Results.Veiculo.VeiVeiculoEstoqueModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs("POST")]
        [Route("Estoque/ObterLista")]
        public ActionResult<SQLPaginacaoResultado<MelveLin.DTO.Results.Veiculo.VeiVeiculoEstoqueModel>> ObterLista([FromBody] SQLPaginacaoRequest<Object, VeiVeiculoFiltroEstoqueModel> filtro)
        {
            try
            {
                var resultado = modulo.ObterListaEstoque(filtro, new MelveLin.Mobile.Modulo.MobFotoCapaModulo());
                // Logging runs after the query, so a failure here also lands in the catch and the
                // caller gets an error response.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(resultado), "", "log", false);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // On failure, the exception message is logged where the serialized result would
                // go.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), ex.Message, "", "log", false);
                return StatusCode(resultado.StatusCode.GetValueOrDefault(500), resultado.Value);
            }
        }
        #endregion
    }
}
