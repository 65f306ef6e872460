/*
 * Maps create, read, update and delete endpoints for VeiVeiculoNfAdicional records onto
 * VeiVeiculoNfAdicionalModulo. The actions list records by company, fetch one by identifier,
 * create, update, and delete by company, vehicle and type. Each action passes its bound input to
 * one module method with null as the last argument and wraps the result in a 200. Any exception is
 * mapped by RetornaMensagemDeErro, and none of these requests is logged.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{

    [ApiController]
    [Route(rota)]
    public class VeiVeiculoNfAdicionalController : ControllerBase
    {

        #region Declaração
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so this field is not shared
        /// between requests.
        /// </summary>
        private readonly Veiculo.Modulo.VeiVeiculoNfAdicionalModulo modulo = new Veiculo.Modulo.VeiVeiculoNfAdicionalModulo();

        /// <summary>
        /// This prefixes every action route. For example, Lista/{Empresa} is served at
        /// Veiculo/VeiVeiculoNfAdicional/VeiVeiculoNfAdicional/Lista/{Empresa}. It must stay const
        /// to be usable in the Route attribute.
        /// </summary>
        private const string rota = "Veiculo/VeiVeiculoNfAdicional/VeiVeiculoNfAdicional";
        #endregion

        #region Métodos

        [ProducesResponseType(typeof(List<VeiVeiculoNfAdicionalModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        public ActionResult<List<MelveLin.DTO.Models.Veiculo.VeiVeiculoNfAdicionalModel>> ListaRegistrosVeiVeiculoNfAdicional(Int32 Empresa)
        {
            try
            {
                // Empresa comes from the path with no route constraint, so a non-numeric segment
                // fails binding and [ApiController] answers 400 before this body runs.
                return Ok(modulo.ObterListaVeiVeiculoNfAdicional(Empresa, null));
            }
            catch (Exception ex)
            {
                var resultadoPesquisa = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable, so GetValueOrDefault(500) sends 500 when the error
                // mapping sets no status. Every action below ends the same way.
                return StatusCode(resultadoPesquisa.StatusCode.GetValueOrDefault(500), resultadoPesquisa.Value);
            }
        }

        [ProducesResponseType(typeof(MelveLin.DTO.Models.Veiculo.VeiVeiculoNfAdicionalModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        public ActionResult<MelveLin.DTO.Models.Veiculo.VeiVeiculoNfAdicionalModel> ObtemRegistroVeiVeiculoNfAdicional([FromBody] VeiVeiculoNfAdicionalBaseModel Identificador)
        {
            try
            {
                // The body carries the key fields, and with [ApiController] an empty body is
                // rejected with 400 before this call.
                return Ok(modulo.ObterRegistroVeiVeiculoNfAdicional(Identificador, null));
            }
            catch (Exception ex)
            {
                var resultadoPesquisa = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoPesquisa.StatusCode.GetValueOrDefault(500), resultadoPesquisa.Value);
            }
        }

        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        public ActionResult<String> CriaRegistroVeiVeiculoNfAdicional([FromBody] MelveLin.DTO.Models.Veiculo.VeiVeiculoNfAdicionalModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroVeiVeiculoNfAdicional(Registro, null));
            }
            catch (Exception ex)
            {
                var resultadoPesquisa = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoPesquisa.StatusCode.GetValueOrDefault(500), resultadoPesquisa.Value);
            }
        }

        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        public ActionResult<String> AlteraRegistroVeiVeiculoNfAdicional([FromBody] VeiVeiculoNfAdicionalEstruturaUpdateModel Registro)
        {
            try
            {
                // The update envelope is split: NovosDadosRegistro holds the new values and
                // IdentificadorRegistro locates the record to change.
                return Ok(modulo.AlteraRegistroVeiVeiculoNfAdicional(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                var resultadoPesquisa = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoPesquisa.StatusCode.GetValueOrDefault(500), resultadoPesquisa.Value);
            }
        }

        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Veiculo}/{Tipo}")]
        public ActionResult<String> ExcluiRegistroVeiVeiculoNfAdicional(Int32 Empresa, String Veiculo, Int32 Tipo)
        {
            try
            {
                // Veiculo is taken as plain text from the path, while Empresa and Tipo must be
                // integers. For example, ExcluiRegistro/1/ABC/2 calls the module with (1, "ABC",
                // 2, null).
                return Ok(modulo.ExcluiRegistroVeiVeiculoNfAdicional(Empresa, Veiculo, Tipo, null));
            }
            catch (Exception ex)
            {
                var resultadoPesquisa = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultadoPesquisa.StatusCode.GetValueOrDefault(500), resultadoPesquisa.Value);
            }
        }
        #endregion
    }
}
