/*
 * Reads and updates Liberacao data through a LiberacaoModulo built on each call from the filter's
 * Empresa, Revenda, Contato and Ficha. Both actions send any exception through
 * RetornaMensagemDeErro and fall back to 500 when it reports no status.
 */
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.CRM.Compartilhado.Modulo;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/Liberacao")]
    [ApiController]
    public class LiberacaoController : ControllerBase
    {
        [HttpPost]
        [Route("ObterDadosLiberacao")]
        [SwaggerRequestExample(typeof(FiltroFichaAtendimentoModel), typeof(FiltroFichaAtendimentoModelExample))]
        public ActionResult<LiberacaoModel> ObterDadosLiberacao(FiltroFichaAtendimentoModel pFiltro)
        {
            try
            {
                // Contato and Ficha are converted to int for the constructor; an exception from
                // the cast, the construction or Obter goes to the catch below.
                return Ok(new LiberacaoModulo(pFiltro.Empresa, pFiltro.Revenda, (int)pFiltro.Contato, (int)pFiltro.Ficha).Obter());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);

            }
        }

        /// <summary>
        /// SwaggerRequestExample only supplies the sample body shown in the API docs; it does not
        /// validate input.
        /// </summary>
        [HttpPost("AtualizaDadosLiberacao")]
        [SwaggerRequestExample(typeof(AtualizaLiberacaoModel), typeof(AtualizaLiberacaoModelExample))]
        public ActionResult<string> AtualizaDadosLiberacao(AtualizaLiberacaoModel pFiltro)
        {

            try
            {
                // The outcome of Atualiza is not inspected: reaching the next line counts as
                // success, so a failure must surface as an exception to produce an error status.
                new LiberacaoModulo(pFiltro.Empresa, pFiltro.Revenda, (int)pFiltro.Contato, (int)pFiltro.Ficha).Atualiza(
                    pFiltro.DocumentacaoUsado,
                    pFiltro.Comentario,
                    pFiltro.FormaContato,
                    pFiltro.CodigoUsuario);

                // This formats to the fixed text "Liberação alterado com sucesso!", which is
                // returned as the 200 body.
                return Ok(string.Format("{0} alterado com sucesso!", "Liberação"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }

        }
    }
}
