/*
 * Exposes HTTP endpoints under Oficina/OrdemServico/MntOrdemServico/MntServicoOS for maintaining
 * the services of a work order: initializing the maintenance screen, saving changes, cancelling a
 * service, and feeding lookup and radio-button lists. Each action passes its input to a module and
 * wraps what the module returns in a 200 response. Initialization, save, cancel and both
 * radio-button lists go through the shared MntServicoOSModulo field. The mechanic, service-type
 * and tax-code lookups each build a new module of their own per call. Every action catches any
 * exception and hands it to ExceptionManager, whose ObjectResult supplies the status and body sent
 * back.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route("Oficina/OrdemServico/MntOrdemServico/MntServicoOS")]
    [ApiController]
    public class MntServicoOSController : ControllerBase
    {
        /// <summary>
        /// Built once per controller instance, and ASP.NET Core by default creates a controller per
        /// request, so each request works with its own module object.
        /// </summary>
        private readonly MntServicoOSModulo modulo = new MntServicoOSModulo();

        [HttpPost]
        [Route("InicializaManutencaoServicosOS")]
        [ProducesResponseType(typeof(InicializaMntServicoOsResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InicializaMntServicoOsResult> InicializaManutencaoServicoOS([FromBody] InicializaMntServicoOSRequest request)
        {
            try
            {
                return Ok(modulo.InicializaManutencaoServicoOS(request));
            }
            catch (Exception ex)
            {
                // ExceptionManager decides the status code and body for the error, such as 412
                // with a message or 500 with a BeltaroExceptionModel.
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the ObjectResult carries no status code, the response falls back to 500;
                // every action below repeats this same fallback.
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpPost]
        [Route("GravaAlteracaoServicoOS")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravaAlteracaoServicoOS(RealizaAlteracaoServicoOSRequest request)
        {
            try
            {
                // The module's string becomes the 200 body; a failed save reaches the caller only
                // through the exception path.
                return Ok(modulo.GravaAlteracaoServicoOS(request));
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpPost]
        [Route("CancelaServicoOS")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CancelaServicoOS(RealizaAlteracaoServicoOSRequest request)
        {
            try
            {
                // Uses the same request type as GravaAlteracaoServicoOS, so only the route and the
                // module method called tell a cancellation apart from a save.
                return Ok(modulo.CancelaServicoOS(request));
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroMecanico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroMecanico(OfiMecanicoSelRegistro request)
        {
            try
            {               
                // The second argument is fixed at 2 for every call from this endpoint, whatever
                // the request holds.
                return Ok(new OfiMecanicoModulo().SelRegistroOfiMecanico(request, 2));
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroTipoServico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoServico(OfiTipoServicoClienteSelRegistro filtro)
        {
            try
            {
                return Ok(new OfiTipoServicoModulo().SelRegistroTipoServico(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpGet]
        [Route("SelRegistroCodigoTributacao/{empresa}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao(int empresa)
        {
            try
            {
                // empresa comes from the URL path; a non-numeric segment fails binding, and under
                // [ApiController] that is answered with 400 before this body runs.
                var sel = new GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(false, empresa);
                // The module hands back the lookup object itself, and execute() is run on it
                // before Ok, so the response is serialized after that call; the other lookups get
                // a finished result straight from their module.
                sel.execute();
                return Ok(sel);
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpGet]
        [Route("RetornaRadioButtonSituacaoServico")]
        [ProducesResponseType(typeof(List<RadioButtonSituacaoServicoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RadioButtonSituacaoServicoModel>> RetornaRadioButtonSituacaoServico()
        {
            try
            {
                // A parameterless GET, so the options offered for service situation come entirely
                // from the module and are changed there.
                return Ok(modulo.RetornaRadioButtonSituacaoServico());
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpGet]
        [Route("RetornaRadioButtonTipoServico")]
        [ProducesResponseType(typeof(List<RadioButtonTipoServicoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RadioButtonTipoServicoModel>> RetornaRadioButtonTipoServico()
        {
            try
            {
                return Ok(modulo.RetornaRadioButtonTipoServico());
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }
    }
}
