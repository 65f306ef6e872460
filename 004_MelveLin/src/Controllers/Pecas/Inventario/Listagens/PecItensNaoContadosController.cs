// System imports
using System;

// Framework imports
using Microsoft.AspNetCore.Mvc;

// Application imports
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Controllers.Pecas.Inventario.Listagens
{
    /// <summary>
    /// Endpoints for the inventory report of uncounted items and the filter fields it shows. Errors
    /// are turned into responses by ExceptionManager, as in the other inventory controllers.
    /// </summary>
    [Route("Pecas/Inventario/Listagens/ItensNaoContados")]
    [ApiController]
    public class PecItensNaoContadosController : ControllerBase
    {
        // Endpoints

        #region InputVisiveisItensNaoContados(int empresa, int revenda)

        /// <summary>
        /// Busca os campos visíveis do filtro para a consulta de itens não contados do inventário.
        /// </summary>
        /// <param name="empresa">Número da empresa.</param>
        /// <param name="revenda">Número da revenda.</param>
        /// <returns>Objeto com os campos de input visíveis.</returns>
        [HttpGet]
        [Route("InputVisiveisItensNaoContados/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(InputVisiveisItensNaoContadosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputVisiveisItensNaoContadosResult> InputVisiveisItensNaoContados(int empresa, int revenda)
        {
            try
            {
                // Which filter inputs are visible depends on the empresa and revenda given in the
                // route. A new module is created per call, so no state is kept between requests.
                return Ok(new PecItemInventarioModulo().InputVisiveisItensNaoContados(empresa, revenda));
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // When ExceptionManager returns no status code, 500 is sent.
                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion

        #region ImprimirRelatorio(ConsultaItensNaoContadosRequest parametros)

        /// <summary>
        /// Imprime um relatório de itens não contados.
        /// </summary>
        /// <param name="parametros">Objeto com os parâmetros de pesquisa.</param>
        /// <returns>Arquivo contendo os dados a serem impressos.</returns>
        [HttpPost]
        [Route("ImprimirRelatorio")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ImprimirRelatorioItensNaoContados(ConsultaItensNaoContadosRequest parametros)
        {
            try
            {
                // The report is built from the posted parameters for this request only, and
                // rendered inside the try block, so rendering errors become error responses.
                RelatorioPecItensNaoContadosModulo modulo = new(parametros);

                // The download name is fixed and has no timestamp, unlike the vehicle inventory
                // report. Files saved one after another therefore share the same name on the
                // client.
                return File(modulo.GeraRelatorio(), "application/pdf", "ItensNaoContados.pdf");
            }
            catch (Exception e)
            {
                ObjectResult MsgExcecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(MsgExcecao.StatusCode ?? 500, MsgExcecao.Value);
            }
        }

        #endregion
    }
}
