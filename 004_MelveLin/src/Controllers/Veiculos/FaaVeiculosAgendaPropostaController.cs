/*
 * Exposes two scheduling routes for vehicle sale proposals, one reading and one saving agenda
 * configurations. Each call creates a new agenda service. Errors in either action go through the
 * shared error mapper, which supplies the status code, or 500 when it has none.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.VeiculoCompartilhado.Service;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculo.Faa/FaaProposta")]
    [ApiController]
    public class FaaVeiculosAgendaPropostaController : MelveLinControllerBase<FaaVeiculosAgendaPropostaController>
    {
        private const string rota = "Veiculo.Faa/FaaProposta";

        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosVeiVendaProposta")]
        [ProducesResponseType(200, Type = typeof(List<MelveLinGerAgendamentosModel<PropostasAgendaParametroModel>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLinGerAgendamentosModel<PropostasAgendaParametroModel>>> ObterAgendamentosVeiVendaProposta()
        {
            try
            {
                // The read is typed with PropostasAgendaParametroModel, while the save below takes
                // a payload typed with ProcurarPropostasRequest, so the two actions do not share
                // one model type.
                return Ok(new VeiculoAgendaService().ObterAgendamentos<PropostasAgendaParametroModel>());
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravarAgendamentosVeiVendaProposta")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarAgendamentosVeiVendaProposta(MelveLinGerAgendamentosModel<ProcurarPropostasRequest> request, bool? forcarAlteracaoDoMetodo)
        {
            try
            {
                // The nullable flag reaches the service unchanged, so a missing value arrives as
                // null. Besides the plain success string, a 208 carrying a confirmation-dialog
                // model is declared as a possible response.
                return Ok(new VeiculoAgendaService().GravaConfiguracaoAgendamento(request, forcarAlteracaoDoMetodo));
            }
            catch (Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
    }

}
