/*
 * Exposes the workshop's work-order opening operations over HTTP, with each action handing its
 * input straight to a module object and returning the result with 200. The six module instances
 * are built once in the constructor and are the only state the actions share; no action depends on
 * another having run first. Except for the four Beltaro-attributed actions, each action catches
 * any exception, lets ExceptionManager turn it into an ObjectResult, and replies with that
 * result's status code and value. Four of them (GerarOSUnica, GerarOSPorTipo,
 * ObterPrioridadeVeiculo, GeraNotaEntradaVeiculo) also write a request log on both success and
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Atributos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http.Extensions;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/CheckinOficinaMetodos")]
    [ApiController]
    public partial class AberturaOSController : MelveLinControllerBase<AberturaOSController>
    {
        /// <summary>
        /// Main module behind most opening actions: screen setup, OS generation, vehicle priority,
        /// the entry-invoice action, search, details, the km check and the promised-date lookup.
        /// </summary>
        private readonly AberturaOSModulo modulo;
        /// <summary>
        /// Used only by SelRegistroOSOrigem.
        /// </summary>
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        /// <summary>
        /// Used only by CheckParametroAgendaFord.
        /// </summary>
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        /// <summary>
        /// Used only by SelRegistroServicoOrigem.
        /// </summary>
        private readonly OfiServicoOSModulo ofiServicoModulo;
        /// <summary>
        /// Serves the read and the insert/delete of aggregated sellers;
        /// SelRegistroVendedorJaAgregado builds its own instance instead of using this one.
        /// </summary>
        private readonly OfiVendedorAgregadoModulo ofiVendedorAgregadoModulo;
        /// <summary>
        /// Backs both accessory lookups, with and without an OS number.
        /// </summary>
        private readonly OfiAcessorioVeiculoModulo moduloAcessorios;

        /// <summary>
        /// Builds every module eagerly, so each constructed controller pays for all six even when
        /// an action needs one.
        /// </summary>
        public AberturaOSController() : base()
        {
            // The explicit cast fixes which constructor overload receives the null context.
            modulo = new AberturaOSModulo((IMelveLinDbContext)null);
            ofiAtendimentoModulo = new OfiAtendimentoModulo();
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            ofiServicoModulo = new OfiServicoOSModulo();
            ofiVendedorAgregadoModulo = new OfiVendedorAgregadoModulo();
            moduloAcessorios = new OfiAcessorioVeiculoModulo();
        }

        /// <summary>
        /// The route starts with "/", so ASP.NET Core ignores the class-level
        /// "Oficina/CheckinOficinaMetodos" prefix and this action answers at that absolute path;
        /// the same holds for every other leading-slash route here.
        /// </summary>
        [HttpPostBeltaro("/Oficina/OrdemServico/AberturaOS/InicializaTela")]
        public ActionResult<InicializaTelaAberturaOsModel> InicializaTela(int empresa, int revenda, int usuario)
        {
            // No try/catch, so a module exception is not converted by ExceptionManager here.
            return Ok(modulo.InicializaTela(empresa, revenda, usuario));
        }
        /// <summary>
        /// Relative route, so the full path is Oficina/CheckinOficinaMetodos/GerarOSUnica.
        /// </summary>
        [Utils.MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [Utils.MethodGroup("Catalogo.Oficina.Oficina")]
        [Utils.MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [AcceptVerbs("POST")]
        [Route("GerarOSUnica")]
        [ProducesResponseType(typeof(AberturaOSResposta), 200)]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalServiceUnavaliable)]
        public ActionResult<AberturaOSResposta> GerarOSUnica(AberturaOSModel model)
        {
            try
            {
                // The second and third arguments are fixed here as null and false; callers of this
                // endpoint cannot change them.
                var retorno = modulo.GerarOSUnica(model, null, false);
                // Logs the full URL, the serialized request model and the serialized result, and
                // only after the module call has returned.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(model), JsonConvert.SerializeObject(retorno));
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides the status code and body; the action only forwards
                // them.
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // On failure the log gets ex.Message in place of a serialized result, so inner
                // exceptions and stack traces do not reach it.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(model), ex.Message);
                // When the ObjectResult carries no status code, the reply falls back to
                // Sys_InternalProcessingError; the same fallback is used in every catch below.
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Same flow as GerarOSUnica, but the module's GerarOSPorTipo takes only the model.
        /// </summary>
        [Utils.MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [AcceptVerbs("POST")]
        [Route("GerarOSPorTipo")]
        [ProducesResponseType(typeof(AberturaOSResposta), 200)]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalServiceUnavaliable)]
        public ActionResult<AberturaOSResposta> GerarOSPorTipo(AberturaOSModel model)
        {
            try
            {
                // Any exception here skips the success log and goes to the catch, which logs the
                // message instead.
                var retorno = modulo.GerarOSPorTipo(model);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(model), JsonConvert.SerializeObject(retorno));
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(model), ex.Message);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }
        
        /// <summary>
        /// Takes no input, so both log calls pass null as the request body.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterPrioridadeVeiculo")]
        [ProducesResponseType(typeof(ListaPrioridadeVeiculoModel), (int)HttpStatusE.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<ListaPrioridadeVeiculoModel> ObterPrioridadeVeiculo()
        {
            try
            { 
                // The result is serialized once for the log and again by Ok for the response.
                var retorno = modulo.ObterPrioridadeVeiculo();              
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(retorno));
                return Ok(retorno);
            }
            catch (Exception ex)
            { 
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Absolute route; besides OK it declares Usu_RequestDialog with a confirmation model,
        /// which can only come through the catch's ExceptionManager path.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Oficina/OrdemServico/GeraNotaEntradaVeiculo")]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusE.Usu_RequestDialog)]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<string> GeraNotaEntradaVeiculo(GeraNFEntradaVeiculoModel parametros)
        {
            try
            {
                // The module name differs from the action name: the action is
                // GeraNotaEntradaVeiculo, the module method GeraNFEntradaVeiculo.
                var ret =  modulo.GeraNFEntradaVeiculo(parametros);
                // The result is already a string, so it is logged as is rather than passed through
                // JsonConvert.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ret);
                return Ok(ret);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Search endpoint; unlike the OS-generation actions it writes no request log on either
        /// path.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Oficina/OrdemServico/AberturaOS/Procurar")]
        [ProducesResponseType(typeof(List<ProcurarAberturaOSResponse>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<List<ProcurarAberturaOSResponse>> ProcurarAberturaOS(ProcurarAberturaOSModel pFiltro)
        {
            try
            {
                // The second argument is fixed to null here.
                return Ok(modulo.ProcurarAberturaOS(pFiltro, null));
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Detail lookup at an absolute route; no request log is written.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("/Oficina/OrdemServico/AberturaOS/ObterDetalhes")]
        [ProducesResponseType(typeof(ObterDetalhesAberturaOSResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<ObterDetalhesAberturaOSResponse> ObterDetalhesAberturaOS(ObterDetalhesAberturaOSModel pFiltro)
        {
            try
            {
                // The second argument is fixed to null here, as in ProcurarAberturaOS.
                return Ok(modulo.ObterDetalhesAberturaOS(pFiltro, null));
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Despite the OS wording in its name, this action reads through the attendance module, not
        /// the OS module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroOSOrigem")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalServiceUnavaliable)]
        public ActionResult<SelRegistro> SelRegistroOSOrigem(SelRegistroOfiAtendimento pFiltro)
        {
            try
            {
                // The false flag is fixed here; the filter is passed through unchanged.
                var selRegistro = ofiAtendimentoModulo.SelRegistroOfiAtendimento(pFiltro, false);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Selection of origin services, delegated to the OS service module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroServicoOrigem")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalServiceUnavaliable)]
        public ActionResult<SelRegistro> SelRegistroServicoOrigem(SelRegistroOfiServicoOrigemRequest pFiltro)
        {
            try
            {
                // Returns whatever SelRegistro the module builds; the filter is forwarded
                // unchanged.
                var selRegistro = ofiServicoModulo.SelRegistroServicoOrigem(pFiltro);
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// All three values come from the route path; contato is a long, so an id beyond the int
        /// range still binds.
        /// </summary>
        [HttpPost("ObterVendedoresAgregadosOs/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(List<Agregados>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<List<Agregados>> ObterVendedoresAgregadosOs(int empresa, int revenda, long contato)
        {
            try
            {
                // The list comes back unchanged; an empty list still yields 200.
                return Ok(ofiVendedorAgregadoModulo.ObterVendedoresAgregadosOs(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Reads through a static method of the billing seller module and passes it the workshop
        /// aggregation module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedorJaAgregado")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<SelRegistro> SelRegistroVendedorJaAgregado(SelRegistroVendedorJaAgregadoModel request)
        {
            try
            {
                // A new OfiVendedorAgregadoModulo is created for this call rather than reusing the
                // field, and the true flag is fixed here.
                var selRegistro = FatVendedorModulo.SelRegistroVendedorJaAgregado(request, true, new OfiVendedorAgregadoModulo());
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// The body is bound explicitly with FromBody; one request both inserts and deletes
        /// aggregated sellers.
        /// </summary>
        [HttpPost("InsereDeletaSelRegistroVendedoresAgregados")]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusE.Usu_PreCondition)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<string> InsereDeletaSelRegistroVendedoresAgregados([FromBody] AtualizaVendedoresAgregados request)
        {
            try
            {
                // The second argument is fixed to null here; the module's string result is
                // returned with 200.
                return Ok(ofiVendedorAgregadoModulo.InsereDeletaSelRegistroVendedoresAgregados(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Accessory list when no OS number exists yet; only company and dealer come from the path.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterAcessoriosVeiculosSemOs/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<AcessoriosVeiculosModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<List<AcessoriosVeiculosModel>> ObterAcessoriosVeiculosSemOs(int empresa, int revenda)
        {
            try
            {
                // Delegates to the accessory module with the two route values.
                return Ok(moduloAcessorios.ObterAcessoriosVeiculosSemOs(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// Same lookup as ObterAcessoriosVeiculosSemOs, narrowed by the OS number taken from the
        /// path.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterAcessoriosVeiculos/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(typeof(List<AcessoriosVeiculosModel>), (int)HttpStatusE.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusE.Sys_InternalProcessingError)]
        public ActionResult<List<AcessoriosVeiculosModel>> ObterAcessoriosVeiculos(int empresa, int revenda, int nroOs)
        {
            try
            {
                // Results from the accessory module are returned unchanged.
                return Ok(moduloAcessorios.ObterAcessoriosVeiculos(empresa, revenda, nroOs));
            }
            catch (Exception ex)
            {
                ObjectResult retornoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoException.StatusCode ?? (int)HttpStatusE.Sys_InternalProcessingError, retornoException.Value);
            }
        }

        /// <summary>
        /// These HttpGetBeltaro actions have no try/catch, so any exception from the module is left
        /// to whatever handling the attribute or pipeline provides, and no request log is written.
        /// </summary>
        [HttpGetBeltaro("CheckParametroAgendaFord/{empresa}/{revenda}", (int)HttpStatusE.Usu_PreCondition, (int)HttpStatusE.Sys_InternalServiceUnavaliable)]
        public ActionResult<bool> CheckParametroAgendaFord(int empresa, int revenda)
        {
            // The third argument is fixed to null here.
            return Ok(ofiOrdemServicoModulo.CheckParametroAgendaFord(empresa, revenda, null));
        }

        /// <summary>
        /// The mileage arrives as a route string, so parsing and validation of the number are left
        /// to the module.
        /// </summary>
        [HttpGetBeltaro("CheckCampoKMGerarOS/{kilometragem}", (int)HttpStatusE.Usu_PreCondition, (int)HttpStatusE.Sys_InternalServiceUnavaliable)]
        public ActionResult<string> CheckCampoKMGerarOS(string kilometragem)
        {
            // Returns the module's string response as is.
            return Ok(modulo.CheckCampoKMGerarOS(kilometragem));
        }
        /// <summary>
        /// The route ignores the controller prefix because it starts with "/"; the priority is an
        /// int path segment, so a non-numeric value does not bind as an int.
        /// </summary>
        [HttpGetBeltaro("/Oficina/OrdemServico/AberturaOS/BuscaDataPrometida/{prioridade}")]
        public ActionResult<DateTime> BuscaDataPrometida(int prioridade)
        {
            // The promised date depends only on the priority passed in.
            return Ok(modulo.BuscaDataPrometida(prioridade));
        }
    }
}
