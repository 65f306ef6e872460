using System;
using System.Collections.Generic;
using MelveLin.Application;
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// The route template comes from the constant below, so every action path here is prefixed with
    /// it, for example "Fabrica/RENNOTIA/CRM/ProcessarVendaPerdida".
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class RennotiaCrmController : ControllerBase
    {
        /// <summary>
        /// Changing this value changes the URL of every action in the controller at once.
        /// </summary>
        private const string rota = "Fabrica/RENNOTIA/CRM";

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so this module instance is not
        /// shared between requests. Any state it keeps lasts only for one call.
        /// </summary>
        private readonly RennotiaCrmVendaPerdidaModulo modulo = new RennotiaCrmVendaPerdidaModulo();

        /// <summary>
        /// <br> Data: 2023-02-06</br>
        /// <br> Ref: DTNET-14593 </br>
        /// <br> Método responsável por executar a procedure do Robo de atualizar venda perdida Rennotia </br>
        /// </summary>
        [HttpPost]
        [Route("AtualizarRoboVendaPerdida")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarRoboVendaPerdida(RennotiaCrmAtualizaRoboVendaPerdidaModel request)
        {
            try
            {
                // Whatever string the module returns is sent as the 200 body unchanged. Failures
                // are reported only through exceptions.
                return Ok(modulo.AtualizarRoboVendaPerdida(request));
            }
            catch (Exception ex)
            {
                // Every action follows this pattern: any exception, including one from request
                // binding data being null, is turned into a structured error body by the shared
                // exception manager instead of escaping the action.
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the manager's result carries no status code, 500 is used. The body is always
                // the manager's Value, so the client gets the same shape it documents with
                // ProducesResponseType.
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2023-02-06</br>
        /// <br> Ref: DTNET-14593 </br>
        /// <br> Método responsável por buscar os dados para serem enviados para CRM em arquivo Json </br>
        /// </summary>
        [HttpPost]
        [Route("ObterPropostasPorDiasSemInteracao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterPropostasPorDiasSemInteracao(RennotiaCrmVendaPerdidaModel request)
        {
            try
            {
                // The comparison operator is fixed to ">" and the same day count is passed in both
                // day arguments. When DiasSemInteracao is null, both fall back to 90. A null
                // request body throws before the module is called, and the catch turns that into
                // an error response.
                return Ok(modulo.ObterPropostasPorDiasSemInteracao(request.Empresa, request.Revenda, ">",
                    request.DiasSemInteracao ?? 90, request.DiasSemInteracao ?? 90));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2023-02-06</br>
        /// <br> Ref: DTNET-14593 </br>
        /// <br> Método responsável por processar os dados de Vendas perdidas para CRM em arquivo Json </br>
        /// </summary>
        [HttpPost]
        [Route("ProcessarVendaPerdida")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ProcessarVendaPerdida(RennotiaCrmVendaPerdidaModel request)
        {
            try
            {
                // Uses the same request model as the proposals query, but the whole object is
                // handed to the module rather than selected fields.
                return Ok(modulo.ProcessarVendaPerdida(request));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2023-06-26</br>
        /// <br> Ref: DTNET-16437 </br>
        /// <br> Método responsável por processar a proposta comercial referente ao parâmetro </br>
        /// </summary>
        [HttpPost]
        [Route("ProcessaPropostaComercial")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ProcessaPropostaComercial(RennotiaCrmVendaPerdidaModel request)
        {
            try
            {
                // Shares RennotiaCrmVendaPerdidaModel with the lost-sale actions, so a field added for
                // one flow is also bound here.
                return Ok(modulo.ProcessaPropostaComercial(request));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        #region /// Classificação Clientes RENNOTIA ///

        /// <summary>
        /// <br> Data: 2023-03-21</br>
        /// <br> Ref: DTNET-16158 </br>
        /// <br> Método responsável por obter Agendamentos Rennotia </br>
        /// </summary>
        [HttpGet]
        [Route("ObterAgendamentos")]
        [ProducesResponseType(200, Type = typeof(List<MelveLinGerAgendamentosModel<RennotiaCrmVendaPerdidaModel>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaCrmVendaPerdidaModel>>> ObterAgendamentos()
        {
            try
            {
                // The generic argument must stay in step with the declared response type.
                // Otherwise the schedule list returned would not match the documented payload.
                return Ok(modulo.ObterAgendamentos<RennotiaCrmVendaPerdidaModel>());
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }

        }

        /// <summary>
        /// <br> Data: 2023-03-21</br>
        /// <br> Ref: DTNET-16158 </br>
        /// <br> Método responsável por obter os agendamentos Rennotia</br>
        /// </summary>
        [HttpGet]
        [Route("ExecutarAgendamentoApi")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExecutarAgendamentoApi()
        {
            try
            {
                // Takes no input; everything needed to run the scheduled routine is resolved
                // inside the module.
                return Ok(modulo.ExecutarAgendamentoApi());
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }


        #endregion

        #region /// Classificação dos clientes RENNOTIA ///

        /// <summary>
        /// <br> Data: 2023-03-27</br>
        /// <br> Ref: DTNET-16171 </br>
        /// <br> Método responsável por processar as NotasFiscaisSaida para consultar se o cliente é ouro e passa para CRM </br>
        /// </summary>
        [HttpGet]
        [Route("ProcessaClassificacaoClienteRennotia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ProcessaClassificacaoClienteRennotia()
        {
            try
            {
                // The classification module is created per call, unlike the lost-sale module held
                // in the field. No instance is reused between these actions.
                return Ok(new RennotiaCrmClassificacaoClientesModulo().ProcessaClassificacaoClienteRennotia());
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2023-03-27</br>
        /// <br> Ref: DTNET-16171 </br>
        /// <br> Método responsável por buscar os clientes ouro diários se necessário retira a classificação </br>
        /// </summary>
        [HttpPut]
        [Route("AlteraClassificacaoRennotia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraClassificacaoRennotia(RennotiaCrmAlteraClassificacao request)
        {
            try
            {
                // This is the only PUT action in the controller. The request body is bound into
                // RennotiaCrmAlteraClassificacao and passed on whole.
                return Ok(new RennotiaCrmClassificacaoClientesModulo().AlteraClassificacaoRennotia(request));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }


        #endregion

        /// <summary>
        /// <br> Data: 2024-12-10</br>
        /// <br> Ref: DTNET-16171 </br>
        /// <br> Método responsável por obter visitas e exportar para CRM </br>
        /// </summary>
        [HttpPost]
        [Route("VisitasClientes")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviarVisitasClientesRENNOTIA(RennotiaParametroVisitasModel request)
        {
            try
            {
                // The action name differs from its route: clients call "VisitasClientes", not the
                // method name.
                return Ok(new RennotiaCrmClassificacaoClientesModulo().ExportarVisitasClientes(request));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2024-04-19</br>
        /// <br> Ref: DTNET-23605 </br>
        /// <br> Método responsável por obter Agendamentos Visitas Rennotia </br>
        /// </summary>
        [HttpGet]
        [Route("ObterAgendamentosVisita")]
        [ProducesResponseType(200, Type = typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel>>> ObterAgendamentosVisitas()
        {
            try
            {
                // The type argument fixes the parameter model of the returned schedules. It must
                // match the one used when saving visit schedules, or stored parameters would not
                // deserialize into this shape.
                return Ok(new RennotiaAgendaService().ObterAgendamentosVisitas<RennotiaParametroAgendamentoVisitasModel>());
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2025-04-19</br>
        /// <br> Ref: DTNET-23605 </br>
        /// <br> Método responsável por Gravar o Agendamento se o mesmo não existir no DB ou deletar o existente no DB </br>
        /// </summary>
        [HttpPost]
        [Route("GravarAgendaProcessoVisitas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarAgendaProcessoVisitas(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel> request, bool? forcarAlteracaoDoMetodo)
        {
            try
            {
                // forcarAlteracaoDoMetodo is optional and may be null; it is passed through as is.
                // The 208 response is documented with a confirmation model, so the service can ask
                // the caller to confirm before it replaces an existing schedule.
                return Ok(new RennotiaAgendaService().GravarAgendaProcessoVisitas<RennotiaParametroAgendamentoVisitasModel>(request, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }


        /// <summary>
        /// <br> Data: 2024-07-15</br>
        /// <br> Ref: DTNET-23605 </br>
        /// <br> Método responsável por obter Agendamentos Cadastro Cliente Rennotia </br>
        /// </summary>
        [HttpGet]
        [Route("ObterAgendamentosCadastroCliente")]
        [ProducesResponseType(200, Type = typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel>>> ObterAgendamentosCadastroCliente()
        {
            try
            {
                // Client registration schedules reuse the visits parameter model, so both schedule
                // kinds share one parameter shape.
                return Ok(new RennotiaAgendaService().ObterAgendamentosCadastroClientes<RennotiaParametroAgendamentoVisitasModel>());
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2025-04-19</br>
        /// <br> Ref: DTNET-23605 </br>
        /// <br> Método responsável por Gravar o Agendamento de Cadastro Cliente se o mesmo não existir no DB ou deletar o existente no DB </br>
        /// </summary>
        [HttpPost]
        [Route("GravarAgendaProcessoCadastroCliente")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarAgendaProcessoCadastroCliente(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel> request, bool? forcarAlteracaoDoMetodo)
        {
            try
            {
                // Same save-or-confirm contract as the visits schedule above, with the same
                // nullable force flag passed straight through.
                return Ok(new RennotiaAgendaService().GravarAgendaProcessoCadastroClientes<RennotiaParametroAgendamentoVisitasModel>(request, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }

        /// <summary>
        /// <br> Data: 2024-07-15</br>
        /// <br> Ref: DTNET-23605 </br>
        /// <br> Método responsável por enviar dados para o CRM Cadastrais dos clientes Rennotia </br>
        /// </summary>
        [HttpPost]
        [Route("EnviarCadastroCliente")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviarCadastroCliente(EnviaCadastroClienteRequest request)
        {
            try
            {
                // Registration data is exported through the classification module, not through a
                // module of its own.
                return Ok(new RennotiaCrmClassificacaoClientesModulo().ExportarCadastroCliente(request));
            }
            catch (Exception ex)
            {
                ObjectResult opa = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(opa.StatusCode ?? 500, opa.Value);
            }
        }
    }
}
