/*
 * Exposes the two steps of bank-statement reconciliation as POST actions. One lists the titles
 * that can be reconciled for a request, and the other reconciles the titles it is given. Each
 * builds its own FinTituloModulo on every call, so the two share no module instance. Both map
 * exceptions to a status via RetornaMensagemDeErro, falling back to 500.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using FinBancoModulo = MelveLin.Financeiro.Compartilhado.Modulo.FinBancoModulo;

namespace MelveLin.Controllers.Financeiro.CaixaBancos
{
    public partial class ConciliacaoExtratoBancarioController
    {
        [AcceptVerbs("POST")]
        [Route("ObterTitulosParaConciliar")]
        [ProducesResponseType(200, Type = typeof(ConsultaTituloParaConciliarResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterTitulosParaConciliar(ConsultaTituloParaConciliarRequest request)
        {
            try
            {
                // The module's result is returned as the 200 body without change; any filtering
                // happens inside ObterTitulosParaConciliar.
                var resultado = new FinTituloModulo().ObterTitulosParaConciliar(request);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("RealizarConciliacaoDeTitulos")]
        [ProducesResponseType(200, Type = typeof(ConciliarTitulosResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RealizarConciliacaoDeTitulos(ConciliarTitulosRequest request)
        {
            try
            {
                // The reconciliation itself runs inside the module. This action only relays the
                // result or the mapped error.
                var resultado = new FinTituloModulo().RealizarConciliacaoDeTitulos(request);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // As in the query action, a missing status code from the error result becomes 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);

            }
        }
    }
}
