/*
 * Serves workshop order endpoints under Oficina/TorreControle. Two PUTs update an OS observation
 * through different module methods, and two PUTs set the promised or forecast date/time with a
 * reason code. Three reads return a reason-selection list, the promised-date reason parameter and
 * the pending parts of an OS. OS writes go through one OfiOrdemServicoModulo field and the
 * parameter read goes through one OfiParametroModulo field, both created with the controller,
 * while the other reads build their module per call. Every action has the same catch block, which
 * maps any exception through ExceptionManager.RetornaMensagemDeErro to its status code, or to 500
 * when it has none.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulo;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina.TorreControle;
using MelveLin.DTO.Models;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Controllers.Oficina.TorreControle
{
    [Route("Oficina/TorreControle")]
    [ApiController]
    public partial class TorreControleController : ControllerBase
    {
        #region ATRIBUTOS PRIVADOS

        /// <summary>
        /// Created once per controller instance; with ASP.NET Core's default activation a new
        /// controller, and so a new module, is made for each request, so these fields carry no
        /// state across requests.
        /// </summary>
        readonly OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        /// <summary>
        /// ObterMotivoDataPrometida sets Empresa and Revenda on this instance before reading a
        /// property, so the instance holds values tied to the current request.
        /// </summary>
        readonly OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();

        #endregion

        #region METODOS PUBLICOS

        /// <summary>
        /// Atualiza Observação da OS Oficina
        /// </summary>
        [HttpPut("AtualizarObservacaoOSOficina")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizarObservacaoOSOficina(OrdemServicoAtendimentoObsModel request)
        {
            try
            {
                // Takes the same request type as AtualizarObservacaoOS; the two endpoints differ
                // only in the module method called and in the success text.
                ofiOrdemServicoModulo.AtualizarObservacaoOSOficina(request);

                return Ok("Ordem de serviço (oficina) atualizada com sucesso.");
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Atualiza Observação da OS AutoShop
        /// </summary>
        [HttpPut("AtualizarObservacaoOS")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizarObservacaoOS(OrdemServicoAtendimentoObsModel request)
        {
            try
            {
                ofiOrdemServicoModulo.AtualizarObservacaoOsAutoShop(request);

                return Ok("Ordem de serviço atualizada com sucesso.");
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Obter Seleciona filtro de Gerente Motivo 
        /// </summary>
        /// <returns>CNPComponentes.SelRegistro</returns>
        [AcceptVerbs("POST")]
        [Route("ObterSelRegistroGerMotivoDataPrometidaPrevistaOS")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroGerMotivoDataPrometidaPrevistaOS(SelRegistroGerMotivoRequest filtro) 
        {
            try
            {
                // A null or empty TipoMotivo is replaced with "H" before the lookup, and any other
                // value passes through unchanged, so a caller that omits it gets the same result
                // as one that sends "H".
                filtro.TipoMotivo = String.IsNullOrEmpty(filtro.TipoMotivo) ? "H" : filtro.TipoMotivo;
                // The second argument is fixed to true for this endpoint, and callers cannot
                // change it.
                return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
            }
            catch (Exception exception)
            {

                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Atualizar data/hora prometida da Ordem de Serviço
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="numeroOS">Numero Da OS</param>
        /// <param name="data">Data</param>
        /// <param name="motivo">Motivo</param>
        [HttpPut("AtualizarDataHoraPrometidaOS")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizarDataHoraPrometidaOS(int empresa, int revenda, int numeroOS, DateTime data, int motivo)
        {
            // The parameters are simple types, so under ApiController they bind from the query
            // string rather than the body; if data does not parse as a DateTime, model validation
            // rejects the request with 400 before this block runs.
            try
            {
                ofiOrdemServicoModulo.AtualizaDtaPrometidaOS(empresa, revenda, numeroOS, data, motivo);

                // The success text is fixed, and nothing from the module is passed back to the
                // caller.
                return Ok("Data/Hora Prometida atualizada com sucesso.");
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Atualizar data/hora prevista da Ordem de Serviço
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="numeroOS">Numero Da OS</param>
        /// <param name="data">Data</param>
        /// <param name="motivo">Motivo</param>
        [HttpPut("AtualizarDataHoraPrevistaOS")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizarDataHoraPrevistaOS(int empresa, int revenda, int numeroOS, DateTime data, int motivo)
        {
            try
            {
                // Uses the same parameters and binding as AtualizarDataHoraPrometidaOS but calls
                // the forecast-date method of the same shared module.
                ofiOrdemServicoModulo.AtualizarDataHoraPrevistaOS(empresa, revenda, numeroOS, data, motivo);

                return Ok("Data/Hora Prevista atualizada com sucesso.");
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// The route has no type constraint, so a non-integer Empresa or Revenda segment still
        /// matches but fails binding, and ApiController then answers 400.
        /// </summary>
        [HttpGet("ObterMotivoDataPrometida/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(char?), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<char?> ObterMotivoDataPrometida(int Empresa, int Revenda)
        {
            try
            {
                ofiParametroModulo.Empresa = Empresa;
                ofiParametroModulo.Revenda = Revenda;

                // The property is read after both assignments on the same module instance. The
                // char? converts implicitly to ActionResult, and the default formatters send a
                // null value as 204 No Content rather than 200.
                return ofiParametroModulo.MotivoDataPrometida;
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Obter Peças Pendentes da OS
        /// </summary>
        /// <param name="model">Request</param>
        [HttpPost("ObterPecasPendentesOS")]
        [ProducesResponseType(typeof(IList<ObterPecasPendentesResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObterPecasPendentesResponse>> ObterPecasPendentesOS(ObterPecasPendentesRequest model)
        {
            try
            {
                // A new OfiPecaSolicitadaModulo is built per call, unlike the field-held modules,
                // and its list is returned as 200 through the implicit ActionResult conversion.
                return new OfiPecaSolicitadaModulo().ObterPecasPendentesOS(model);
            }
            catch (Exception exception)
            {
                // Uses the same mapping as the other actions: the mapper's status code, or 500
                // when it has none, with its Value as the body.
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }
        #endregion
    }
}
