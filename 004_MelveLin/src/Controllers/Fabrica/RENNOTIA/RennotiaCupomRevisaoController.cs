/*
 * Exposes HTTP endpoints for revision coupons under one route prefix. They cover reading general
 * settings and lists, reading, inserting, altering and excluding a coupon, reading and altering
 * its NCR data, and reading related service-order, error and labour data. Each action only binds
 * its route, query or body arguments, hands them to a module object and wraps the return in a 200
 * response. The coupon and NCR actions share the one module field, while the service-order, error
 * and labour actions create a new module per call. Every action catches any exception and turns it
 * into a status code and body through ExceptionManager.RetornaMensagemDeErro, using 500 when no
 * code comes back.
 */
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Attribute routing fixes the base path; with ApiController, complex parameters such as the
    /// models below bind from the JSON body and an invalid model state is answered with 400 before
    /// the action body runs.
    /// </summary>
    [Route("Fabrica/RENNOTIA/CupomRevisao")]
    [ApiController]
    public class RennotiaCupomRevisaoController : ControllerBase
    {
        #region Propriedades e Construtores
        private const string rota = "Fabrica/RENNOTIA/CupomRevisao";
        /// <summary>
        /// Shared by the coupon and NCR actions; it is built together with the controller instance,
        /// so under ASP.NET Core's default per-request controller activation each request gets its
        /// own.
        /// </summary>
        private readonly RennotiaCupomRevisaoModulo modulo = new RennotiaCupomRevisaoModulo();
        #endregion

        #region Métodos

        #region ObterCupomRevisao
        /// <summary>
        /// The usuario segment binds to an int; a non-numeric value fails model binding and is
        /// rejected with 400 by ApiController, so the module is never called.
        /// </summary>
        [HttpGet("ObterCupomRevisaoConfiguracoesGerais/{usuario}")]
        [ProducesResponseType(200, Type = typeof(RennotiaCupomRevisaoConfiguracoesGeraisModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCupomRevisaoConfiguracoesGerais(int usuario)
        {
            try
            {
                return Ok(modulo.ObterCupomRevisaoConfiguracoesGerais(usuario));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro turns the caught exception into a result whose nullable
                // StatusCode and Value form the response; the same block repeats in every action
                // below, so a change to error handling has to be made in each one.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapped result carries no status code, 500 is used, matching the
                // declared BeltaroExceptionModel response.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        #region Cupom de Revisão
        /// <summary>
        /// Uses POST for a read so the filter model travels in the request body; 412 is declared as
        /// a possible response alongside 200 and 500.
        /// </summary>
        [HttpPost("ObterListaCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaCupomRevisaoConsultaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCupomRevisao(RennotiaCupomRevisaoConsultaParametrosModel parametros)
        {
            try
            {
                return Ok(modulo.ObterListaConsulta(parametros));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("ObterCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(RennotiaCupomRevisaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCupomRevisao(RennotiaCupomRevisaoBaseModel parametros)
        {
            try
            {
                // If the module returns null, ASP.NET Core's default output formatters send 204 No
                // Content instead of a 200 body.
                return Ok(modulo.ObterCupomRevisao(parametros));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// registro binds from the body while the two confirmation flags come from the query
        /// string; when a flag is omitted it binds as false.
        /// </summary>
        [HttpPut("AlterarCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        /// <summary>Alterar registro de Cupom Revisão.</summary>
        /// <param name="registro">Registro a ser alterado.</param>
        public ActionResult AlterarCupomRevisao(RennotiaCupomRevisaoModel registro, [FromQuery] bool confirmaAvisoRetransmissao, [FromQuery] bool confirmaRetransmissao)
        {
            try
            {
                // Both confirmation flags are passed straight through; the success message is
                // returned only if the module call completes without throwing.
                modulo.AlterarCupomRevisao(registro, confirmaAvisoRetransmissao, confirmaRetransmissao);
                return Ok(string.Format("{0} alterado com sucesso!", "Cupom Revisão"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("InserirCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        /// <summary>Inserir registro de Cupom Revisão.</summary>
        /// <param name="registro">Registro a ser inserido.</param>
        public ActionResult InserirCupomRevisao(RennotiaCupomRevisaoModel registro)
        {
            try
            {
                modulo.InserirCupomRevisao(registro);
                // The reply is a fixed confirmation text, not the inserted record, so any values
                // filled in by the insert are not returned to the caller here.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cupom Revisão"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Exclusion is a POST carrying the identifying base model in the body rather than a DELETE
        /// with route keys.
        /// </summary>
        [HttpPost("ExcluirCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        /// <summary>Excluir registro de Cupom Revisão.</summary>
        /// <param name="registro">Registro a ser Excluir.</param>
        public ActionResult ExcluirCupomRevisao(RennotiaCupomRevisaoBaseModel registro)
        {
            try
            {
                modulo.ExcluirCupomRevisao(registro);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Cupom Revisão"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion

        #region Cupom de Revisão - NCR

        [HttpPost("ObterCupomRevisaoNcr")]
        [ProducesResponseType(200, Type = typeof(RennotiaCupomRevisaoNcrModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCupomRevisaoNcr(RennotiaCupomRevisaoBaseModel parametros)
        {
            try
            {
                return Ok(modulo.ObterCupomRevisaoNcr(parametros));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The URL uses the AlterarCupomRevisaoNcr segment although the action is named
        /// RegistrarRecebimentoNcr; clients address it by the route, with usuario taken from the
        /// path and the NCR model from the body.
        /// </summary>
        [HttpPut("AlterarCupomRevisaoNcr/{usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RegistrarRecebimentoNcr(RennotiaCupomRevisaoNcrModel registro, int usuario)
        {
            try
            {
                modulo.AlterarCupomRevisaoNcr(registro, usuario);
                return Ok(string.Format("{0} alterado com sucesso!", "Recebimento de NCR"));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region Cupom de Revisão - Abertura

        [HttpGet("OfiOrdemServicoCupomRevisaoDadosAdicionais/{empresa}/{revenda}/{nroOs}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(OfiOrdemServicoCupomRevisaoDadosAdicionaisModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult OfiOrdemServicoCupomRevisaoDadosAdicionais(int empresa, int revenda, int nroOs, int usuario)
        {
            try
            {
                // Service-order data comes from a separate OfiOrdemServicoModulo created for this
                // call instead of the shared coupon module.
                var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
                return Ok(ofiOrdemServicoModulo.OfiOrdemServicoCupomRevisaoDadosAdicionais(empresa, revenda, nroOs, usuario));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region Cupom de Revisão - Complemento

        /// <summary>
        /// empresa, revenda and nroOs together select the service order whose coupon errors are
        /// listed; all three are path segments bound as int.
        /// </summary>
        [HttpGet("ObterListaCupomRevisaoErro/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaCupomRevisaoErroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCupomRevisaoErro(int empresa, int revenda, int nroOs)
        {
            try
            {
                var rennotiaCupomRevisaoErroModulo = new RennotiaCupomRevisaoErroModulo();
                return Ok(rennotiaCupomRevisaoErroModulo.ObterListaCupomRevisaoErro(empresa, revenda, nroOs));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet("ObterListaOfiServicoOSCupomRevisaoMaoObra/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(List<OfiServicoOSCupomRevisaoMaoObraModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaOfiServicoOSCupomRevisaoMaoObra(int empresa, int revenda, int nroOs)
        {
            try
            {
                // Labour lines for the same three keys come from a new OfiServicoOSModulo created
                // per request.
                var ofiServicoOSModulo = new OfiServicoOSModulo();
                return Ok(ofiServicoOSModulo.ObterListaOfiServicoOSCupomRevisaoMaoObra(empresa, revenda, nroOs));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region Cupom de Revisão -> Geral

        /// <summary>
        /// Another read through POST with a parameter model in the body, answered by a new
        /// OfiOrdemServicoModulo; 412 is declared here as it is for the coupon list query.
        /// </summary>
        [HttpPost("ObterListaOrdemServicoCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(List<OfiOrdemServicoCupomRevisaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaOrdemServicoCupomRevisao(OfiOrdemServicoCupomRevisaoParametrosModel parametros)
        {
            try
            {
                var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
                return Ok(ofiOrdemServicoModulo.ObterListaOrdemServicoCupomRevisao(parametros));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #endregion
    }
}
