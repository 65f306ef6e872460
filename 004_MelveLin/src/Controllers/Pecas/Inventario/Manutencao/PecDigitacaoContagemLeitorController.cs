/*
 * Serves the scanner-based inventory count. It covers inventory and divergence status, starting,
 * continuing and closing a count, single-item lookup and update, discarding a count, and importing
 * a collector file. Actions forward route values or the JSON body to the
 * PecDigitacaoContagemLeitorModulo field. The concomitant coupon parts list is the exception and
 * goes to a new PecItemEstoqueModulo. The controller keeps no state between requests and enforces
 * no order among start, continue, update and close. Exceptions become the status and value of the
 * translated ObjectResult, or 500 when it has no status.
 */
namespace MelveLin.Controllers.Pecas.Inventario.Manutencao
{
    #region [ DiretivasPadrão ]
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.ExceptionManager;
    using MelveLin.Pecas.Modulos;
    using Microsoft.AspNetCore.Mvc;
    using System;
    using System.Collections.Generic;
    #endregion

    [ApiController]
    [Route(rota)]
    public class PecDigitacaoContagemLeitorController : ControllerBase
    {
        /// <summary>
        /// The prefix differs from the one used by PecDigitacaoContagemController. That is why both
        /// controllers can expose an AtualizarContagem route without clashing, e.g.
        /// .../DigitacaoContagemLeitor/AtualizarContagem.
        /// </summary>
        private const string rota = "Pecas/Inventario/Manutencao/DigitacaoContagemLeitor";

        /// <summary>
        /// A new instance is created for every request-scoped controller. All actions except
        /// ObterListaPecasCupomConcomitante go through it.
        /// </summary>
        private readonly PecDigitacaoContagemLeitorModulo modulo = new PecDigitacaoContagemLeitorModulo();

        /// <summary>
        /// Busca status inventario da empresa/revenda
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(PecDigitacaoContagemLeitorStatusInventarioResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterStatusInventario/{empresa}/{revenda}")]
        public ActionResult<PecDigitacaoContagemLeitorStatusInventarioResult> ObterStatusInventario(int empresa, int revenda)
        {
            try
            {
                // Both route segments bind to int. A non-numeric segment fails binding, and
                // [ApiController] answers 400 before the module is called.
                return Ok(modulo.ObterStatusInventario(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status becomes 500, the only error type declared for this endpoint.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Realiza início de inventário
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(PecDigitacaoContagemLeitorAbaDigitacaoResult))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("IniciarContagem")]
        public ActionResult<PecDigitacaoContagemLeitorAbaDigitacaoResult> IniciarContagem(PecDigitacaoContagemLeitorIniciarModel parametros)
        {
            try
            {
                // Only 200 comes from here. The 208 confirmation and 412 declared for starting a
                // count can reach the client only through the catch below.
                return Ok(modulo.IniciarContagem(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // The response status and body are both copied from the translated result. A 208
                // therefore carries whatever value that result holds, declared as the confirmation
                // model.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Realiza continuação de inventário
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(PecDigitacaoContagemLeitorAbaDigitacaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ContinuarContagem")]
        public ActionResult<PecDigitacaoContagemLeitorAbaDigitacaoResult> ContinuarContagem(PecDigitacaoContagemLeitorOrigemContagemBase parametros)
        {
            try
            {
                // Continuing takes the origin base model rather than IniciarContagem's model. No
                // 208 is declared for it, so no confirmation step is documented here.
                return Ok(modulo.ContinuarContagem(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Realiza apuração da contagem
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ApurarContagem")]
        public ActionResult<string> ApurarContagem(PecDigitacaoContagemLeitorApurarModel parametros)
        {
            try
            {
                // The module's return value becomes the 200 body. AtualizarContagem and
                // DesconsiderarContagem, by contrast, answer with no body.
                return Ok(modulo.ApurarContagem(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // The 208 declared for closing the count can only arrive here, from the status set
                // on the translated result.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Busca Item Inventário
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(PecItemInventarioDigitacaoContagemLeitorResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterItemInventario")]
        public ActionResult<PecItemInventarioDigitacaoContagemLeitorResult> ObterItemInventario(PecDigitacaoContagemLeitorItemInventarioParametrosModel parametros)
        {
            try
            {
                // The single item found by the module is returned as the body, typed as the reader
                // item result.
                return Ok(modulo.ObterItemInventario(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Atualizar a quantidade do item de inventário
        /// </summary>
        /// <param name="parametros">Modelo</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AtualizarContagem")]
        public ActionResult<string> AtualizarContagem(PecDigitacaoContagemLeitorAlteraQtdeContagem parametros)
        {
            try
            {
                // Nothing returned is used. Success is shown only by reaching Ok() without an
                // exception.
                modulo.AtualizarContagem(parametros);

                // Ok() sends 200 with an empty body, although string is the declared type.
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Desconsiderar a contagem atual 
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("DesconsiderarContagem")]
        public ActionResult<string> DesconsiderarContagem(PecDigitacaoContagemLeitorAlteraQtdeContagem parametros)
        {
            try
            {
                // This takes the same model type as AtualizarContagem. So the route called, not
                // the body's shape, decides whether the quantity is updated or the count
                // discarded.
                modulo.DesconsiderarContagem(parametros);

                // As with AtualizarContagem, success is an empty 200.
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // Only 500 is declared here. Any other status set by the translation is still
                // passed through unchanged.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Busca status divergencia contagem
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(PecStatusDivergenciaContagemLeitorResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterStatusDivergenciaContagem/{empresa}/{revenda}")]
        public ActionResult<PecStatusDivergenciaContagemLeitorResult> ObterStatusDivergenciaContagem(int empresa, int revenda)
        {
            try
            {
                // The divergence status comes from the same module as ObterStatusInventario and
                // takes the same two route values.
                return Ok(modulo.ObterStatusDivergenciaContagem(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Busca uma lista de pecas para cupom concomitante
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueCupomConcomitanteModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterListaPecasCupomConcomitante")]
        public ActionResult<List<PecItemEstoqueCupomConcomitanteModel>> ObterListaPecasCupomConcomitante(PecItemEstoqueCupomConcomitanteParametrosModel parametros)
        {
            try
            {
                // This is the one action that does not use the field. A new PecItemEstoqueModulo
                // is built for this call alone.
                return Ok(new PecItemEstoqueModulo().ObterListaPecasCupomConcomitante(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Importa o arquivo do leitor (coletor)
        /// </summary>
        /// <param name="parametros">Parâmetros</param>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<PecDigitacaoContagemLeitorArquivoColetorResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ImportarArquivoColetor")]
        public ActionResult<List<PecDigitacaoContagemLeitorArquivoColetorResult>> ImportarArquivoColetor(PecDigitacaoContagemLeitorImportarColetorParametrosModel parametros)
        {
            try
            {
                // The collector data arrives inside the JSON body model, and the module's list is
                // returned as is.
                return Ok(modulo.ImportarArquivoColetor(parametros));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // The same translation applies, so a 412 from the import keeps its status and
                // message.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
