/*
 * Exposes POST endpoints that pass each request body straight to one TelAtendimentoModulo method
 * and wrap its return value in a 200 response. Parts can be listed a page at a time, changed in
 * quantity or deleted. Services can be listed a page at a time or deleted. One more route changes
 * the seller from a coupon. Every action has the same try/catch shape: any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose result supplies the status code and body, so the
 * controller holds no logic of its own beyond the fixed arguments on the coupon route.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Application.Televendas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.Application.Televendas.Modulos;

namespace MelveLin.Controllers.AutoShop.Televendas
{
    /// <summary>
    /// [ApiController] makes complex parameters bind from the JSON body and turns binding errors
    /// into automatic 400 responses before an action runs.
    /// </summary>
    [ApiController]
    [Route($"{rota}")]
    public class AtendimentoOficinaController : ControllerBase
    {
        /// <summary>
        /// Route prefix for every action below, so ObterPecas answers at POST
        /// Autoshop/Televendas/AtendimentoOficina/ObterPecas.
        /// </summary>
        private const string rota = "Autoshop/Televendas/AtendimentoOficina";
        /// <summary>
        /// Created together with the controller; ASP.NET Core builds a controller per request by
        /// default, so this module instance is not shared between requests.
        /// </summary>
        private readonly TelAtendimentoModulo modulo = new TelAtendimentoModulo();

        #region Peças

        /// <summary>
        /// Paged query whose request carries filter and additional-data types specific to parts;
        /// the module's paged result is returned unchanged.
        /// </summary>
        [HttpPost]
        [Route("ObterPecas")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<OrcamentoPecaResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<OrcamentoPecaResult>> ObterPecas(SQLPaginacaoRequest<OficinaPecasFiltro, DadosAdicionaisOficinaPecas> request)
        {
            try
            {
                return Ok(modulo.AtendimentoOficinaObterPecas(request));
            }
            catch (Exception exception)
            {
                // The manager turns the exception into a result with an optional status code; when
                // that code is null the response falls back to 500, matching the error model
                // declared above.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("AlterarQuantidadePeca")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarQuantidadePeca(QuantidadeItemOrcamentoRequest request)
        {
            try
            {
                return Ok(modulo.AtendimentoOficinaAlterarQuantidadePeca(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ExcluirPeca")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirPeca(ExcluirItemOrcamentoRequest request)
        {
            try
            {
                return Ok(modulo.AtendimentoOficinaExcluirPeca(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        #endregion

        #region Serviços

        /// <summary>
        /// Same paged shape as ObterPecas, but with the service filter and additional-data types.
        /// </summary>
        [HttpPost]
        [Route("ObterServicos")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<OrcamentoServicoResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<OrcamentoServicoResult>> ObterServicos(SQLPaginacaoRequest<OficinaServicosFiltro, DadosAdicionaisOficinaServicos> request)
        {
            try
            {
                return Ok(modulo.AtendimentoOficinaObterServicos(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes the same ExcluirItemOrcamentoRequest as ExcluirPeca; only the module method called
        /// tells parts and services apart.
        /// </summary>
        [HttpPost]
        [Route("ExcluirServico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirServico(ExcluirItemOrcamentoRequest request)
        {
            try
            {
                return Ok(modulo.AtendimentoOficinaExcluirServico(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion        

        #region Manutenções

        /// <summary>
        /// Clients call the route segment, not the method name;
        /// ManutencaoAtendimentoObterAtendimento never appears in the URL.
        /// </summary>
        [HttpPost]
        [Route("AlteraVendedorQuandoClienteInformaCupomDoTelevendas")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ManutencaoAtendimentoObterAtendimento(AlteraVendedorTelevendasRequest request)
        {
            try
            {
                // Builds a fresh module instead of using the field and unpacks the request into
                // separate arguments; the last argument is always the character 'O' for calls
                // through this route.
                return Ok(new TelAtendimentoModulo().AlteraVendedorQuandoClienteInformaCupomDoTelevendas(request.Empresa, request.Revenda, request.Usuario, request.Cupom, 'O'));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion    
    }
}
