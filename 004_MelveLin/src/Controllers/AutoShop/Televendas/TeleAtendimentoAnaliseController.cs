/*
 * Backs the analysis tab of telesales: preparing the tab for a seller, reading a user's status,
 * listing sellers and attendances a page at a time, summing attendance totals and reading a
 * contact's origin. Each action calls one of several modules and returns the result as 200.
 * TelAtendimentoAnaliseModulo and CacContatoModulo are held in fields, FatVendedorModulo is
 * created per call, and GerUsuario is called statically. Exceptions, including ones thrown while
 * building a module inside the try, go through ExceptionManager.RetornaMensagemDeErro, whose
 * status code defaults to 500.
 */
using MelveLin.Application.Televendas.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop.Televendas
{
    /// <summary>
    /// Controlador para Aba Análise do Televendas
    /// </summary>
    [ApiController]
    [Route($"{rota}")]
    public class TeleAtendimentoAnaliseController : ControllerBase
    {
        /// <summary>
        /// Prefix shared by all actions, for example GET
        /// Autoshop/Televendas/Analise/ObterUsuarioStatus/35.
        /// </summary>
        private const string rota = "Autoshop/Televendas/Analise";
        private readonly TelAtendimentoAnaliseModulo modulo = new TelAtendimentoAnaliseModulo();
        /// <summary>
        /// Used only by ObterOrigemContato; it is held in a field like the analysis module, so both
        /// exist once per controller instance.
        /// </summary>
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();

        #region Aba Análise

        /// <summary>
        /// Route values bind by name to the int parameters: GET .../ObterPreparaAbaAnalise/1/2/35
        /// gives empresa 1, revenda 2 and usuario 35. A segment that isn't an integer fails model
        /// binding, which [ApiController] answers with 400.
        /// </summary>
        [HttpGet("ObterPreparaAbaAnalise/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(ObterPreparaAbaAnaliseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterPreparaAbaAnaliseModel> ObterPreparaAbaAnalise(int empresa, int revenda, int usuario)
        {
            try
            {
                // The three route values are packed into a seller model because the module method
                // takes that model rather than loose integers.
                FatVendedorTelAtendimentoModel vendedor = new FatVendedorTelAtendimentoModel()
                {
                    Usuario = usuario,
                    Revenda = revenda,
                    Empresa = empresa
                };

                return Ok(modulo.ObterPreparaAbaAnalise(vendedor));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Overloads ObterPreparaAbaAnalise by parameter count; the separate attribute routes keep
        /// the two apart, so the shared name causes no ambiguity.
        /// </summary>
        [HttpGet("ObterUsuarioStatus/{usuario}")]
        [ProducesResponseType(typeof(char), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<char> ObterPreparaAbaAnalise(int usuario)
        {
            try
            {
                // A static call, so no module instance is involved; the char status is serialized
                // as the response body.
                return Ok(GerUsuario.BuscaStatus(usuario));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ObterVendedoresTelevendasPaginado")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<ObterVendedoresItemResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<ObterVendedoresItemResult>> ObterVendedoresTelevendasPaginado(SQLPaginacaoRequest<FatVendedorTelAtendimentoFiltroModel, FatVendedorTelAtendimentoModel> request)
        {
            try
            {
                // Built inside the try, so a failure while constructing it is also mapped by the
                // error manager.
                var fatVendedorModulo = new FatVendedorModulo();
                return Ok(fatVendedorModulo.ObterVendedoresTelevendasPaginado(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Paged search of attendances that uses the analysis filter, with the analysis model as
        /// additional data.
        /// </summary>
        [HttpPost]
        [Route("ObterAtendimentosPaginado")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<ProcurarAtendimentoResult>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SQLPaginacaoResultado<ProcurarAtendimentoResult>> ObterAtendimentosPaginado(SQLPaginacaoRequest<TelAtendimentoAnaliseFiltroModel, TelAtendimentoAnaliseModel> request)
        {
            try
            {
                return Ok(modulo.ObterAtendimentosPaginado(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes the bare analysis model rather than a paged request and returns a list of totals.
        /// </summary>
        [HttpPost]
        [Route("ObterAtendimentosTotais")]
        [ProducesResponseType(typeof(IList<ObterTotaisAbaAnaliseModel>), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IList<ObterTotaisAbaAnaliseModel>> ObterAtendimentosTotais(TelAtendimentoAnaliseModel request)
        {
            try
            {
                return Ok(modulo.ObterAtendimentosTotais(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ObterOrigemContato")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ObterOrigemContato(TelAtendimentoTipoAtendimentoRequest request)
        {
            try
            {
                // Only the Origem property of the returned contact is sent back; if the lookup
                // returned null, reading Origem would throw and land in the catch below.
                return Ok(cacContatoModulo.ObterContatoOrigem(request.Empresa, request.Revenda, request.Contato).Origem);
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        #endregion
    }
}
