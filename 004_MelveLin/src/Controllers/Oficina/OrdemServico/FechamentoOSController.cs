/*
 * Serves the closing screen of a work order. It loads items and initial state, updates the invoice
 * address, transaction, payer and final-consumer settings, prints, and calculates profitability
 * and discounts, plus a few parameter checks. Each action forwards its route, query or body values
 * to one of three module fields, or to a module built inside the action, and returns the result as
 * 200. The actions share only these fields and keep no data of their own between calls.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    /// <summary>
    /// Every action in this controller except the three Beltaro-attributed ones catches exceptions
    /// itself and maps them through ExceptionManager, defaulting to 500.
    /// </summary>
    [Route("Oficina/OrdemServico/FechamentoOS")]
    [ApiController]
    public class FechamentoOSController : ControllerBase
    {
        /// <summary>
        /// Main module, used by most actions; built anew with each controller instance.
        /// </summary>
        readonly FechamentoOSModulo modulo = new FechamentoOSModulo();
        /// <summary>
        /// Constructed with a null argument; only AtualizarEnderecoEmissaoNf uses this field.
        /// </summary>
        readonly GerEnderecoEmissaoNfModulo enderecoEmissaoNF = new GerEnderecoEmissaoNfModulo(null);
        /// <summary>
        /// Used only by CheckParametroAgendaFord.
        /// </summary>
        readonly OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();

        [HttpPost]
        [Route("MostrarItens")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FechamentoOSResponse))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FechamentoOSResponse> ObterDetalhesAberturaOS([FromBody] FechamentoOSRequest request)
        {
            try
            {
                // Reached at route MostrarItens, not by the method name; the body request is
                // passed unchanged to MostrarItens.
                return Ok(modulo.MostrarItens(request));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // When the mapped result carries no status, 500 is used; res.Value becomes the
                // response body in both cases.
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [HttpGet("InicializarTela/{Empresa}/{Revenda}/{NroOS}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InicializarTelaFechamentoOS(int Empresa, int Revenda, int NroOS)
        {
            try
            {
                // The three route segments bind to ints, so a non-numeric segment makes model
                // state invalid and [ApiController] answers 400 before this code runs.
                return Ok(modulo.InicializarTela(Empresa, Revenda, NroOS));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [HttpPost("AtualizarEnderecoEmissaoNf")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarEnderecoEmissaoNf([FromBody]  GerEnderecoEmissaoNfModel request)
        {
            try
            {
                // Any value this call returns is ignored; success is signalled only by the absence
                // of an exception.
                enderecoEmissaoNF.AtualizarEnderecoClienteEmissaoNf(request);

                // Formats to the fixed text "[Endereço para emissão da NF] atualizado(a) com
                // sucesso!" whatever the request contained.
                return Ok(string.Format("[{0}] atualizado(a) com sucesso!", "Endereço para emissão da NF"));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }


        [Route("AtualizarTransacao")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarTransacao([FromBody] AlteraTransacaoRequest request)
        {
            try
            {
                // A new application module is built on each call with dbContext null, and null is
                // passed as the third argument; the call's result is not used.
                modulo.AtualizarTransacao(request, new Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(dbContext: null), null);

                return Ok("Transação atualizada com sucesso");
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Success always returns 200 here, so the declared 208 confirmation response can
                // only arise from the status the exception manager maps in this catch.
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("BotaoImprimeOs")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> BotaoImprimeOs([FromBody] BotaoImprimeOsRequest request, bool abriuFontePagadora = false, bool abriuModalDrabetix = false)
        {
            try
            {
                // The two flags are not in the body; as simple types they bind from the query
                // string, for example ?abriuFontePagadora=true, and default to false when absent.
                return Ok(modulo.BotaoImprimeOs(request, abriuFontePagadora, abriuModalDrabetix));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("ConfirmarFontePagadora")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ConfirmarFontePagadora([FromBody] ConfirmarFontePagadoraRequest request)
        {
            try
            {
                // The body request is forwarded as is, and the module's return value becomes the
                // 200 body.
                return Ok(modulo.ConfirmarFontePagadora(request));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("SelRegistroVwbFontePagadora")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVwbFontePagadora([FromBody] VwbFontePagadoraSelRegistro pFiltro)
        {
            try
            {
                // A fresh VwbFontePagadoraModulo is created per call with false as the second
                // argument. No 412 is declared for this action, yet the catch still returns
                // whatever status the exception manager gives.
                var returSelRegistro =  new VwbFontePagadoraModulo().SelRegistroVwbFontePagadora(pFiltro, false);
                return Ok(returSelRegistro);
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("ObterEnderecoCliente/{Cliente}/{NroEndereco}")]
        [HttpGet]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterEnderecoCliente(int Cliente, int NroEndereco)
        {
            try
            {
                // Both values come from the route; the module's result is returned without change.
                return Ok(modulo.ObterEnderecoCliente(Cliente, NroEndereco));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("ObterRentabilidadePecas")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterRentabilidade([FromBody] ObterRetabilidadeModel request)
        {
            try
            {
                 // The route is ObterRentabilidadePecas, while the work is done by
                 // CalcularRentabilidade, whose result becomes the body.
                 return Ok(modulo.CalcularRentabilidade(request));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        [Route("GravarItens")]
        [HttpPost]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GravarItens([FromBody] GravarItensModel request)
        {
            try
            {
                // Despite the route name, the only call is CalcularDesconto, with a new
                // PecAnalisaDescontoIndividual per request. Any saving happens inside that call,
                // and its result is not used.
                modulo.CalcularDesconto(request, new MelveLin.Pecas.Modulos.PecAnalisaDescontoIndividual());
                // As in AtualizarTransacao, the listed 208 can only come through the catch, since
                // this line always yields 200.
                return Ok("Itens atualizados com sucesso");
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

        /// <summary>
        /// Unlike the actions above, these three have no try/catch here; error handling and the 412
        /// and 503 responses are declared through the Beltaro attributes instead.
        /// </summary>
        [HttpGetBeltaro("CheckParametroAgendaFord/{empresa}/{revenda}", new int[] { StatusCodes.Status412PreconditionFailed, StatusCodes.Status503ServiceUnavailable })]
        public ActionResult<bool> CheckParametroAgendaFord(int empresa, int revenda)
        {
            // Null is passed as the third argument; the bool result is wrapped in 200.
            return Ok(ofiOrdemServicoModulo.CheckParametroAgendaFord(empresa, revenda, null));
        }

        [HttpGetBeltaro("CheckCampoKMNotaFiscal/{empresa}/{revenda}/{nroOS}", new int[] { StatusCodes.Status412PreconditionFailed, StatusCodes.Status503ServiceUnavailable })]
        public ActionResult<string> CheckCampoKMNotaFiscal(int empresa, int revenda, int nroOS)
        {
            // Route values empresa, revenda and nroOS bind to ints and go straight to the module;
            // its string result is the body.
            return Ok(modulo.CheckCampoKMNotaFiscal(empresa, revenda, nroOS));
        }

        [HttpPostBeltaro("SetaConsumidorFinal", new int[] { StatusCodes.Status412PreconditionFailed, StatusCodes.Status503ServiceUnavailable })]
        public ActionResult<string> SetaConsumidorFinal([FromBody] SetaConsumidorFinalModel request)
        {
            // Passes transaction: null explicitly by name; any exception propagates to the Beltaro
            // attribute handling, not to a local catch.
            return Ok(modulo.SetaConsumidorFinal(request, transaction: null));
        }
    }
}
