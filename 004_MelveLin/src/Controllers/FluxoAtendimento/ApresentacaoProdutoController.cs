/*
 * Serves two POST actions on a shared ApresentacaoProdutoModulo: ObterDadosApresentacaoProduto
 * returns the module's data for a filter, and AtualizaDadosApresentacaoProduto applies an update
 * and answers with a fixed confirmation text. In both actions, any exception is turned by
 * ExceptionManager into a status code and body.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System.Collections.Generic;
using MelveLin.CRM.Compartilhado;
using MelveLin.CRM.Compartilhado.Modulo;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route(rota)]
    public class ApresentacaoProdutoController : ControllerBase
    {
        /// <summary>
        /// Must stay a const because attribute arguments such as [Route(rota)] have to be
        /// compile-time constants.
        /// </summary>
        private const string rota = "FluxoAtendimento/ApresentacaoProduto";

        ApresentacaoProdutoModulo apresentacaoProdutoModulo = new ApresentacaoProdutoModulo();

        /// <summary>
        /// With [ApiController], the filter is read from the request body, and an invalid model is
        /// answered with 400 before this method runs.
        /// </summary>
        [HttpPost]
        [Route("ObterDadosApresentacaoProduto")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ApresentacaoProdutoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ApresentacaoProdutoModel> ObterDadosApresentacaoProduto(FiltroApresentacaoProdutoModel pFiltro)
        {
            try
            {
                return Ok(apresentacaoProdutoModulo.ObterDadosApresentacaoProduto(pFiltro));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from ExceptionManager falls back to 500, while a code it does
                // set, such as 412, is returned with its Value unchanged.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [HttpPost]
        [Route("AtualizaDadosApresentacaoProduto")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaDadosApresentacaoProduto(AtualizaApresentacaoProdutoModel pFiltro)
        {
            try
            {
                // Success is signaled only by the module returning without throwing, and the
                // confirmation text below does not depend on the input.
                apresentacaoProdutoModulo.AtualizaDadosApresentacaoProduto(pFiltro);

                return Ok(string.Format("{0} alterado com sucesso!", "Apresentação do produto"));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
        

    }

}
