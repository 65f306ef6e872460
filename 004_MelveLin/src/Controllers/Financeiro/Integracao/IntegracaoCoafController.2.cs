/*
 * Drives the COAF communication workflow. It reads and saves COAF parameters, lists history,
 * occurrences and movements, cancels lots, imports a PEP file, generates the XML, and offers
 * picker lists of enquadramentos and movement origins. Every action is a thin pass-through to one
 * IntegracaoCoafModulo created with the controller, so all rules and data access live there.
 * Errors share one path: the exception manager turns the exception into an ObjectResult, whose
 * status and body are returned, with 500 when it has no status. Save actions answer with a fixed
 * message once the module returns without throwing.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Integracao.Coaf.Comunicacao.Envio;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Integracao
{
    public partial class IntegracaoCoafController
    {
        /// <summary>
        /// One module instance per controller instance; the actions never replace it.
        /// </summary>
        private readonly IntegracaoCoafModulo _modulo = new IntegracaoCoafModulo();

        [HttpGet]
        [Route("ObterParametrosCoaf/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ParametrosCoafModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosCoafModel> ObterParametrosCoaf(int empresa, int revenda)
        {
            try
            {
                // The third argument is passed as null; ObterEnquadramentosCadastrados calls its
                // module method the same way.
                return Ok(_modulo.ObterParametrosCoaf(empresa, revenda, null));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode ?? 500 keeps the manager's status when it set one, for example 412,
                // and falls back to 500 otherwise. Every action below repeats this mapping.
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("SalvarParametrosCoaf")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosCoafModel> SalvarParametrosCoaf(ParametrosCoafModel model)
        {
            try
            {
                // The success text is fixed and is returned only when the save completes without
                // an exception; nothing from the saved model is echoed back.
                _modulo.SalvarParametrosCoaf(model);
                return Ok("Os parametros Coaf foram atualizados com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("ObterHistoricoCoaf")]
        [ProducesResponseType(200, Type = typeof(ConsultaCoafResultadoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaCoafResultadoModel> ObterHistoricoCoaf(ConsultaCoafModel filtro)
        {
            try
            {
                // POST is used because the filter travels in the body. The result object is passed
                // through exactly as the module builds it.
                return Ok(_modulo.ObterHistoricoCoaf(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("CancelarLoteCoaf")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarLoteCoaf(CoafCancelamentoRequest model)
        {
            try
            {
                // The returned text comes from the module rather than being fixed here as in the
                // save actions.
                return Ok(_modulo.CancelarLoteComunicacao(model));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }

        }

        [HttpGet]
        [Route("ObterOcorrenciasPorLote/{empresa}/{revenda}/{lote}")]
        [ProducesResponseType(200, Type = typeof(List<OcorrenciasLoteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OcorrenciasLoteModel>> ObterOcorrenciasPorLote(int empresa, int revenda, long lote)
        {
            try
            {
                // Occurrences are scoped to company, dealership and lot, all taken from the route;
                // the lot is a long.
                return Ok(_modulo.ObterOcorrenciasPorLote(empresa, revenda, lote));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("ImportarArquivoPEP")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportarArquivoPEP(ImportarArquivoPepModel model)
        {
            try
            {
                // The import result string is produced by the module and returned as is.
                return Ok(_modulo.ImportarArquivoPEP(model));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpGet]
        [Route("SelRegistroEnquadramentosCoaf")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEnquadramentosCoaf()
        {
            try
            {
                // The picker object is returned as the module produced it; no execute() call is
                // made here.
                return Ok(_modulo.SelRegistroEnquadramentosCoafModulo());
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("SalvarComunicacaoCoaf")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarComunicacaoCoaf(SalvarComunicacaoCoafModel model)
        {
            try
            {
                _modulo.SalvarComunicacaoCoaf(model);
                // Follows the same fixed-message rule as SalvarParametrosCoaf: the text is sent
                // only after a save that did not throw.
                return Ok("Os movimentos do Coaf foram atualizados com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        /// <summary>
        /// The verb and template share one attribute here, with the same effect as the separate
        /// [HttpGet] and [Route] used by other actions.
        /// </summary>
        [HttpGet("SelRegistroOrigemMovimentoCoaf/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigemMovimentoCoaf(int empresa, int revenda)
        {
            try
            {
                // Movement origins are listed per company and dealership.
                return Ok(_modulo.SelRegistroOrigemMovimentoCoaf(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        /// <summary>
        /// [AllowAnonymous] lets this action run without an authenticated user, even when
        /// authorization is required elsewhere on the controller.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("GerarXmlCoaf")]
        [ProducesResponseType(200, Type = typeof(FinGerarXmlResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinGerarXmlResponse> GerarXmlCoaf([FromBody] DTO.Requests.Financeiro.Integracao.Coaf.DadosGerarXmlCoafRequest request)
        {
            try
            {
                // The XML generation request comes from the body, and the module's
                // FinGerarXmlResponse is returned unchanged.
                return Ok(_modulo.GerarXmlCoaf(request));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost("ObterMovimentacoesComunicacaoClientesCoaf")]
        [ProducesResponseType(200, Type = typeof(ClientesResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClientesResponse> ObterMovimentacoesComunicacaoClientesCoaf([FromBody] MovimentoCoafModel filtro)
        {
            try
            {
                // This action and the occurrences action take the same filter type. The
                // TipoRequisicao value passed, ClientesCoaf here and MovimentoCoaf below, tells
                // the module which request it is handling.
                return Ok(_modulo.ObterMovimentacoesComunicacaoClientesCoaf(filtro, TipoRequisicao.ClientesCoaf));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost("ObterMovimentacoesComunicacaoOcorrenciasCoaf")]
        [ProducesResponseType(200, Type = typeof(List<MovimentoCoafModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MovimentoCoafModel>> ObterMovimentacoesComunicacaoOcorrenciasCoaf([FromBody] MovimentoCoafModel filtro)
        {
            try
            {
                // This uses the same filter as the clients action but is tagged MovimentoCoaf, and
                // it is declared to return a list of movements instead of ClientesResponse.
                return Ok(_modulo.ObterMovimentacoesComunicacaoOcorrenciasCoaf(filtro, TipoRequisicao.MovimentoCoaf));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost("ObterMovimentacoesComunicacaoEnvolvidosCoaf")]
        [ProducesResponseType(200, Type = typeof(List<MovimentoCoafModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MovimentoCoafModel>> ObterMovimentacoesComunicacaoEnvolvidosCoaf([FromBody] List<MovimentoCoafModel> request)
        {
            try
            {
                // Takes a list of movements rather than a single filter, as does the
                // enquadramentos action below.
                return Ok(_modulo.ObterMovimentacoesComunicacaoEnvolvidosCoaf(request));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost("ObterMovimentacoesComunicacaoEnquadramentosCoaf")]
        [ProducesResponseType(200, Type = typeof(List<MovimentoCoafModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MovimentoCoafModel>> ObterMovimentacoesComunicacaoEnquadramentosCoaf([FromBody] List<MovimentoCoafModel> request)
        {
            try
            {
                return Ok(_modulo.ObterMovimentacoesComunicacaoEnquadramentosCoaf(request));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpGet]
        [Route("ObterEnquadramentosCadastrados/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(EnquadramentoPadraoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EnquadramentoPadraoResponse> ObterEnquadramentosCadastrados(int empresa, int revenda)
        {
            try
            {
                // Returns only the enquadramentos registered for this company and dealership;
                // ObterTodosEnquadramentos takes no filter at all.
                return Ok(_modulo.ObterEnquadramentosCadastrados(empresa, revenda, null));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpGet]
        [Route("ObterTodosEnquadramentos")]
        [ProducesResponseType(200, Type = typeof(FinCoafEnquadramentoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinCoafEnquadramentoResponse> ObterTodosEnquadramentos()
        {
            try
            {
                // No company or dealership is passed, so the module receives nothing to scope the
                // result by.
                return Ok(_modulo.ObterTodosEnquadramentos());
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
    }
}
