/*
 * Serves an AutoShop service order report, either as an inline PDF or by sending it through
 * WhatsApp. Both routes build AutoShopOrdemServicoReport from company, dealership and order number
 * and differ only in what they ask of it. Errors in either route are mapped by the shared
 * exception manager, with 500 as the default status.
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
    public partial class AutoShopRelatoriosController
    {
        [HttpGet]
        [Route("OrdemServico/{Empresa}/{Revenda}/{NroOs}/{Usuario}")]
        public ActionResult OrdemServico(int Empresa, int Revenda, long NroOs, int Usuario)
        {
            try
            {
                AutoShopOrdemServicoReport Report = new AutoShopOrdemServicoReport(Empresa, Revenda, NroOs);
                byte[] ByteArray = Report.CreatePDF();
                ContentDisposition cd = new ContentDisposition
                {
                    FileName = "AutoShopOrdemServico_" + DateTime.Today.ToString("ddMMyyyyHHmmss") + ".pdf",
                    Inline = true  // false = prompt the user for downloading;  true = browser to try to show the file inline
                };
                // Content-Disposition is set by hand because File() is called without a file name.
                // nosniff stops the browser from treating the bytes as anything other than
                // application/pdf.
                Response.Headers.Add("Content-Disposition", cd.ToString());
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
        [Route("WhatsApp/OrdemServico")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Geral.RetornoWhatsAppModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<RetornoWhatsAppModel> EnviarOrdemServicoPorWhatsApp([FromBody] DTO.Models.Pecas.ImpressaoOrcamentoModel infoOrcamento)
        {
            try
            {
                // Company and dealership come from InfoContato and the order number from
                // NumeroOrdemServico. A missing body or InfoContato throws NullReferenceException,
                // which the catch maps like any other error.
                var report = new AutoShopOrdemServicoReport(infoOrcamento.InfoContato.Empresa, infoOrcamento.InfoContato.Revenda, infoOrcamento.NumeroOrdemServico);
                // Whatever the report's send method returns is sent with status 200.
                return Ok(report.EnvioOrdemServicoPorWhatsApp());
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
