/*
 * Exposes two POST endpoints that each pass the request model to a module, put the returned string
 * in a result's Descricao and answer 200. On any exception, both map the error through the shared
 * ExceptionManager handler into that same result type and answer 400.
 */
using MelveLin;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// Action routes are appended to this prefix, so the header endpoint answers at
    /// NotasDespesas/AdicionarNotaDespesa/CadastrarMovimentoCapa.
    /// </summary>
    [Route("NotasDespesas/AdicionarNotaDespesa")]
    [ApiController]
    public class NotasDespesasController : ControllerBase
    {
        /// <summary>
        /// Both modules are created with the controller instance, and each is used only by its own
        /// action.
        /// </summary>
        private FatMovimentoCapaModulo fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
        private FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo();

        [MethodGroup("Catalogo.OutrasApis.Faturamento")]
        [AcceptVerbs("POST")]
        [Route("CadastrarMovimentoCapa")]
        [ProducesResponseType(200, Type = typeof(NotasDespesasCapaResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult PostMovimentoCapa(NotasDespesasCapaModel notasDespesasCapaModel)
        {
            NotasDespesasCapaResult result = new NotasDespesasCapaResult();

            try
            {
                // On success only Descricao is set, and Status keeps whatever value the result
                // type starts with.
                result.Descricao = fatMovimentoCapaModulo.NovoMovimentoCapa(notasDespesasCapaModel);

                return this.Ok(result);
            }
            catch (Exception ex)
            {
                // The cast requires the handler's result to be an ObjectResult.
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // A handler status of 500 gives Status "500" while the response itself is still
                // 400. A missing status gives "400".
                result.Status = error.StatusCode.GetValueOrDefault(400).ToString();
                result.Descricao = error.Value.ToString();

                return this.BadRequest(result);
            }
        }

        [MethodGroup("Catalogo.OutrasApis.Faturamento")]
        [AcceptVerbs("POST")]
        [Route("CadastrarMovimentoDescLivre")]
        [ProducesResponseType(200, Type = typeof(NotasDespesasDescLivreResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult PostMovimentoDescLivre(NotasDespesasDescLivreModel notasDespesasDescLivreModel)
        {
            NotasDespesasDescLivreResult result = new NotasDespesasDescLivreResult();

            try
            {
                result.Descricao = fatMovimentoDescLivreModulo.NovoMovimentoDescLivre(notasDespesasDescLivreModel);

                return this.Ok(result);
            }
            catch (Exception ex)
            {
                // This uses the same error mapping as the header endpoint: the handler's code goes
                // into Status, and the HTTP answer is always 400.
                ObjectResult error = (ObjectResult)ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                result.Status = error.StatusCode.GetValueOrDefault(400).ToString();
                result.Descricao = error.Value.ToString();

                return this.BadRequest(result);
            }
        }
    }
}
