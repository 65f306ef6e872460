/*
 * Exposes HTTP endpoints for the items of an entry note under one fixed route, and each of them
 * hands its request to a new FatApplicationMovimentoItemModulo instance and wraps the returned
 * value in a 200 response. The controller holds no fields, so nothing is shared between requests
 * or between actions; every call builds its own module object and drops it afterwards. Failures
 * from the module surface as exceptions. Every action catches them and passes them to
 * ExceptionManager.RetornaMensagemDeErro, which picks the status code and body. PreparaInserir and
 * PreparaAlterar share one request and result type, and so do the insert and update actions.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Pecas.Transacoes.Entradas
{
    [Route("Pecas/Transacoes/Entradas/NotasEntrada/Item")]
    [ApiController]
    public partial class ItensNotaEntradaController : ControllerBase
    {
        /// <summary>
        /// Every action here has the same shape: a try block that forwards to the module, and a
        /// catch-all that turns any exception into an ObjectResult. Because of [ApiController], the
        /// complex request parameter is bound from the JSON body, and a model-state failure returns
        /// 400 before this method runs.
        /// </summary>
        [HttpPost("ObterInputVisiveisItemNota")]
        [ProducesResponseType(200, Type = typeof(ObterInputVisiveisItemNotaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterInputVisiveisItemNotaResult> ObterInputVisiveisItemNota(ObterInputVisiveisItemNotaRequest request)
        {
            // The try covers both building the module and calling it, so a failure in either goes
            // through the same error path.
            try
            {
                // Ok wraps whatever the module returns as a 200 result, null included; the
                // returned object is not checked here.
                return Ok(new FatApplicationMovimentoItemModulo().ObterInputVisiveisItemNota(request));
            }
            catch (Exception ex)
            {
                // The catch takes Exception, so no error escapes this action unhandled; the
                // exception manager decides how each exception type is mapped.
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result has no status code, 500 is used, which matches the
                // declared error response. A code that is set, such as 400 or 404, passes through
                // unchanged, although the attributes declare only 200 and 500.
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// The result type is written with its full namespace because only the Faturamento models
        /// namespace is imported and this one lives under Geral.
        /// </summary>
        [HttpPost("RetornaListaCodigoTributacaoNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(List<MelveLin.DTO.Models.Geral.RetornaCodigoTributacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Models.Geral.RetornaCodigoTributacao>> RetornaListaCodigoTributacaoNotaEntrada(RetornaListaCodigoNotaEntradaRequest request)
        {
            try
            {
                // RetornaListaCodigoNotaEntradaRequest also feeds the fiscal operation list below,
                // so a field added to it reaches both module methods.
                return Ok(new FatApplicationMovimentoItemModulo().RetornaListaCodigoTributacaoNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// Shares its request type with the tax code list above but returns List of
        /// FatCodfiscalOperacaoCombo instead.
        /// </summary>
        [HttpPost("RetornaListaCodfiscalOperacaoNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(List<FatCodfiscalOperacaoCombo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatCodfiscalOperacaoCombo>> RetornaListaCodfiscalOperacaoNotaEntrada(RetornaListaCodigoNotaEntradaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().RetornaListaCodfiscalOperacaoNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// Returns a single SelRegistro from the Utils CNPComponentes namespace, spelled out with
        /// its full name.
        /// </summary>
        [HttpPost("SelRegistroPedido")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroPedido(SelRegistroPedidoRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().SelRegistroPedido(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// Unlike the other actions, this one is a GET and takes its three inputs from route
        /// segments. If empresa or revenda does not parse as int, model binding fails before the
        /// method runs; pedido is taken as plain text.
        /// </summary>
        [HttpGet("ValidaPedido/{empresa}/{revenda}/{pedido}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidaPedido(int empresa, int revenda, string pedido)
        {
            try
            {
                // Any value the module method returns is discarded; the outcome shows only in
                // whether it throws.
                new FatApplicationMovimentoItemModulo().ValidaPedido(empresa, revenda, pedido);
                // A 200 response therefore always carries true. A failed check reaches the client
                // as the error body from the catch below, never as false.
                return Ok(true);
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// This action and the following Exit actions each pair one request type with one result
        /// type. A change to one endpoint's contract touches only that pair and the matching module
        /// method.
        /// </summary>
        [HttpPost("ValorUnitarioExit")]
        [ProducesResponseType(200, Type = typeof(ValorUnitarioExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValorUnitarioExitResult> ValorUnitarioExit(ValorUnitarioExitRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().ValorUnitarioExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("BaseCofinsExit")]
        [ProducesResponseType(200, Type = typeof(BaseCofinsExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BaseCofinsExitResult> BaseCofinsExit(BaseCofinsExitRequest request)
        {
            try
            {
                // The result of BaseCofinsExit goes back unchanged; any rounding or validation of
                // its values happens inside the module, not here.
                return Ok(new FatApplicationMovimentoItemModulo().BaseCofinsExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("BasePisExit")]
        [ProducesResponseType(200, Type = typeof(BasePisExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BasePisExitResult> BasePisExit(BasePisExitRequest request)
        {
            try
            {
                // Mirrors the Cofins action above with its own BasePis request and result types.
                return Ok(new FatApplicationMovimentoItemModulo().BasePisExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("PctCofinsExit")]
        [ProducesResponseType(200, Type = typeof(PctCofinsExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PctCofinsExitResult> PctCofinsExit(PctCofinsExitRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().PctCofinsExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("PctPisExit")]
        [ProducesResponseType(200, Type = typeof(PctPisExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PctPisExitResult> PctPisExit(PctPisExitRequest request)
        {
            try
            {
                // Uses its own PctPis request and result types, so it is separate in contract from
                // the PctCofins action above.
                return Ok(new FatApplicationMovimentoItemModulo().PctPisExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("AliquotaIpiExit")]
        [ProducesResponseType(200, Type = typeof(AliquotaIpiExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AliquotaIpiExitResult> AliquotaIpiExit(AliquotaIpiExitRequest request)
        {
            try
            {
                // Like the other Exit actions, no input is checked in the controller; missing
                // fields reach the module as their default values unless model validation rejects
                // them first.
                return Ok(new FatApplicationMovimentoItemModulo().AliquotaIpiExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("ValBaseMajoracaoCofinsExit")]
        [ProducesResponseType(200, Type = typeof(ValBaseMajoracaoCofinsExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValBaseMajoracaoCofinsExitResult> ValBaseMajoracaoCofinsExit(ValBaseMajoracaoCofinsExitRequest request)
        {
            try
            {
                // Each request builds a fresh module, so nothing computed by an earlier Exit call
                // is kept for this one unless the client sends it back in the request.
                return Ok(new FatApplicationMovimentoItemModulo().ValBaseMajoracaoCofinsExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("ImpostoImportacaoExit")]
        [ProducesResponseType(200, Type = typeof(ImpostoImportacaoExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpostoImportacaoExitResult> ImpostoImportacaoExit(ImpostoImportacaoExitRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().ImpostoImportacaoExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// ImportacaoClick uses ImportacaoNotaItemClickRequest and ImportacaoNotaItemClickResult,
        /// whose names differ from the action name, so a search by the action name alone will not
        /// find these DTOs.
        /// </summary>
        [HttpPost("ImportacaoClick")]
        [ProducesResponseType(200, Type = typeof(ImportacaoNotaItemClickResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportacaoNotaItemClickResult> ImportacaoClick(ImportacaoNotaItemClickRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().ImportacaoClick(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("CodtributacaoItemExit")]
        [ProducesResponseType(200, Type = typeof(CodtributacaoItemExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CodtributacaoItemExitResult> CodtributacaoItemExit(CodtributacaoItemExitRequest request)
        {
            try
            {
                // The module receives the CodtributacaoItemExitRequest exactly as it was bound
                // from the body.
                return Ok(new FatApplicationMovimentoItemModulo().CodtributacaoItemExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("ValPesoLiquidoExit")]
        [ProducesResponseType(200, Type = typeof(ValPesoLiquidoExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValPesoLiquidoExitResult> ValPesoLiquidoExit(ValPesoLiquidoExitRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().ValPesoLiquidoExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// Shares PreparaAlterarInserirItemNotaEntradaRequest and its result with
        /// PreparaAlterarItemNotaEntrada. The two differ only in the module method they call, so a
        /// change to these types affects both.
        /// </summary>
        [HttpPost("PreparaInserirItemNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(PreparaAlterarInserirItemNotaEntradaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PreparaAlterarInserirItemNotaEntradaResult> PreparaInserirItemNotaEntrada(PreparaAlterarInserirItemNotaEntradaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().PreparaInserirItemNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// Insert uses POST, while the update below uses PUT with the same
        /// InsereAlteraItemNotaEntradaRequest. The route and verb, not the body, decide which
        /// module method runs.
        /// </summary>
        [HttpPost("InserirItemNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(InsereAlteraItemNotaEntradaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InsereAlteraItemNotaEntradaResult> InserirItemNotaEntrada(InsereAlteraItemNotaEntradaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().InserirItemNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        [HttpPost("PreparaAlterarItemNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(PreparaAlterarInserirItemNotaEntradaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PreparaAlterarInserirItemNotaEntradaResult> PreparaAlterarItemNotaEntrada(PreparaAlterarInserirItemNotaEntradaRequest request)
        {
            try
            {
                // Calls the module's alter preparation path with the same request type used for
                // insert preparation above.
                return Ok(new FatApplicationMovimentoItemModulo().PreparaAlterarItemNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
        /// <summary>
        /// The PUT verb and the AlterarItemNotaEntrada route select the update path; the body type
        /// is the same as in the insert action.
        /// </summary>
        [HttpPut("AlterarItemNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(InsereAlteraItemNotaEntradaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InsereAlteraItemNotaEntradaResult> AlterarItemNotaEntrada(InsereAlteraItemNotaEntradaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().AlterarItemNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }

        /// <summary>
        /// Deletion is mapped to PUT rather than DELETE, so a client sending DELETE to this route
        /// does not reach this action; the item to remove is described in the request body.
        /// </summary>
        [HttpPut("DeletaItemNotaEntrada")]
        [ProducesResponseType(200, Type = typeof(DeletaItemNotaEntradaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DeletaItemNotaEntradaResult> DeletaItemNotaEntrada(DeletaItemNotaEntradaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().DeletaItemNotaEntrada(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // As in every action here, the body of an error response is elx.Value, declared in
                // the attributes as BeltaroExceptionModel.
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
    }
}
