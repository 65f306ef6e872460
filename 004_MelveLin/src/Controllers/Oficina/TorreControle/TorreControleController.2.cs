/*
 * Answers control-tower queries for the workshop: a general data query, three filter selection
 * lists (department, consultant and service type), the services and requests of one order, and a
 * situation legend. Every action passes its input to TorreControleModulo and returns the result as
 * 200. On any exception it asks ExceptionManager.RetornaMensagemDeErro for a status and body and
 * answers with them, using 500 when no status comes back. POST actions read a request body, while
 * the GET actions read query-string or route values.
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
    public partial class TorreControleController
    {
        #region ATRIBUTOS PRIVADOS

        /// <summary>
        /// One module instance serves every action in this part of the class except the legend
        /// action, which builds its own.
        /// </summary>
        readonly TorreControleModulo torreControleModulo = new TorreControleModulo();

        #endregion

        #region METODOS PUBLICOS

        /// <summary>
        /// Dados Torre de Controle
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultarDados")]
        [ProducesResponseType(typeof(IList<TorreControleConsultaResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IList<TorreControleConsultaResponse>> ConsultarDados(TorreControleConsultaRequest request)
        {
            // The module call sits inside try so that a failure becomes an HTTP answer with a
            // mapped status instead of leaving the action as an exception.
            try
            {
                // The IList returned by the module goes out unchanged as the 200 body.
                return Ok(torreControleModulo.ConsultarDados(request));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                // When the mapped result carries no status code, 500 is used. For example, a
                // mapped result with StatusCode 412 answers 412 with its value as the body, and
                // one with StatusCode null answers 500.
                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Seleciona filtro de Departamento
        /// </summary>
        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroDepartamento(TorreControleSelRegistroBaseRequest request)
        {
            try
            {
                // The department and service-type lookups share
                // TorreControleSelRegistroBaseRequest, while the consultant lookup takes its own
                // request type.
                return Ok(torreControleModulo.SelRegistroDepartamento(request));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Seleciona filtro de Consultor
        /// </summary>
        [HttpPost("SelRegistroConsultor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroConsultor(TorreControleSelRegistroConsultorRequest request)
        {
            try
            {
                return Ok(torreControleModulo.SelRegistroConsultor(request));
            }
            catch (Exception exception)
            {
                // This uses the same mapping as the other actions. The exception is never
                // rethrown, so the client always gets a status code and a body.
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Seleciona filtro de Tipo de Serviço
        /// </summary>
        [HttpPost("SelRegistroTipoServico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoServico(TorreControleSelRegistroBaseRequest request)
        {
            try
            {
                // Returns the SelRegistro selection result the module produces from the shared
                // base request.
                return Ok(torreControleModulo.SelRegistroTipoServico(request));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Obter lista de serviços da OS
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="numeroOS">Numero Da OS</param>
        /// <param name="identificacao">Identificação (Placa/Chassi)</param>
        /// <param name="secaoOficina">Seção da Oficina</param>
        [HttpGet("ObterListaServicos")]
        [ProducesResponseType(typeof(IList<TorreControleOfiServicoResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IList<TorreControleOfiServicoResponse>> ObterListaServicos(int empresa, int revenda, int numeroOS, string identificacao, int secaoOficina = 0)
        {
            // empresa, revenda, numeroOS and identificacao are read from the query string.
            // identificacao is passed on as given, so it is null when the caller leaves it out.
            try
            {
                // secaoOficina defaults to 0 when the query string omits it, and it is passed by
                // name to keep it apart from the positional arguments.
                return Ok(torreControleModulo.ObterListaServicos(empresa, revenda, numeroOS, identificacao, secaoOficina: secaoOficina));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Obter lista de solicitações da OS
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="numeroOS">Numero Da OS</param>
        [HttpGet("ObterListaSolicitacoes")]
        [ProducesResponseType(typeof(IList<TorreControleOfiSolicitacaoResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IList<TorreControleOfiSolicitacaoResponse>> ObterListaSolicitacoes(int empresa, int revenda, int numeroOS)
        {
            try
            {
                // Unlike the services list, this lookup takes no identification or section, only
                // the three numbers that name the order.
                return Ok(torreControleModulo.ObterListaSolicitacoes(empresa, revenda, numeroOS));
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda are bound from the two route segments, so both must be present for a
        /// request to reach this action.
        /// </summary>
        [HttpGet("ObterLegendaSituacao/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ObterLegendaSituacoes), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterLegendaSituacoes> ObterLegendaSituacao(int Empresa, int Revenda)
        {
            try
            {
                // This uses a new TorreControleModulo instead of the field. The result converts
                // implicitly to a 200 response.
                return  new TorreControleModulo().ObterLegendaSituacao(Empresa, Revenda);
            }
            catch (Exception exception)
            {
                var exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

                // The throwaway module from the try block is not kept, so nothing from a failed
                // call carries over to the next one.
                return StatusCode(exceptionMessage.StatusCode ?? 500, exceptionMessage.Value);
            }
        }
        #endregion
    }
}
