/*
 * Serves CRM data extraction under CRM/ExtracaoDeDados. It covers an attendance type lookup, the
 * extraction itself as a CSV download or as a list, and reading and saving the schedule for
 * extractions. It also sends extracted data to a web service or by e-mail, and loads and saves a
 * user's default filters. Most actions go through the single ExtracaoDeDadosModulo field. The
 * lookup calls a static method of that class, and the filter save writes straight through
 * GerDefault. Every action maps exceptions through ExceptionManager to a status code, falling back
 * to 500.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.CRM
{
    [Route("CRM/ExtracaoDeDados")]
    [ApiController]
    public class ExtracaoDeDadosController : ControllerBase
    {
        /// <summary>
        /// Readonly and built with the controller instance; the CSV, list, schedule, send and
        /// filter-read actions all use it.
        /// </summary>
        private readonly ExtracaoDeDadosModulo extracaoDeDados = new ExtracaoDeDadosModulo();

        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoAtendimento")]
        [ProducesResponseType(typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroTipoOs(TipoAtendimentoSelRegistro filtro)
        {
            try
            {
                // Calls the static SelRegistroTipoAtendimento rather than the field, so no module
                // instance is involved. Clients reach this action through its route,
                // SelRegistroTipoAtendimento, not through its method name SelRegistroTipoOs.
                return Ok(ExtracaoDeDadosModulo.SelRegistroTipoAtendimento(filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CSV")]
        [ProducesResponseType(typeof(FileResult), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status400BadRequest)]
        public ActionResult GerarExtracaoDeDados(ExtracaoDeDadosRequest request)
        {
            try
            {
                // The module returns the whole file content as a byte array, so the response is
                // built in memory. File sends it as text/csv under a fixed download name, so every
                // extraction downloads as ExtracaoDeDados.csv whatever the filters.
                var bytes = this.extracaoDeDados.GerarExtracaoDeDados(request);
                var fileName = "ExtracaoDeDados.csv";
                var contentType = "text/csv";
                return File(bytes, contentType, fileName);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost("Lista")]
        [ProducesResponseType(typeof(IList<ExtracaoDeDadosModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<IList<ExtracaoDeDadosModel>> ListaExtracaoDeDados(ExtracaoDeDadosRequest request)
        {
            try
            {
                // Takes the same ExtracaoDeDadosRequest as the CSV action but returns the rows as
                // objects instead of a file, so both views of an extraction are driven by one
                // request shape.
                return Ok(this.extracaoDeDados.ListaExtracaoDeDados(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("AgendaProcesso/Consulta")]
        [ProducesResponseType(typeof(List<AgendamentoExtracaoDeDadosModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<AgendamentoExtracaoDeDadosModel>> ConsultaAgendamentosAtendimento()
        {
            try
            {
                // Takes no parameters, so no empresa, revenda or user from the request narrows
                // which schedules the module returns.
                return Ok(this.extracaoDeDados.ObterAgendamentos());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AgendaProcesso/Grava")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), StatusCodes.Status208AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> GravaConfiguracaoAgendamento(AgendamentoExtracaoDeDadosModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // forcarAlteracaoDoMetodo is a simple type, so under ApiController binding it is
                // read from the query string and is false when absent. It reaches the module
                // unchanged, along with the schedule from the body.
                return Ok(this.extracaoDeDados.GravaConfiguracaoAgendamento(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("WebService")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), StatusCodes.Status208AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> EnviaWebService(FiltroAgendamentoExtracaoDeDadosModel parametros)
        {
            try
            {
                // The filters are first turned into a string by ProcessaDadosEmString, and that
                // string is what goes to the target in parametros.WebService. From this endpoint
                // the third argument is always true.
                return Ok(this.extracaoDeDados.EnviaWebService(parametros.WebService, this.extracaoDeDados.ProcessaDadosEmString(parametros.Filtros), true));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Email")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), StatusCodes.Status208AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> EnviaEmail(AgendamentoExtracaoDeDadosModel parametros)
        {
            try
            {
                // Follows the same two steps as the web service send. Here the filters come from
                // parametros.ParametrosFiltro.Filtros, and the whole schedule model goes to
                // EnviaEmail together with the processed string.
                return Ok(this.extracaoDeDados.EnviaEmail(parametros, this.extracaoDeDados.ProcessaDadosEmString(parametros.ParametrosFiltro.Filtros)));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [ProducesResponseType(typeof(FiltroAgendamentoExtracaoDeDadosModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("GET")]
        [Route("ObterFiltros/{empresa}/{revenda}/{usuario}")]
        public ActionResult<FiltroAgendamentoExtracaoDeDadosModel> ObterFiltros(int empresa, int revenda, int usuario)
        {
            try
            {
                // Reads back the filters stored per empresa, revenda and usuario, the counterpart
                // of GravaFiltros below.
                return Ok(this.extracaoDeDados.ObterFiltros(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("POST")]
        [Route("GravaFiltros")]
        public ActionResult<bool> GravaFiltros(FiltroAgendamentoExtracaoDeDadosModel filtro)
        {
            try
            {
                // Serializes the whole filter model to JSON and stores it under the name
                // FiltroExtracaoDeDados for the filter's own empresa, revenda and usuario. Null
                // properties are left out, so the stored text holds only the fields that were set.
                // The bool from GravaDefault converts implicitly to ActionResult<bool> and goes
                // out as 200.
                return GerDefault.GravaDefault(filtro.Empresa,filtro.Revenda, "FiltroExtracaoDeDados", filtro.Usuario, JsonConvert.SerializeObject(filtro, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), 0);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
