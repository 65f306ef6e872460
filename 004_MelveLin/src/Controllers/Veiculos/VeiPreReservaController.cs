/*
 * Serves pre-reservation screens over HTTP under Veiculos/VeiPreReserva: creating, updating,
 * changing situation or status of, cancelling and querying pre-reservations, plus lookups through
 * GerUsuario, VeiModeloModulo, VeiCorModulo, VeiCombustivelModulo and VeiVeiculoModulo that those
 * screens draw on. Each action makes one module call inside a try/catch and returns its result
 * with 200. Any exception is turned into a status code and body by
 * ExceptionManager.RetornaMensagemDeErro, with 500 when no code is set. Some actions use the two
 * module instances held in fields, while others construct a fresh module for their single call, so
 * no state carries between actions through the controller.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// [controller] resolves to the class name without the Controller suffix, giving routes such as
    /// Veiculos/VeiPreReserva/CadastrarPreReserva.
    /// </summary>
    [Route("Veiculos/[controller]")]
    [ApiController]
    public class VeiPreReservaController : ControllerBase
    {
        /// <summary>
        /// These two modules serve the write actions and the vehicle lookup; the later read and
        /// selection actions build their own module objects instead.
        /// </summary>
        private readonly VeiPreReservaModulo veiReserva = new VeiPreReservaModulo();
        private readonly VeiVeiculoModulo veiVeiculo = new VeiVeiculoModulo();

        /// <summary>
        /// The non-generic ActionResult leaves the response type known only from the
        /// ProducesResponseType attributes; the 400 listed here can only come from the exception
        /// mapper, since no action in this class sets 400 itself.
        /// </summary>
        [HttpPost("CadastrarPreReserva")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CadastrarPreReserva(VeiPreReservaModel model)
        {
            try
            {
                return Ok(veiReserva.CadastrarVeiPreReserva(model));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// The update arrives as POST with a full VeiPreReservaModel, the same type used for
        /// creation, and the module decides which record it targets.
        /// </summary>
        [HttpPost("AtualizarPreReserva")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarPreReserva(VeiPreReservaModel model)
        {
            try
            {
                return Ok(veiReserva.AtualizarVeiPreReserva(model));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// ModificarSituacaoPreReserva, ModificarStatusPreReserva and CancelarPorPeriodo all bind
        /// the same ModificaVeiPreReservaRequest; which fields each one uses is set by the module
        /// method it calls, not here.
        /// </summary>
        [HttpPost("ModificarSituacaoPreReserva")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ModificarPreReserva(ModificaVeiPreReservaRequest request)
        {
            try
            {
                return Ok(veiReserva.ModificarSituacaoVeiPreReserva(request));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        [HttpPost("ModificarStatusPreReserva")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ModificarStatusPreReserva(ModificaVeiPreReservaRequest request)
        {
            try
            {
                return Ok(veiReserva.ModificarStatusVeiPreReserva(request));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// The route name and the module method differ: CancelarPorPeriodo calls
        /// CancelarReservaEpre, so trace that method when following this endpoint.
        /// </summary>
        [HttpPost("CancelarPorPeriodo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelarPorPeriodo(ModificaVeiPreReservaRequest request)
        {
            try
            {
                return Ok(veiReserva.CancelarReservaEpre(request));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// Both keys come from the path, e.g. GET Veiculos/VeiPreReserva/ObterVeiculo/1/XYZ passes
        /// empresa 1 and veiculo "XYZ" to BuscaDadosVeiculo; veiculo stays a string and is not
        /// parsed.
        /// </summary>
        [HttpGet("ObterVeiculo/{empresa}/{veiculo}")]
        [ProducesResponseType(200, Type = typeof(VeiculoModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiculoModel> ObterVeiculos(int empresa, string veiculo)
        {
            try
            {
                return Ok(veiVeiculo.BuscaDadosVeiculo(empresa, veiculo));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// A GerUsuario is created for each call, and the request body is passed as the filter with
        /// false as the second argument; the result is a single SelRegistro rather than a list.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroPreReservaVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPreReservaVendedor(SelRegistroPreReservaVendedorRequest pFiltro)
        {
            try
            {
                return Ok(new GerUsuario().SelRegistroPreReservaVendedor(pFiltro, false));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// The body is bound as a VeiModeloModulo and handed as the filter to a new
        /// VeiModeloModulo, with false, an empty string and three more false values fixed for the
        /// remaining arguments of SelRegistroVeiModelo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroPreReservaModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPreReservaModelo(VeiModeloModulo pFiltro)
        {
            try
            {
                return Ok(new VeiModeloModulo().SelRegistroVeiModelo(pFiltro, false, "", false, false, false));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// Filters pre-reservations by the request in the body and returns a list of
        /// VeiPreReservaResult, using a fresh VeiPreReservaModulo rather than the veiReserva field.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterPreReservaVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<VeiPreReservaResult>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiPreReservaResult>> ObterPreReservaVeiculos(ObterPreReservarRequest pFiltro)
        {
            try
            {
                return Ok(new VeiPreReservaModulo().ObterPreReserva(pFiltro));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// Takes no parameters at all, so any narrowing of the returned list happens inside
        /// ObterListaVeiPreReserva.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ListaRegistrosVeiPreReserva")]
        [ProducesResponseType(200, Type = typeof(List<VeiPreReservaCompletoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiPreReservaCompletoModel>> ListaRegistrosVeiPreReserva()
        {
            try
            {
                return Ok(new VeiPreReservaModulo().ObterListaVeiPreReserva());
            }
            catch (Exception ex)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// Single-record lookup keyed by the VeiPreReservaBaseModel in the body, returning the
        /// fuller VeiPreReservaCompletoModel.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistroVeiPreReserva")]
        [ProducesResponseType(200, Type = typeof(VeiPreReservaCompletoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPreReservaCompletoModel> ObtemRegistroVeiPreReserva(VeiPreReservaBaseModel Identificador)
        {
            try
            {
                return Ok(new VeiPreReservaModulo().ObterRegistroVeiPreReserva(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// [HttpPost] with [Route] works the same as the AcceptVerbs("POST") form above; the bound
        /// VeiCorModulo is the filter, and false, false, true are passed to SelRegistroVeiCor on
        /// every call.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVeiCor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCor(VeiCorModulo pFiltro)
        {
            try
            {
                return Ok(new VeiCorModulo().SelRegistroVeiCor(pFiltro, false, false, true));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// The parameter named modulo is the request body used as the filter, not a field of this
        /// class; the call adds the fixed values 1 and false.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCombustivel(VeiCombustivelModulo modulo)
        {
            try
            {
                return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(modulo, 1, false));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        /// <summary>
        /// telaConsulta binds from the URL segment as a bool, so .../InicializaTelaPreReserva/true
        /// or /false selects what the module builds, and text that is not a bool fails model
        /// binding.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("InicializaTelaPreReserva/{telaConsulta}")]
        [ProducesResponseType(200, Type = typeof(InializaTelaPreReservaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InializaTelaPreReservaModel> InicializaTelaPreReserva(bool telaConsulta)
        {
            try
            {
                return Ok(new VeiPreReservaModulo().InicializaTelaPreReserva(telaConsulta));
            }
            catch (Exception e)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
    }
}
