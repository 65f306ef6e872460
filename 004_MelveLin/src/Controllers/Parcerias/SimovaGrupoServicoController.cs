/*
 * ASP.NET Core controller that serves HTTP endpoints for querying, saving and removing Simova
 * service groups, and for listing the services that can go into a group or into one of its items.
 * Every action follows the same path. It builds a new SimovaGrupoServicoModulo from the route's
 * Empresa and Revenda, calls one method on it, and writes a request log through
 * CNPUtils.GravaLogRequest with the URL, a description of the input and the serialized result. It
 * then returns 200 with that result. No state is kept between requests, and any exception is
 * turned into a status code and body by ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using static MelveLin.Parcerias.Modulo.SimovaGrupoServicoModulo;

namespace MelveLin.Controllers.Parcerias
{  
    /// <summary>
    /// Every action route is appended to this prefix, so Consulta/1/2 is served at
    /// Parcerias/Simova/GrupoServico/Consulta/1/2. Because of [ApiController], complex parameters
    /// such as the models below are bound from the JSON body, and a request whose model fails
    /// validation is answered with 400 before the action runs.
    /// </summary>
    [Route("Parcerias/Simova/GrupoServico")]
    [ApiController]
    public class SimovaGrupoServicoController : ControllerBase
    {
        /// <summary>
        /// Obtém Grupo de Serviço completo para atualização
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <returns></returns>
        [HttpGet]
        [Route("Consulta/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(GrupoServicoCdsSimovaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GrupoServicoCdsSimovaModel[]> ConsultaGrupoServico(int Empresa, int Revenda)
        {
            // The try covers both the module call and the success log. A failure while serializing
            // or logging therefore also goes to the error response, even after the module call has
            // finished.
            try
            {
                // The module is created per request with the route's Empresa and Revenda, so the
                // company and branch pair is fixed for the module's lifetime and nothing is reused
                // between calls.
                var resultado = new SimovaGrupoServicoModulo(Empresa, Revenda).ConsultaGrupoServico();
                // The input is logged as plain text built from the route values, and the output as
                // the JSON of the result. The result is serialized here, before Ok, so this cost
                // is paid on every successful call.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an object whose StatusCode may be
                // null and whose Value becomes the response body.
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The error log passes null as the input and keeps only ex.Message, so neither the
                // request data nor the stack trace reaches this log.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                // When the mapped StatusCode is null the response falls back to 500; for example,
                // a mapping with StatusCode 400 returns 400, and one with no code returns 500.
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

        /// <summary>
        /// Atualiza (insert/update) do grupo de serviço da Simova
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <param name="grupoServico">grupoServico referente ao cabeçalho com o grupo e os Itens de serviços e faixas de desconto.</param>
        /// <returns></returns>
        [HttpPost]
        [Route("Atualiza/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(RetornoSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoSimovaBeltaroModel> AtualizaGrupoServico(int Empresa, int Revenda, GrupoServicoSimovaModel grupoServico)
        {
            try
            {
                // grupoServico carries the group header, its service items and discount ranges
                // from the body. It is serialized for the log only after the module returns, so
                // the log shows the object as it is after AtualizaGrupoServico has run.
                var resultado = new SimovaGrupoServicoModulo(Empresa, Revenda).AtualizaGrupoServico(grupoServico);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(grupoServico), JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same error path as the query action, so the posted group is not logged when the
                // update fails.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

        /// <summary>
        /// Remove o grupo de serviço especifico da Simova
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <param name="GrupoServico">Código do Grupo de Serviço</param>
        /// <returns></returns>
        [HttpGet]
        [Route("Remove/{Empresa}/{Revenda}/{GrupoServico}")]
        [ProducesResponseType(200, Type = typeof(RetornoSimovaBeltaroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoSimovaBeltaroModel> RemoveGrupoServico(int Empresa, int Revenda, int GrupoServico)
        {
            try
            {
                // Removal is served over GET, with the group code taken from the third route
                // segment after the prefix.
                var resultado = new SimovaGrupoServicoModulo(Empresa, Revenda).RemoveGrupoServico(GrupoServico);
                // The log input names the company, the branch and the removed group code, so a
                // removal can be traced without a request body.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Grupo de Serviço: {GrupoServico}", JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }

            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

        /// <summary>
        /// Obter Serviços disponíveis para Inserir no grupo de serviço sendo ele novo ou existente
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <param name="filtro">Filtros para os Serviços</param>
        /// <returns></returns>
        [HttpPost]
        [Route("ObterServicosDisponiveisGrupoServico/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ServicoSimovaModel[]))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ServicoSimovaModel[]> ObterServicosDisponiveisGrupoServico(int Empresa, int Revenda, FiltroServicoDisponivelSimovaModel filtro)
        {
            try
            {
                // Passing true selects the listing for inserting into a new or existing group. The
                // item-update endpoint below sends the same filter type with false.
                var resultado = new SimovaGrupoServicoModulo(Empresa, Revenda).ObterServicosDisponiveis(true, filtro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

        /// <summary>
        /// Obter Serviços disponíveis para Atualizar Item do Grupo de Serviço
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa</param>
        /// <param name="filtro">Filtros para os Serviços</param>
        /// <returns></returns>
        [HttpPost]
        [Route("ObterServicosDisponiveisItemGrupoServico/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ServicoSimovaModel[]))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ServicosDisponiveisSimovaModel> ObterServicosDisponiveisItemGrupoServico(int Empresa, int Revenda, FiltroServicoDisponivelSimovaModel filtro)
        {
            try
            {
                // Same module method and filter as the group listing above, differing only in the
                // false flag.
                var resultado = new SimovaGrupoServicoModulo(Empresa, Revenda).ObterServicosDisponiveis(false, filtro);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }

        /// <summary>
        /// The template is given directly on HttpGet and is combined with the controller prefix
        /// like the others.
        /// </summary>
        [HttpGet("ConsultaServicoItem/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ServicoSimovaModel[]))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GrupoServicoSimovaModel[]> ConsultaServicoItemGrupoServico(int Empresa, int Revenda)
        {
            // Declared outside the try, but it is assigned and read only inside it.
            ServicoSimovaModel[] resultado;
            try
            {
                var modulo = new SimovaGrupoServicoModulo(Empresa, Revenda);

                // A null group code is passed, so this endpoint never sends a specific group to
                // ConsultaServicoItemGrupoServico and offers no route segment to supply one.
                int? GrupoServico = null;
                resultado = modulo.ConsultaServicoItemGrupoServico(GrupoServico);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda}", JsonConvert.SerializeObject(resultado), "", "log");
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                var restf = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Like every action here, only the exception message is logged on failure.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log");
                return StatusCode(restf.StatusCode ?? 500, restf.Value);
            }
        }
    }
}
