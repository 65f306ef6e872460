/*
 * Exposes HTTP endpoints under Faa/ConsultaProposta. Each action passes its bound request, or its
 * route values, to a module call and wraps the result in an ActionResult. Lookup actions return
 * filter and drop-down data, ProcurarPropostas runs the search, and the comment and LGPD actions
 * read and write data keyed by empresa, revenda and proposta. The controller keeps no state
 * between requests: each action either creates a new module object or calls a static method.
 * Exceptions from module calls are caught and turned into a status code and body by
 * ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Base;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO;
using System.Diagnostics.CodeAnalysis;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// [ApiController] makes ASP.NET Core bind complex parameters from the request body and reply
    /// with 400 on invalid model state before an action runs, so binding failures never reach the
    /// catch blocks below.
    /// </summary>
    [Route("Faa/ConsultaProposta")]
    [ApiController]

    public class ConsultaPropostaGeralController : ControllerBase
    {
        #region Telas Proposta Geral
        /// <summary>
        /// Returns whatever PropostaGeralModulo reports for the request; the controller adds no
        /// checks or shaping of its own.
        /// </summary>
        [HttpPost("ObterInputVisiveisConsultaProposta")]
        [ProducesResponseType(200, Type = typeof(ObterInputVisiveisModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterInputVisiveisModel> ObterInputVisiveisConsultaProposta(ObterInputVisiveisConsultaPropostaRequest request)
        {
            try
            {
                return Ok(new PropostaGeralModulo().ObterInputVisiveisConsultaProposta(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // RetornaMensagemDeErro yields a result whose StatusCode may be null;
                // GetValueOrDefault(500) turns a missing code into 500, and the result's Value
                // becomes the response body either way.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                // Static call, so no module instance is created; the literal 2 is passed through
                // unchanged and is fixed for every caller.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 2));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        [HttpPost("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(FatVendedorModulo pFiltro)
        {
            try
            {
                // The body is bound to a FatVendedorModulo object, which is then passed to
                // FatVendedorModulo's own static SelRegistroVendedor with the fixed arguments 2
                // and false.
                return Ok(FatVendedorModulo.SelRegistroVendedor(pFiltro, 2, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }    
        [HttpPost("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroEmpresaRevendaUsuarioRequest pFiltro)
        {
            try
            {
                // The arguments 93450, true and 1 are constants in this call, so a client cannot
                // change them through the request.
                return Ok(new GerRevendaModulo().SelRegistroBuscaEmpresaRevendaUsuario(pFiltro, 93450, true, 1));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Parameterless GET; the list comes entirely from PropostaGeralModulo, so its contents can
        /// only change there.
        /// </summary>
        [HttpGet("ConsultaTipoVenda")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaPropostaDropDown>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaPropostaDropDown>> ConsultaTipoVenda()
        {
            try
            {
                return Ok(new PropostaGeralModulo().ConsultaTipoVenda());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Same pattern as ConsultaTipoVenda, with a different list source in the module.
        /// </summary>
        [HttpGet("ConsultaNovoUsado")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaPropostaDropDown>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaPropostaDropDown>> ConsultaNovoUsado()
        {
            try
            {
                return Ok(new PropostaGeralModulo().ConsultaNovoUsado());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpGet("ConsultaTipoProposta")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaPropostaDropDown>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaPropostaDropDown>> ConsultaTipoProposta()
        {
            try
            {
                return Ok(new PropostaGeralModulo().ConsultaTipoProposta());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost("SelRegistroSegmento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSegmento(SelRegistroSegmentoRequest pFiltro)
        {
            try
            {
                // The second argument is always true here; only pFiltro comes from the client.
                return Ok(new FatSegmentoModulo().SelRegistroSegmento(pFiltro, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost("SelRegistroVeiSituacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiSituacao(SelRegistroVeiSituacaoRequest pFiltro)
        {
            try
            {
                // VeiSituacaoModulo is constructed with null as its constructor argument on every
                // call.
                return Ok(new VeiSituacaoModulo(null).SelRegistroVeiSituacao(pFiltro, true));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost("ProcurarPropostas")]
        [ProducesResponseType(200, Type = typeof(ProcurarPropostasResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ProcurarPropostasResult> ProcurarPropostas(ProcurarPropostasRequest pFiltro)
        {
            try
            {
                // The filter goes through as bound; any paging, limits or handling of an empty
                // filter are decided inside PropostaGeralModulo, since this action applies none.
                return Ok(new PropostaGeralModulo().ProcurarPropostas(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// Although this action only reads, it is mapped as POST with its three keys in the path;
        /// for example, a POST to RetornaComentarioProposta/1/2/300 passes empresa 1, revenda 2 and
        /// proposta 300, and a non-integer segment is rejected with 400 before the action runs.
        /// </summary>
        [HttpPost("RetornaComentarioProposta/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(ComentarioPropostaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ComentarioPropostaModel> RetornaComentarioProposta(int empresa, int revenda, int proposta)
        {
            try
            {
                return Ok(new PropostaGeralModulo().RetornaComentarioProposta(empresa, revenda, proposta));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost("AlteraComentarioProposta")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraComentarioProposta(ComentarioPropostaModel pFiltro)
        {
            try
            {
                // Any return value from the module is discarded; success means only that this call
                // finished without throwing.
                new PropostaGeralModulo().AlteraComentarioProposta(pFiltro);
                // The reply is a fixed confirmation text built by string.Format, not the saved
                // comment.
                return Ok(string.Format("{0} alterado com sucesso!", "Comentário da Proposta"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// The route name BuscarComunicacaoLGPD differs from the method name BuscarComunLGPD, and
        /// clients must use the route; all four keys are integers taken from the path.
        /// </summary>
        [HttpGet("BuscarComunicacaoLGPD/{empresa}/{revenda}/{proposta}/{codCliente}")]
        [ProducesResponseType(200, Type = typeof(PropFatClienteLGPDModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PropFatClienteLGPDModel> BuscarComunLGPD(int empresa, int revenda, int proposta, int codCliente)
        {
            try
            {
                return Ok(new PropostaGeralModulo().BuscaDadosLGPD(empresa, revenda, proposta, codCliente));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost("GravarComunicacaoLGPD")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarComunLGPD(PropFatClienteLGPDModel lgpd)
        {
            try
            {
                // Like AlteraComentarioProposta, success is signalled only by the absence of an
                // exception, and the body is fixed text rather than the stored record.
                new PropostaGeralModulo().GravarComunLGPD(lgpd);
                return Ok(string.Format("{0} alterado com sucesso!", " Aceite LGPD"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        #endregion

    }
}
