/*
 * Exposes HTTP endpoints for quality control of workshop service orders: listing active users,
 * listing and updating the requests on a service order, listing rework reasons, and rendering a
 * service order checklist as a PDF. Each action hands its input to one of three module objects
 * held in fields and returns that module's result with status 200. When anything throws, the
 * exception manager turns the exception into a status code and message for the response. Only the
 * update action writes a request log, on success and on failure alike.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.FluxoOficina.ControleQualidade.OrdemServico;
using MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Povider para requisições Http
    /// </summary>
    [Route("Oficina/OfiControleDeQualidade")]
    [ApiController]
    public partial class OfiControleDeQualidadeController : MelveLinControllerBase<OfiControleDeQualidadeController>
    {
        /// <summary>
        /// The modules are created directly as field initializers, with no injection, so each
        /// controller instance gets its own set.
        /// </summary>
        PecConsultaAtendimentoBalcaoModulo usuariosModulo = new PecConsultaAtendimentoBalcaoModulo();
        OfiSolicitacaoModulo solicitacaoModulo = new OfiSolicitacaoModulo();
        RelatorioCheckListOrdemServicoModulo relatorioModulo = new RelatorioCheckListOrdemServicoModulo();

        /// <summary>
        /// Responsável por retornar todos os registros da tabela de usuários
        /// </summary>
        /// <returns>SelRegistro</returns>
        [AcceptVerbs("GET"), Route("SelRegistroUsuarios")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUsuarios()
        {
            try
            {
                // Both flags are fixed literals, so callers of this endpoint cannot change which
                // users the module selects.
                return Ok(usuariosModulo.SelecionaUsuariosAtivos(true, false));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // When the exception manager gives no status code, GetValueOrDefault falls back to
                // 500; a status of 412 from the manager is passed through as 412.
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por obter a lista de solicitacoes
        /// </summary>
        /// <returns>Lista de solicitacoes da OS</returns>
        [AcceptVerbs("POST"), Route("ObterListaSolicitacoesOS")]
        [ProducesResponseType(200, Type = typeof(DTO.Responses.FluxoOficina.ControleQualidade.Manutencao.SolicitacoesOsResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Responses.FluxoOficina.ControleQualidade.Manutencao.SolicitacoesOsResponse> ObterListaSolicitacoesOS([FromBody] ObterSolicitacoesOSRequest request)
        {
            try
            {
                // The request body goes to the module as received, and the module's response
                // object is returned unchanged.
                return Ok(solicitacaoModulo.RetornaSolicitacoesOS(request));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por atualizar a Solicitação da OS
        /// </summary>
        /// <returns>Mensagem de sucesso</returns>
        [AcceptVerbs("POST"), Route("AtualizarSolicitacaoOS")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarSolicitacaoOS([FromBody] GravarManutencaoSolicitacaoRequest parametros)
        {
            try
            {
                // The log entry is written only after the update returns, so a failed update never
                // logs the success text.
                solicitacaoModulo.AtualizarSolicitacaoOS(parametros);
                // The body is serialized with Newtonsoft so the log holds the exact parameters
                // that were applied, next to the same message sent back to the caller.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), string.Format("[{0}] atualizado(a) com sucesso!", "Solicitação"));
                return Ok(string.Format("[{0}] atualizado(a) com sucesso!", "Solicitação"));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // The log keeps the raw exception message, while the response body carries the
                // exception manager's value, so the two can differ.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Newtonsoft.Json.JsonConvert.SerializeObject(parametros), erro.Message);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }


        /// <summary>
        /// Responsável por retornar os registros da tabela de motivos retrabalho
        /// </summary>
        /// <returns>SelRegistro</returns>
        [AcceptVerbs("POST"), Route("SelRegistroMotivoRetrabalho")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMotivoRetrabalho([FromBody] SelRegistroMotivoRetrabalhoRequest request)
        {
            try
            {
                // POST is used so the filter can travel in the request body even though this only
                // reads rows.
                return Ok(solicitacaoModulo.SelRegistroMotivoRetrabalho(request));
            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }

        /// <summary>
        /// Responsável por gerar o relatório para impressão de checklist de ordem de serviço
        /// </summary>
        /// <returns>Arquivo PDF do relatório</returns>
        [AcceptVerbs("POST"), Route("RelatorioCheckListOrdemServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RelatorioCheckListOrdemServico([FromBody] ObterOrdemServicoResponse request)
        {
            try
            {
                // The report is built from the service order data posted by the client, typed as a
                // response DTO, not from anything this action loads.
                var pdf = relatorioModulo.GeraRelatorio(request);

                // The file name is set without an extension, so a browser that saves the file may
                // store it with no .pdf suffix.
                System.Net.Mime.ContentDisposition cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = "RelatorioCheckListOrdemServico",
                    Inline = true,  // false = prompt the user for downloading;  true = browser to try to show the file inline
                };
                // File is called without a download name, so it sets no Content-Disposition itself
                // and this header is the only one sent.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff asks the browser to keep to the declared application/pdf type instead of
                // guessing one from the content.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(pdf, "application/pdf");

            }
            catch (Exception erro)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(msg.StatusCode.GetValueOrDefault(500), msg.Value);
            }
        }
    }
}
