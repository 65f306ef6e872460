/*
 * Serves mechanic-scheduling endpoints under Oficina/Mecanico. These read a mechanic's programming
 * and its services, save programming, select services, list scheduled services, and check whether
 * scheduling is allowed on a given date. The read and write actions convert exceptions through
 * ExceptionManager.RetornaMensagemDeErro, using the mapped status code or 500. The save and select
 * actions reply with an empty 200 on success. The other actions return module data as the response
 * body.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using Newtonsoft.Json.Linq;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// This controller derives from MelveLinControllerBase instead of ControllerBase. Every action
    /// builds a fresh module per call.
    /// </summary>
    [Route("Oficina/Mecanico")]
    [ApiController]
    public class MntProgramacaoMecanicoController : MelveLinControllerBase<MntProgramacaoMecanicoController>
    {
        /// <summary>
        /// Clients reach this action through the route ObterProgramacaoMecanico; the method's own
        /// name does not affect the URL.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterProgramacaoMecanico")]
        [ProducesResponseType(200, Type = typeof(IList<MntProgramacaoMecanicoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MntProgramacaoMecanicoModel>> ObterPogramacaoMecanico(ObterPogramacaoMecanicoModel Model)
        {
            try
            {
                // The result is returned directly rather than through Ok(). ActionResult<T>
                // converts a plain value implicitly, so a successful result still goes out as a
                // 200 response with the list as its body.
                return new MntProgramacaoMecanicoModulo().ObterProgramacaoMecanicoData(Model);
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Mecanico is not in the route template, so this nullable int binds from the query string
        /// and stays null when absent. The other four values must appear in the path.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterProgramacaoMecanicoServicos/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}")]
        [ProducesResponseType(200, Type = typeof(IList<MntProgramacaoMecanicoServicesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MntProgramacaoMecanicoServicesModel>> ObterProgramacaoMecanicoServicos(int Empresa, int Revenda, int Contato, int NroSolicitacao, int? Mecanico)
        {
            try
            {
                return Ok(new MntProgramacaoMecanicoModulo().ObterProgramacaoMecanicoServicosData(Empresa, Revenda, Contato, NroSolicitacao, Mecanico));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SalvarProgramacaoMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarProgramacaoMecanico(MntProgramacaoMecanicoPostModel Model)
        {
            try
            {
                // Ok() with no value answers 200 with an empty body, even though the action is
                // typed ActionResult<string>.
                new MntProgramacaoMecanicoModulo().SalvarProgramacaoMecanico(Model);
                return Ok();
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarServicoMecanico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SelecionarServicoMecanico(MntProgramacaoMecanicoSelecionarServicosModel Model)
        {
            try
            {
                // On success this gives the same empty-body 200 response as the save action.
                new MntProgramacaoMecanicoModulo().SelecionarServicoMecanico(Model);
                return Ok();
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterServicosAgendados")]
        [ProducesResponseType(200, Type = typeof(IList<ObterServicosAgendadosResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterServicosAgendadosResponse>> ObterServicosAgendados(ObterServicosAgendadosRequest Model)
        {
            try
            {
                // The module's list is wrapped in Ok(), so the response is a 200 with the
                // scheduled services as its body.
                return Ok(new MntProgramacaoMecanicoModulo().ObterServicosAgendados(Model));
            }
            catch (System.Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// This action has no try/catch, so exceptions are not mapped by ExceptionManager here. The
        /// 412 response is declared through the HttpPostBeltaro attribute.
        /// </summary>
        [HttpPostBeltaro("VerificaAgendamentoMecanicoPermitido", 412)]
        public ActionResult<bool> VerificaAgendamentoMecanicoPermitido([FromBody] VerificaAgendamentoMecanicoPermitidoRequest request)
        {
            // With [ApiController], an empty [FromBody] payload is rejected with 400 before this
            // line runs. The four request fields are passed in this order, and the boolean answer
            // becomes the body.
            return Ok(new MntProgramacaoMecanicoModulo().AgendamentoMecanicoPermitido(request.Empresa, request.Revenda, request.Contato, request.DataAgendamento));
        }
    }
}
