/*
 * Adds check-in endpoints that load and save check-in data and list evidencias. Each delegates to
 * a module created for the call and writes a request log with the serialized request and either
 * the result or the error. The ManterCheckinRequestModel alias pins that name to the
 * MelveLin.Oficina.CheckinOficina type, so ManterCheckinApollo binds its body to that type. The
 * load and save endpoints take their failure status from the error result, while the evidence list
 * always answers 400 with user messages.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ManterCheckinRequestModel = MelveLin.Oficina.CheckinOficina.ManterCheckinRequestModel;

namespace MelveLin.Controllers.Oficina
{
    public partial class CheckinOficinaMetodosController
    {
        #region Checkin
        /// <summary>
        /// Returns the fields produced by CarregarCamposCheckinApollo for the posted parametros; on
        /// success, the log holds both the request and the response as JSON.
        /// </summary>
        [HttpPost("CarregarCamposCheckinApollo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CarregarCamposCheckinApolloResponse))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarCamposCheckinApolloResponse> CarregarCamposCheckinApollo(CarregarCamposCheckinApolloModel parametros)
        {
            try
            {
                // This uses CheckinOficinaMetodosModulo from the
                // MelveLin.Application.Oficina.Modulo namespace, a different class from the field
                // named modulo. Swapping one for the other changes which implementation runs.
                CarregarCamposCheckinApolloResponse carregarCompos = new MelveLin.Application.Oficina.Modulo.CheckinOficinaMetodosModulo().CarregarCamposCheckinApollo(parametros);
                // Logging runs after loading and inside the try, so a logging exception sends an
                // already loaded result to the error path.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(carregarCompos), "");

                return Ok(carregarCompos);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // On failure, the log receives the request JSON and the text form of the error
                // result where a response would otherwise go.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), erro.ToString(), "");

                // The error result supplies the status code and the body; with no status code, the
                // response is 500.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Saves the posted check-in and returns the ManterCheckinResponseModel produced by the
        /// save.
        /// </summary>
        [HttpPost("ManterCheckinApollo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ManterCheckinResponseModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]        
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterCheckinResponseModel> ManterCheckinApollo(ManterCheckinRequestModel request)
        {
            try
            {
                // The check-in save goes through the Application-namespace module. It is logged
                // after saving, so a logging failure yields an error for data that was already
                // saved.
                var manterCheckinResponse = new MelveLin.Application.Oficina.Modulo.CheckinOficinaMetodosModulo().ManterCheckinApollo(request);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), JsonConvert.SerializeObject(manterCheckinResponse), "");

                return Ok(manterCheckinResponse);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(request), erro.ToString(), "");

                // Uses the same mapping as the load endpoint: the error result's status, or 500,
                // with its Value as the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion

        #region Checkin New Vision
        /// <summary>
        /// Returns the evidencias found by GetListaEvidencias for the posted parametros.
        /// </summary>
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<ResultadoListaEvidenciasModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ListaEvidencias")]
        public ActionResult<ResultadoListaEvidenciasModel> ListaEvidencias(ListaEvidenciasRequestModel parametros)
        {
            try
            {
                // A new MobCheckinEvidenciaModulo is created per call. The result is logged and
                // returned as given.
                var retorno = new MobCheckinEvidenciaModulo().GetListaEvidencias(parametros);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "");

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // The empty second argument is passed as is to RetornaMensagemUsuario, which gives
                // the list of user messages returned in the 400 body.
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), listaErros.ToString(), "");

                // Unlike the check-in endpoints above, every failure here answers 400, whatever
                // kind of exception was thrown.
                return BadRequest(listaErros);
            }
        }
        #endregion
    }
}
