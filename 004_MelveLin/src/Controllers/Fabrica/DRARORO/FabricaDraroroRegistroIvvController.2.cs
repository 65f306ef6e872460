/*
 * Handles the DRARORO IVV warranty registration: listing invoices, reading one registration,
 * building its PDF either as a file or as a path, and sending a signed PDF. One module field,
 * built with a MobileRegistroGarantiaModulo, serves all the actions. The three GET routes take the
 * same six route values, which identify an invoice movement. These values are copied into a
 * FatMovimentoCapaBaseModel before the module is called.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Fabrica.DRARORO;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Fabrica.DRARORO.Modulos;
using MelveLin.DTO.Interfaces;
using MelveLin.Mobile.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.DRARORO
{
    public partial class FabricaDraroroRegistroIvvController
    {
        /// <summary>
        /// The mobile warranty registration module is handed to the IVV module at construction and
        /// is used only through it.
        /// </summary>
        private readonly FabricaDRARORORegistroIVVModulo modulo = new FabricaDRARORORegistroIVVModulo(new MobileRegistroGarantiaModulo());

        /// <summary>
        /// Errors are not caught here, so any failure goes through the handling of HttpPostBeltaro
        /// and the base controller.
        /// </summary>
        [HttpPostBeltaro("ObterNotas")]
        public ActionResult<List<FabricaDRARORORegistroIVVModel>> ObterNotas(FabricaDRARORORegistroIVVFiltroListaModel filtro)
        {
            return Ok(this.modulo.ObterLista(filtro));
        }

        [HttpGetBeltaro("{Empresa}/{Revenda}/{NumeroNotaFiscal}/{SerieNotaFiscal}/{TipoTransacao}/{Contador}")]
        public ActionResult<FabricaDRARORORegistroIVVDadosModel> ConsultaDadosRegistroGarantiaIvv(int Empresa, int Revenda, int NumeroNotaFiscal, string SerieNotaFiscal, string TipoTransacao, int Contador)
        {
            var parametros = new FatMovimentoCapaBaseModel() { Empresa = Empresa, Revenda = Revenda, NumeroNotaFiscal = NumeroNotaFiscal, SerieNotaFiscal = SerieNotaFiscal, TipoTransacao = TipoTransacao, Contador = Contador };
            // The key is passed to Obter together with the flag true. What the flag changes is
            // decided inside the module.
            return Ok(this.modulo.Obter(parametros, true));
        }

        [HttpGetBeltaro("PDF/{Empresa}/{Revenda}/{NumeroNotaFiscal}/{SerieNotaFiscal}/{TipoTransacao}/{Contador}")]
        public ActionResult<byte[]> GerarPDF(int Empresa, int Revenda, int NumeroNotaFiscal, string SerieNotaFiscal, string TipoTransacao, int Contador)
        {
            var parametros = new FatMovimentoCapaBaseModel() { Empresa = Empresa, Revenda = Revenda, NumeroNotaFiscal = NumeroNotaFiscal, SerieNotaFiscal = SerieNotaFiscal, TipoTransacao = TipoTransacao, Contador = Contador };
            // GerarPDF must assign both out arguments, so these empty starting values are always
            // replaced.
            string nomePdf = "";
            string stringBase64 = "";
            // The returned bytes become the file body, named with the first out value and sent
            // with a PDF content type. The second out value is ignored here.
            return new FileResponse(this.modulo.GerarPDF(parametros, out nomePdf, out stringBase64), nomePdf, "application/pdf");
        }

        [HttpGetBeltaro("PDF/Caminho/{Empresa}/{Revenda}/{NumeroNotaFiscal}/{SerieNotaFiscal}/{TipoTransacao}/{Contador}")]
        public ActionResult<string> GerarPDFCaminho(int Empresa, int Revenda, int NumeroNotaFiscal, string SerieNotaFiscal, string TipoTransacao, int Contador)
        {
            var parametros = new FatMovimentoCapaBaseModel() { Empresa = Empresa, Revenda = Revenda, NumeroNotaFiscal = NumeroNotaFiscal, SerieNotaFiscal = SerieNotaFiscal, TipoTransacao = TipoTransacao, Contador = Contador };
            string nomePdf = "";
            string caminhoPdf = "";
            // Runs the same generation as the PDF route, but the byte result is discarded and only
            // the second out value is returned, as text with 200.
            this.modulo.GerarPDF(parametros, out nomePdf, out caminhoPdf);
            return Ok(caminhoPdf);
        }

        [HttpPostBeltaro("PDF/Assinado")]
        public ActionResult<bool> EnviarPDFAssinado(FabricaDRAROROIvvPDFAssinadoModel parametros)
        {
            // The module's boolean is sent with 200, so false is still a successful HTTP response.
            return Ok(this.modulo.EnviarPDF(parametros));
        }
    }
}
