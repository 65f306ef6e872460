/*
 * HTTP endpoints for direct-sale proposal financial control in the vehicle area: listing and
 * reading proposals, reading one proposal's detail, reading a revenue percentage, validating
 * proposals and recording the invoice. Each action hands its input straight to a module object and
 * returns that result with 200. Every action shares one error path: any exception becomes a status
 * code and body chosen by ExceptionManager.RetornaMensagemDeErro. No action depends on another
 * having been called first; each one builds its own module objects, except the percentage lookup,
 * which uses the controller's GerRevendaModulo field.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// With [ApiController], the complex parameters of the POST actions are bound from the request
    /// body, and the int parameters of the GET actions come from the route template.
    /// </summary>
    [ApiController]
    [Route(rota)]
    public class VeiPropostaControleFinanceiroVendaDiretaController : ControllerBase
    {
        /// <summary>
        /// Class-level route prefix that each action's Route is appended to, so the percentage
        /// lookup for empresa 1 and revenda 2 is reached at
        /// Veiculo/VeiPropostaControleFinanceiroVendaDireta/SelecionarPercentualIR/1/2.
        /// </summary>
        private const string rota = "Veiculo/VeiPropostaControleFinanceiroVendaDireta";
        /// <summary>
        /// Created with the controller instance and used only by ListaRegistroGerPercentIR; the
        /// other actions build a fresh VeiPropostaControleFinanceiroVendaDiretaModulo per call.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

        /// <summary>
        /// Uses POST rather than GET so the filter model can travel in the body; returns the
        /// module's list unchanged.
        /// </summary>
        [HttpPost]
        [Route("SelecionarListaPropostaControleFinanceiroVendaDireta")]
        [ProducesResponseType(typeof(List<VeiPropostaControleFinanceiroVendaDiretaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<VeiPropostaControleFinanceiroVendaDiretaModel>> ListaRegistrosVeiPropostaControleFinananceiroVendaDireta(VeiControleFinanceiroVendaDiretaFiltroModel filtro)
        {
            try
            {
                var lstPropostasControleFinanceiroVendaDireta = new VeiPropostaControleFinanceiroVendaDiretaModulo().ObterListaVeiPropostaControleFinananceiroVendaDireta(filtro);

                return Ok(lstPropostasControleFinanceiroVendaDireta);
            }
            catch (Exception ex)
            {
                // Turns the caught exception into an object that carries an optional status code
                // and the response body.
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error object has no status code, GetValueOrDefault falls back to 500;
                // otherwise the client gets whatever code it carries, such as the 412 declared
                // above.
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }

        /// <summary>
        /// Same filter model as the list action, but the module is asked for a single record; the
        /// local name says list although it holds that single record.
        /// </summary>
        [HttpPost]
        [Route("SelecionarPropostaControleFinanceiroVendaDireta")]
        [ProducesResponseType(typeof(VeiPropostaControleFinanceiroVendaDiretaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VeiPropostaControleFinanceiroVendaDiretaModel> ListaRegistroVeiPropostaControleFinananceiroVendaDireta(VeiControleFinanceiroVendaDiretaFiltroModel filtro)
        {
            try
            {
                var lstPropostasControleFinanceiroVendaDireta = new VeiPropostaControleFinanceiroVendaDiretaModulo().ObterRegistroVeiPropostaControleFinanceiroVendaDireta(filtro);

                return Ok(lstPropostasControleFinanceiroVendaDireta);
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }

        /// <summary>
        /// The three route segments must parse as ints; the module receives them in the order
        /// empresa, revenda, proposta.
        /// </summary>
        [HttpGet]
        [Route("SelecionarDetalhePropostaControleFinanceiroVendaDireta/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(typeof(VeiDetalhePropostaControleFinanceiroVendaDiretaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VeiDetalhePropostaControleFinanceiroVendaDiretaModel> ListaRegistroVeiDetalhePropostaControleFinanceiroVendaDireta(int empresa, int revenda, int proposta)
        {
            try
            {
                var detalheProposta = new VeiPropostaControleFinanceiroVendaDiretaModulo().ObterDetalhePropostaControleFinanceiroVendaDireta(empresa, revenda, proposta);

                return Ok(detalheProposta);
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }

        /// <summary>
        /// The declared responses list only 200 and 500, yet the catch block can still return any
        /// status the error object carries.
        /// </summary>
        [HttpGet]
        [Route("SelecionarPercentualIR/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(decimal), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<decimal> ListaRegistroGerPercentIR(int empresa, int revenda)
        {
            try
            {
                // Reads through the shared field rather than the proposal module, keyed only by
                // empresa and revenda with no proposal number.
                var perentIR = gerRevendaModulo.ObterRegistroGerPercentIR(empresa, revenda);

                return Ok(perentIR);
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }

        /// <summary>
        /// Takes a full detail model, the same type returned by the detail action, and returns the
        /// module's validation result for it.
        /// </summary>
        [HttpPost]
        [Route("ValidarStatusReceitaControleFinanceiroVendaDireta")]
        [ProducesResponseType(typeof(VeiRetornoValidacaoDadosControleFinanceiroModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VeiRetornoValidacaoDadosControleFinanceiroModel> ValidarDetalhePropostaControleFinanceiroVendaDireta(VeiDetalhePropostaControleFinanceiroVendaDiretaModel veiValidacaoDetalheProposta)
        {
            try
            {
                var valitaoConsDispPcsModel = new VeiPropostaControleFinanceiroVendaDiretaModulo().ValidarStatusReceitaControleFinanceiroVendaDireta(veiValidacaoDetalheProposta);

                return Ok(valitaoConsDispPcsModel);
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }

        /// <summary>
        /// Validation run on proposals before invoice generation; its result type differs from
        /// GravarNotaFiscalVendaDireta's input type, so the client builds that request separately.
        /// </summary>
        [HttpPost]
        [Route("ValidacaoPropostasGeracaoNotaFiscal")]
        [ProducesResponseType(typeof(VeiRetornoValidacaoPropostasGravacaoNotaFiscalModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VeiRetornoValidacaoPropostasGravacaoNotaFiscalModel> ValidarPropostasGeracaoNotaFiscal(VeiValidacaoPropostasGravacaoNotaFiscalModel veiValidacaoPropostasGravacaoNotaFiscalModel)
        {
            try
            {
                // Besides the request, the module receives new contact and workshop-service module
                // instances, created here for this single call.
                var propostas = new VeiPropostaControleFinanceiroVendaDiretaModulo().ValidarPropostasGeracaoNotaFiscal(veiValidacaoPropostasGravacaoNotaFiscalModel, new CacContatoModulo(), new OfiAtendimentoModulo());

                return Ok(propostas);
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }

        /// <summary>
        /// Passes the request to the module's GravarNotaFiscal, which is expected to store the
        /// invoice, and returns its result; this controller adds no transaction or retry around the
        /// call.
        /// </summary>
        [HttpPost]
        [Route("GravarNotaFiscalVendaDireta")]
        [ProducesResponseType(typeof(VeiRetornoGravacaoNotaFiscalPropostasModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<VeiRetornoGravacaoNotaFiscalPropostasModel> GravarNotaFiscalVendaDireta(VeiGravacaoNotaFiscalPropostasModel veiGravacaoNotaFiscalPropostasModel)
        {
            try
            {
                var propostas = new VeiPropostaControleFinanceiroVendaDiretaModulo().GravarNotaFiscal(veiGravacaoNotaFiscalPropostasModel);

                return Ok(propostas);
            }
            catch (Exception ex)
            {
                var errorObject = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorObject.StatusCode!.GetValueOrDefault(StatusCodes.Status500InternalServerError), errorObject.Value);
            }
        }
    }
}
