/*
 * Exposes two POST actions at FluxoAtendimento/PrevisaoEmplacamento, one to read and one to update
 * the registration-forecast data of an attendance record. Both build a PrevisaoEmplacamentoModulo
 * from the Empresa, Revenda, Contato and Ficha in the request body, then either read through Obter
 * or write through Atualiza. Any exception becomes a 400 carrying only the exception message.
 * Swagger request examples are attached to both actions.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/PrevisaoEmplacamento")]
    [ApiController]
    public class PrevisaoEmplacamentoController : ControllerBase
    {
        private const string rota = "FluxoAtendimento/PrevisaoEmplacamento";

        #region PUBLIC

        /// <summary>
        /// Retorna os dados de Previsão de Emplacamento
        /// </summary>
        [HttpPost]
        [Route("ObterDadosPrevisaoEmplacamento")]
        [SwaggerRequestExample(typeof(FiltroFichaAtendimentoModel), typeof(FiltroFichaAtendimentoModelExample))]        
        public ActionResult<PrevisaoEmplacamentoModel> ObterDadosPrevisaoEmplacamento(FiltroFichaAtendimentoModel pFiltro)
        {
            try
            {
                // The module is keyed by the four identifiers from the body and receives null as
                // its fifth argument; it lives only for this request.
                PrevisaoEmplacamentoModulo PrevisaoModulo = new PrevisaoEmplacamentoModulo(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Ficha, null);
                // Obter is called with false, and the model it returns goes back unchanged in the
                // 200 response.
                PrevisaoEmplacamentoModel PrevisaoEmplacamentoModel = PrevisaoModulo.Obter(false);

                return Ok(PrevisaoEmplacamentoModel);
            }
            catch (Exception ex)
            {
                // All failures, whatever their type, become 400 with the message text.
                return (BadRequest(ex.Message));
            }
        }

        /// <summary>
        /// Atualiza os dados de Previsão de Emplacamento
        /// </summary>
        [HttpPost]
        [Route("AtualizaDadosPrevisaoEmplacamento")]
        [SwaggerRequestExample(typeof(AtualizaPrevisaoEmplacamentoModel), typeof(AtualizaPrevisaoEmplacamentoModelExample))]        
        public ActionResult<string> AtualizaDadosPrevisaoEmplacamento(AtualizaPrevisaoEmplacamentoModel pFiltro)
        {
            try
            {
                PrevisaoEmplacamentoModulo PrevisaoModulo = new PrevisaoEmplacamentoModulo(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Ficha, null);
                // Operacao, DataOperacao, FormaContato and CodigoUsuario are passed positionally,
                // with null last. Atualiza's result is not used, so success means only that no
                // exception was thrown.
                PrevisaoModulo.Atualiza(pFiltro.Operacao, pFiltro.DataOperacao, pFiltro.FormaContato, pFiltro.CodigoUsuario, null);                
                
                // Formats to "Previsão de emplacamento alterado com sucesso!", a fixed text that
                // does not depend on the data that was changed.
                return Ok(string.Format("{0} alterado com sucesso!", "Previsão de emplacamento"));
            }
            catch (Exception ex)
            {
                // An update that fails returns 400 with ex.Message, the same as the read action.
                return (BadRequest(ex.Message));
            }
        }
        #endregion
    }
}
