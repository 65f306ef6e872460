/*
 * Exposes five actions under FluxoAtendimento/CentralTelefonica/HistoricoDeLigacoes: three POST
 * queries that take a filter from the body, plus a GET and a PUT that read and change a seller
 * status by empresa, revenda and usuario. The work goes to a shared IntegracaoCentralModulo field,
 * to a fresh SelRegistroRamais, or to a fresh CentralTelefonicaModulo. Every action follows one
 * pattern: return 200 with the result or a confirmation string, and on any exception let
 * ExceptionManager pick the status code and body, falling back to 500 when it gives no code.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route("FluxoAtendimento/CentralTelefonica/HistoricoDeLigacoes")]
    public class CentralTelefonicaController : ControllerBase
    {
        /// <summary>
        /// Used only by GetClienteIdentificado and GetHistoricoLigacoes; the other actions
        /// construct their own objects per call. Readonly fixes the reference, not the module's
        /// internal state.
        /// </summary>
        private readonly IntegracaoCentralModulo modulo = new IntegracaoCentralModulo();

        [MethodGroup("CentralTelefonica")]
        [AcceptVerbs("POST")]
        [Route("SelRegistroRamais")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarRamais(SelRegistroRamais filtro)
        {
            try
            {
                // The bound filter is itself a SelRegistroRamais, but the lookup runs on a new
                // empty instance with the posted object passed as its argument, so the posted
                // object is not the one doing the work.
                return Ok(new SelRegistroRamais().SelecionarRamais(filtro));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? (int)HttpStatusCode.InternalServerError, error.Value);
            }
        }

        [MethodGroup("CentralTelefonica")]
        [AcceptVerbs("POST")]
        [Route("GetClienteIdentificado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ClienteIdentificadoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ClienteIdentificadoModel>> GetClienteIdentificado(FiltroClienteIdentificadoModel filtro)
        {
            try
            {
                return Ok(modulo.GetClienteIdentificado(filtro));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? (int)HttpStatusCode.InternalServerError, error.Value);
            }
        }
        
        [MethodGroup("CentralTelefonica")]
        [AcceptVerbs("POST")]
        [Route("GetHistoricoLigacoes")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<HistoricoDeLigacoesModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<HistoricoDeLigacoesModel>> GetHistoricoLigacoes(FiltroHistoricoDeLigacoesModel filtro)
        {
            try
            {
                return Ok(modulo.GetHistoricoLigacoesFAA(filtro));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? (int)HttpStatusCode.InternalServerError, error.Value);
            }
        } 

        /// <summary>
        /// Route values bind to int; a non-numeric segment fails model binding, and with
        /// [ApiController] the request gets 400 before this body runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("BuscaStatusVendedor/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SituacaoCentralTelefonicaResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SituacaoCentralTelefonicaResult> BuscaStatusVendedor(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(new CentralTelefonicaModulo().BuscaStatusVendedor(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? (int)HttpStatusCode.InternalServerError, error.Value);
            }
        }

        /// <summary>
        /// All four values come from the route and nothing is read from the body. The tipo segment
        /// binds to a char, so a segment longer than one character fails binding and yields 400;
        /// its meaning is left to AlterarStatusVendedorClick.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("PutStatusVendedor/{empresa}/{revenda}/{usuario}/{tipo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutStatusVendedor(int empresa, int revenda, int usuario, char tipo)
        {
            try
            {
                // Any return value is ignored, and reaching the next line, meaning no exception
                // was thrown, is the only success signal.
                new CentralTelefonicaModulo().AlterarStatusVendedorClick(empresa, revenda, usuario, tipo);

                // The format always yields the fixed text "Status do vendedor alterado com
                // sucesso!", whatever the input.
                return Ok(string.Format("{0} alterado com sucesso!", "Status do vendedor"));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? (int)HttpStatusCode.InternalServerError, error.Value);
            }
        }
    }
}
