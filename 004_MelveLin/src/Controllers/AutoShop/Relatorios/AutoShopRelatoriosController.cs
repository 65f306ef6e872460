/*
 * Produces budget documents for a contact. One endpoint builds a PDF with AutoShopOrcamentoReport
 * and returns it as a download. Two POST endpoints ask the same report to send the budget or the
 * service record by WhatsApp. All three build the report from company, branch and contact alone,
 * and all three turn exceptions into error responses through
 * ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Relatorios.AutoShop;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace MelveLin.Controllers.AutoShop.Relatorios
{
    [Route("Autoshop/Relatorios")]
    [ApiController]
   
    public partial class AutoShopRelatoriosController : ControllerBase
    {
        [HttpGet]
        [Route("Orcamento/{Empresa}/{Revenda}/{Contato}/{Usuario}")]
        public ActionResult Orcamento(int Empresa, int Revenda, long Contato, int Usuario)
        {
            try
            {
                AutoShopOrcamentoReport Report = new AutoShopOrcamentoReport(Empresa, Revenda, Contato);
                // The PDF is rendered before the file name is chosen, so a failure here returns an
                // error without the budget-number lookup running.
                var ByteArray = Report.CreatePDF();

                // The budget number decides the name. A number above zero gives AutoShopOrcamento,
                // while zero or a negative number gives AutoShopAtendimento, even though the PDF
                // bytes come from the same report either way.
                var nomeArquivo = new OfiOrcamentoModulo().ObterNroOrcamento(Empresa, Revenda, Contato) > 0 ? "AutoShopOrcamento" : "AutoShopAtendimento";

                // The file name is the prefix, an underscore, today formatted as ddMMyyyyHHmmss,
                // and the .pdf extension.
                ContentDisposition cd = new ContentDisposition()
                {
                    FileName = nomeArquivo + "_" + DateTime.Today.ToString("ddMMyyyyHHmmss") + ".pdf",
                    DispositionType = "attachment"
                };
                
                // The attachment disposition makes the browser save the PDF under the chosen name
                // instead of showing it inline. The header has to be set on Response before File()
                // returns.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells browsers to keep the declared application/pdf type instead of
                // guessing a type from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(ByteArray, "application/pdf");
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #region Envio Whatsapp

        [HttpPost]
        [Route("WhatsApp/Orcamento")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Geral.RetornoWhatsAppModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<RetornoWhatsAppModel> EnviarOrcamentoPorWhatsApp([FromBody] DTO.Models.Pecas.ImpressaoOrcamentoModel infoOrcamento)
        {
            try
            {
                // Only Empresa, Revenda and Contato from InfoContato are read. The
                // RetornoWhatsAppModel produced by EnvioOrcamentoPorWhatsApp is returned with 200.
                var report = new AutoShopOrcamentoReport(infoOrcamento.InfoContato.Empresa, infoOrcamento.InfoContato.Revenda, infoOrcamento.InfoContato.Contato);
                return Ok(report.EnvioOrcamentoPorWhatsApp());
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("WhatsApp/Atendimento")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Geral.RetornoWhatsAppModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<RetornoWhatsAppModel> EnviarAtendimentoPorWhatsApp([FromBody] DTO.Models.Pecas.ImpressaoOrcamentoModel infoOrcamento)
        {
            try
            {
                // The report is built exactly as in the budget endpoint; only the sending method
                // called on it differs.
                var report = new AutoShopOrcamentoReport(infoOrcamento.InfoContato.Empresa, infoOrcamento.InfoContato.Revenda, infoOrcamento.InfoContato.Contato);
                return Ok(report.EnvioAtendimentoPorWhatsApp());
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        #endregion
    }
}
