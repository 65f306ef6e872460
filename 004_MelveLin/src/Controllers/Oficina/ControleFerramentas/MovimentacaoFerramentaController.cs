/*
 * Serves the tool-control endpoints under Oficina/ControleFerramentas/MovimentacaoFerramenta:
 * listing tools, requesting and returning them, querying and editing requests, and producing PDF
 * reports. The work is split across three module fields. OfiFerramentaModulo answers the tool
 * list, OfiMovimentoFerramentaServiceModulo carries the calls that change state (request, return,
 * edit), and OfiMovimentoFerramentaModulo answers the request queries. Each report action builds
 * its own report module per call. Every action wraps its call in the same try/catch, which maps
 * any exception through ExceptionManager.RetornaMensagemDeErro to a status code and body and falls
 * back to 500.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Oficina.Modulo;
using System.Net.Mime;

namespace MelveLin.Controllers.Oficina.ControleFerramentas
{
    [Route("Oficina/ControleFerramentas/MovimentacaoFerramenta")]
    [ApiController]
    public partial class MovimentacaoFerramentaController : ControllerBase
    {
        private readonly OfiFerramentaModulo ofiFerramentaModulo = new OfiFerramentaModulo();
        /// <summary>
        /// Only the state-changing actions use this module, and they use none of its results, so
        /// success is signalled by not throwing and the controller supplies the reply text.
        /// </summary>
        private readonly OfiMovimentoFerramentaServiceModulo
            ofiMovimentoFerramentaServiceModulo = new OfiMovimentoFerramentaServiceModulo();
        private readonly OfiMovimentoFerramentaModulo ofiMovimentoFerramentaModulo = new OfiMovimentoFerramentaModulo();

        [HttpPost, Route("ObterListaFerramentas")]
        [ProducesResponseType(typeof(List<GetFerramentaByEmpresaRevendaResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<GetFerramentaByEmpresaRevendaResponseModel>> ObterListaFerramentas(
            GetFerramentaByEmpresaRevendaRequestModel request)
        {
            try
            {
                // All filtering is left to the module method; the request model is passed on
                // unchanged and its list is returned as is.
                return Ok(ofiFerramentaModulo.ObterListaFerramentaDisponivel(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("Requisitar")]
        [ProducesResponseType(typeof(List<string>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> RequisitarFerramentas(OfiMovimentoFerramentaRequisicaoModel request)
        {
            try
            {
                // The fixed success text below is reached only when this call returns normally;
                // any exception it raises skips that text and goes to the catch.
                ofiMovimentoFerramentaServiceModulo.RequisitarFerramenta(request);
                return Ok("Ferramenta requisitada com sucesso!");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// All three filters are route segments bound as int, so a call looks like
        /// .../ObterListaFerramentasRequisitadas/1/2/35; a non-numeric segment fails binding and
        /// ApiController answers 400 before the method runs.
        /// </summary>
        [HttpGet, Route("ObterListaFerramentasRequisitadas/{empresa}/{revenda}/{mecanico}")]
        [ProducesResponseType(typeof(List<OfiMovimentoFerramentaRequisitadaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiMovimentoFerramentaRequisitadaModel>> ObterListaFerramentasRequisitadas(
            int empresa, 
            int revenda,
            int mecanico)
        {
            try
            {
                return Ok(ofiMovimentoFerramentaModulo.ObterFerramentasRequisitadas(empresa, revenda, mecanico));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("Devolver")]
        [ProducesResponseType(typeof(List<string>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DevolverFerramentas(OfiMovimentoFerramentaRequisicaoModel request)
        {
            try
            {
                // A return takes the same request model as Requisitar, and its reply text is
                // likewise fixed and sent only if the service call does not throw.
                ofiMovimentoFerramentaServiceModulo.DevolverFerramenta(request);
                return Ok("Ferramenta devolvida com sucesso!");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("ObterListaRequisicaoFerramentas")]
        [ProducesResponseType(typeof(List<OfiMovimentoFerramentaListaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiMovimentoFerramentaListaModel>> ObterListaRequisicaoFerramenta(
            ConsultaRequisicaoFerramentasRequestModel request)
        {
            try
            {
                return Ok(ofiMovimentoFerramentaModulo.ObterListaRequisicaoFerramenta(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("ObterRequisicao")]
        [ProducesResponseType(typeof(OfiMovimentoFerramentaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OfiMovimentoFerramentaModel> ObterRequisicao(
            GetMovimentoFerramenta request)
        {
            try
            {
                // The lookup key arrives as a body model, not as route values, which is why this
                // read is a POST.
                return Ok(ofiMovimentoFerramentaModulo.ObterRequisicao(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPut, Route("AlterarRequisicao")]
        [ProducesResponseType(typeof(OfiMovimentoFerramentaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarRequisicao(
            OfiMovimentoFerramentaUpdateModel request)
        {
            try
            {
                // The reply is a fixed string, not the updated record; a caller that needs the new
                // state must read it again through ObterRequisicao.
                ofiMovimentoFerramentaServiceModulo.PutRequisicao(request);
                return Ok("Requisição alterada com sucesso!");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("GeraRelatorioDevolucoesPendentes")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult RelatorioDevolucoesPendentes(RequestRelDevolucoesPendentesModel request)
        {
            try
            {
                // The report module is created per call, not held in a field; GeraRelatorio
                // returns the finished PDF as a byte array.
                var relatorio = new RelatorioDevolucoesPendentesFerramentasModulo();
                byte[] report = relatorio.GeraRelatorio(request);
                // With Inline set, ToString yields an inline disposition whose name is
                // devolucoesPendentesFerramentas plus 14 digits (day, month, four-digit year,
                // 24-hour hour, minute, second) from the server's local clock, so browsers display
                // the PDF instead of saving it.
                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"devolucoesPendentesFerramentas{DateTime.Now.ToString("ddMMyyyyHHmmss")}.pdf",
                    Inline = true,
                };
                // Headers.Add throws if the key is already present, so this must stay the only
                // place that sets Content-Disposition for this action.
                Response.Headers.Add("Content-Disposition", cd.ToString());

                // File is given no download name, so the header added just above is the only
                // Content-Disposition.
                return File(report, System.Net.Mime.MediaTypeNames.Application.Pdf);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("GeraRelatorioFerramentasAlocadas")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult RelatorioFerramentasAlocadas(RequestRelDevolucoesPendentesModel request)
        {
            try
            {
                // This action takes the same request model type as the pending-returns report, so
                // both reports accept the same filters; only the module and the file name prefix
                // differ.
                var relatorio = new RelatorioFerramentasAlocadasModulo();
                byte[] report = relatorio.GeraRelatorio(request);
                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"ferramentasAlocadas{DateTime.Now.ToString("ddMMyyyyHHmmss")}.pdf",
                    Inline = true,
                };
                // Same inline disposition as the pending-returns report, with a
                // ferramentasAlocadas prefix and the same 14-digit local timestamp.
                Response.Headers.Add("Content-Disposition", cd.ToString());

                return File(report, System.Net.Mime.MediaTypeNames.Application.Pdf);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost, Route("GeraRelatorioMovimentacaoFerramentas")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult RelatorioMovimentacaoFerramentas(RequestRelMovimentacaoFerramentasModel request)
        {
            try
            {
                var relatorio = new RelatorioMovimentacaoFerramentasModulo();
                byte[] report = relatorio.GeraRelatorio(request);

                // Unlike the two reports above, passing a download name makes File set
                // Content-Disposition itself, as an attachment with this fixed name and no
                // timestamp, so browsers offer a download instead of showing the PDF.
                return File(report, System.Net.Mime.MediaTypeNames.Application.Pdf, "movimentacaoFerramentas.pdf");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
