/*
 * Draws a fixed page header and a page-number label on each PDF page, using iTextSharp page
 * events. OnOpenDocument runs first and sets up the font, the writer's direct content layer and a
 * 50x50 template, which OnEndPage needs. OnEndPage then rebuilds three tables from the model: the
 * dealer contact block, the title with customer and vehicle data, and a category row. It writes
 * them at fixed offsets from the page top and writes "Página N" near the bottom right. The caller
 * shares Header and FechouPagina with it: each page end sets FechouPagina to "S", and the category
 * row is drawn only when Header is "Header".
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using System;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    class CheckListEntregaTecnicaITextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// Direct content layer of the writer, captured in OnOpenDocument; OnEndPage uses it for
        /// the page-number text, the separator line and the footer template.
        /// </summary>
        private PdfContentByte cb;
        private PdfTemplate footerTemplate;
        /// <summary>
        /// Helvetica with CP1252 encoding, not embedded; it measures and draws the page-number
        /// text.
        /// </summary>
        private BaseFont bf;
        /// <summary>
        /// Source of every header value; OnEndPage reads it at each page end and prints null
        /// strings as blanks through the "?? """ fallbacks.
        /// </summary>
        public CheckListEntregaTecnicaModel _model;
        /// <summary>
        /// Passed with "LX" to CNPMarcas.VerificaMarca; a true result selects the logoIxlaria
        /// image, otherwise the default logo is used.
        /// </summary>
        public string _marca;

        private string _header;
        /// <summary>
        /// Read at each page end, so a value set by the caller affects the following page ends.
        /// Only the exact string "Header" adds the category row; null or any other value leaves it
        /// out.
        /// </summary>
        public string Header { 
            get { return _header; }
            set { _header = value; }
        }

        private string _fechouPagina;
        /// <summary>
        /// Set to "S" by every OnEndPage call and never cleared in this class, so after the first
        /// page end it stays "S" unless the caller resets it.
        /// </summary>
        public string FechouPagina
        {
            get { return _fechouPagina; }
            set { _fechouPagina = value; }
        }

        public CheckListEntregaTecnicaITextEvents(CheckListEntregaTecnicaModel Model, string Marca)
        {
            _model = Model;
            _marca = Marca;
        }

        /// <summary>
        /// Runs once when the document opens. If a DocumentException is thrown it is swallowed, and
        /// bf, cb and footerTemplate stay unset for OnEndPage to use.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                cb = writer.DirectContent;

                footerTemplate = cb.CreateTemplate(50, 50);
            }
            catch (DocumentException) { }
        }

        /// <summary>
        /// The tables are built anew for each page, so the timestamp in the header shows when each
        /// page was closed, not when the document started.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);
            // Cabecalho - Header
            PdfPTable pdfCab = new PdfPTable(6);
            pdfCab.HorizontalAlignment = 0;
            pdfCab.TotalWidth = 565f;
            pdfCab.LockedWidth = true;
            // The widths add up to 565, which matches TotalWidth. Column 1 holds the logo, and
            // columns 2-6 are label, value, narrow spacer, label, value.
            pdfCab.SetWidths(new float[] { 115f, 50f, 200f, 10f, 65f, 125f });

            iTextSharp.text.Font font = new iTextSharp.text.Font();
            font.Size = 10;
            iTextSharp.text.Font fontClari = new iTextSharp.text.Font();
            fontClari.Size = 9;
            iTextSharp.text.Font fontClariHeader = new iTextSharp.text.Font();
            fontClariHeader.Size = 14;
            iTextSharp.text.Font fontClariPequena = new iTextSharp.text.Font();
            fontClariPequena.Size = 8;

            iTextSharp.text.Image gif = FuncoesGerais.PreparaImagemPDF(CNPMarcas.VerificaMarca(_marca, "LX") ? Resources.LogoSelrozo.logoIxlaria : Resources.LogoSelrozo.logo);
            gif.ScaleAbsolute(110f, 90f);
            gif.Border = 0;

            PdfPCell cellLogo = new PdfPCell(gif);
            // Spanning six rows keeps column 1 occupied in every row of pdfCab, so each later row
            // only needs five cells to fill columns 2-6.
            cellLogo.Rowspan = 6;
            cellLogo.Colspan = 1;
            cellLogo.Border = 0;

            PdfPCell cellNomeConc = new PdfPCell(new Phrase(new Paragraph(_model.Concessionaria ?? "", font)));
            cellNomeConc.Rowspan = 1;
            cellNomeConc.Colspan = 2;
            cellNomeConc.Border = 0;

            PdfPCell cellEspacador = new PdfPCell(new Phrase(new Paragraph()));
            cellEspacador.Border = 0;
            cellEspacador.FixedHeight = 10;

            PdfPCell cellData = new PdfPCell(new Phrase(new Paragraph(DateTime.Now.ToString(), fontClari)));
            cellData.Border = 0;

            // Row 1 is logo, name (columns 2-3), spacer, spacer, date, which fills six columns.
            // Row 2 is the five spacers that follow, in columns 2-6 beside the logo. Rows 3-6 are
            // then added five cells at a time.
            pdfCab.AddCell(cellLogo);
            pdfCab.AddCell(cellNomeConc);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellData);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellEspacador);

            // Prim. Linha de Endereço e Complemento
            PdfPCell cellEnd = new PdfPCell(new Phrase(new Paragraph("Endereço: ", fontClari)));
            cellEnd.Border = 0;

            PdfPCell cellEndereco = new PdfPCell(new Phrase(new Paragraph(_model.Endereco ?? "", fontClari)));
            cellEndereco.Border = 0;

            PdfPCell cellComplemento = new PdfPCell(new Phrase(new Paragraph("Complemento: ", fontClari)));
            cellComplemento.Border = 0;

            PdfPCell cellCompl = new PdfPCell(new Phrase(new Paragraph(_model.Complemento ?? "", fontClari)));
            cellCompl.Border = 0;

            pdfCab.AddCell(cellEnd);
            pdfCab.AddCell(cellEndereco);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellComplemento);
            pdfCab.AddCell(cellCompl);

            // Segunda Linha de Bairro e CEP
            PdfPCell cellBairro = new PdfPCell(new Phrase(new Paragraph("Bairro: ", fontClari)));
            cellBairro.Border = 0;

            PdfPCell cellBairr = new PdfPCell(new Phrase(new Paragraph(_model.Bairro ?? "", fontClari)));
            cellBairr.Border = 0;

            PdfPCell cellCEP = new PdfPCell(new Phrase(new Paragraph("CEP: ", fontClari)));
            cellCEP.Border = 0;

            PdfPCell cellC = new PdfPCell(new Phrase(new Paragraph(_model.CEP ?? "", fontClari)));
            cellC.Border = 0;

            pdfCab.AddCell(cellBairro);
            pdfCab.AddCell(cellBairr);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellCEP);
            pdfCab.AddCell(cellC);

            // Terceira Linha de Cidade e Telefone
            PdfPCell cellCidade = new PdfPCell(new Phrase(new Paragraph("Cidade: ", fontClari)));
            cellCidade.Border = 0;

            PdfPCell cellCid = new PdfPCell(new Phrase(new Paragraph(_model.Cidade ?? "", fontClari)));
            cellCid.Border = 0;

            PdfPCell cellTelefone = new PdfPCell(new Phrase(new Paragraph("Telefone: ", fontClari)));
            cellTelefone.Border = 0;

            // The phone prints only when Telefone is non-null and non-empty, as DDD-number; for
            // example DDD 11 and "12345678" give "11-12345678". A null Telefone makes the ?.
            // expression null, the comparison is false, and the cell is blank.
            PdfPCell cellTel = new PdfPCell(new Phrase(new Paragraph(_model.Telefone?.Length > 0 ? _model.DDDTelefone.ToString() + "-" + _model.Telefone.ToString() : "", fontClari)));
            cellTel.Border = 0;

            pdfCab.AddCell(cellCidade);
            pdfCab.AddCell(cellCid);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellTelefone);
            pdfCab.AddCell(cellTel);

            // Quarta Linha de Email e Fax
            PdfPCell cellEmail = new PdfPCell(new Phrase(new Paragraph("Email: ", fontClari)));
            cellEmail.Border = 0;

            PdfPCell cellEm = new PdfPCell(new Phrase(new Paragraph(_model.Email ?? "", fontClari)));
            cellEm.Border = 0;

            PdfPCell cellFax = new PdfPCell(new Phrase(new Paragraph("Fax: ", fontClari)));
            cellFax.Border = 0;

            // Unlike the phone check, IsNullOrWhiteSpace also blanks a fax made only of spaces.
            PdfPCell cellF = new PdfPCell(new Phrase(new Paragraph(String.IsNullOrWhiteSpace(_model.Fax) ? "" : _model.DDDFax.ToString() + "-" + _model.Fax, fontClari)));
            cellF.Border = 0;

            pdfCab.AddCell(cellEmail);
            pdfCab.AddCell(cellEm);
            pdfCab.AddCell(cellEspacador);
            pdfCab.AddCell(cellFax);
            pdfCab.AddCell(cellF);

            // Título
            PdfPTable pdfCab2 = new PdfPTable(4);
            pdfCab2.HorizontalAlignment = 0;
            pdfCab2.TotalWidth = 565f;
            pdfCab2.LockedWidth = true;
            // The widths add up to 565. The title takes row 1 across all four columns, then come
            // label/value pairs (Cliente/Consultor, Chassi/Modelo), and the notice takes the last
            // row across all four columns.
            pdfCab2.SetWidths(new float[] { 40f, 200f, 50f, 275f });

            PdfPCell cellTitulo = new PdfPCell(new Phrase(new Paragraph("CHECK-LIST DE ENTREGA", fontClariHeader)));
            cellTitulo.Rowspan = 1;
            cellTitulo.Colspan = 4;
            cellTitulo.Border = 0;
            cellTitulo.HorizontalAlignment = Element.ALIGN_CENTER;

            // Dados da Ficha
            PdfPCell cellClie = new PdfPCell(new Phrase(new Paragraph("Cliente: ", fontClari)));
            cellClie.Border = 0;

            PdfPCell cellCli = new PdfPCell(new Phrase(new Paragraph(_model.Cliente ?? "", fontClari)));
            cellCli.Border = 0;

            PdfPCell cellCons = new PdfPCell(new Phrase(new Paragraph("Consultor: ", fontClari)));
            cellCons.Border = 0;

            PdfPCell cellCon = new PdfPCell(new Phrase(new Paragraph(_model.Consultor ?? "", fontClari)));
            cellCon.Border = 0;

            PdfPCell cellChas = new PdfPCell(new Phrase(new Paragraph("Chassi: ", fontClari)));
            cellChas.Border = 0;

            PdfPCell cellCha = new PdfPCell(new Phrase(new Paragraph(_model.Chassi ?? "", fontClari)));
            cellCha.Border = 0;

            PdfPCell cellModelo = new PdfPCell(new Phrase(new Paragraph("Modelo: ", fontClari)));
            cellModelo.Border = 0;

            PdfPCell cellMo = new PdfPCell(new Phrase(new Paragraph(_model.Modelo ?? "", fontClari)));
            cellMo.Border = 0;

            PdfPCell cellAtencao = new PdfPCell(new Phrase(new Paragraph("ATENÇÃO: As informações abaixo não dispensam a leitura completa do Manual do Proprietário e do Livreto de Garantia.",
                fontClari)));
            cellAtencao.Rowspan = 1;
            cellAtencao.Colspan = 4;
            cellAtencao.Border = 0;
            cellAtencao.HorizontalAlignment = Element.ALIGN_CENTER;

            pdfCab2.AddCell(cellTitulo);
            pdfCab2.AddCell(cellClie);
            pdfCab2.AddCell(cellCli);
            pdfCab2.AddCell(cellCons);
            pdfCab2.AddCell(cellCon);
            pdfCab2.AddCell(cellChas);
            pdfCab2.AddCell(cellCha);
            pdfCab2.AddCell(cellModelo);
            pdfCab2.AddCell(cellMo);
            pdfCab2.AddCell(cellAtencao);

            // Categorias
            PdfPTable pdfCab3 = new PdfPTable(5);
            pdfCab3.HorizontalAlignment = 0;
            pdfCab3.TotalWidth = 565f;
            pdfCab3.LockedWidth = true;
            // The widths add up to 565. The single row is two spacers in columns 1-2, "Preparação
            // do Veículo" across columns 3-4, and "Entrega" in column 5.
            pdfCab3.SetWidths(new float[] { 25f, 325f, 70f, 70f, 75f });

            PdfPCell cellPrep = new PdfPCell(new Phrase(new Paragraph("Preparação do Veículo", fontClariPequena)));
            // Both category boxes have no bottom border, so they stay open below. The preparation
            // box also has no right border, so only the Entrega cell's edge divides them.
            cellPrep.BorderWidthBottom = 0f;
            cellPrep.BorderWidthRight = 0f;
            cellPrep.Colspan = 2;

            PdfPCell cellEntr = new PdfPCell(new Phrase(new Paragraph("Entrega", fontClariPequena)));
            cellEntr.BorderWidthBottom = 0f;

            pdfCab3.AddCell(cellEspacador);
            pdfCab3.AddCell(cellEspacador);
            pdfCab3.AddCell(cellPrep);
            pdfCab3.AddCell(cellEntr);

            // The text starts 50 points left of the page's right edge and 30 points above its
            // bottom. On a 595-point-wide page, for example, that is x = 545.
            int pageN = writer.PageNumber;
            string textoPagina = "Página " + pageN.ToString();
            cb.BeginText();
            cb.SetFontAndSize(bf, fontClariPequena.Size);
            cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
            cb.ShowText(textoPagina);
            cb.EndText();
            // The width of the label in points at size 8. Adding it to the start x places the
            // template right after the last character.
            float len = bf.GetWidthPoint(textoPagina, fontClariPequena.Size);

            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

            // With LockedWidth set, this width replaces the 565 used above. SetWidths values are
            // relative, so the six columns scale in proportion to the page width minus 20.
            pdfCab.TotalWidth = document.PageSize.Width - 20;
            pdfCab.WidthPercentage = 100;
            // All rows (0 to -1) are written with their top-left corner 10 points in from the left
            // edge and 10 points below the page top.
            pdfCab.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);
            // The separator line is drawn 100 points below the page top. pdfCab2 starts 1 point
            // under it, and the category row starts at 165 points. These offsets are fixed and do
            // not follow the height the tables actually take.
            cb.MoveTo(15, document.PageSize.Height - 100);
            cb.LineTo(document.PageSize.Width - 15, document.PageSize.Height - 100);
            cb.Stroke();
            pdfCab2.TotalWidth = document.PageSize.Width - 30;
            pdfCab2.WidthPercentage = 100;
            pdfCab2.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 101, writer.DirectContent);

            FechouPagina = "S";

            if (Header == "Header")
            {
                pdfCab3.TotalWidth = document.PageSize.Width - 30;
                pdfCab3.WidthPercentage = 100;
                pdfCab3.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 165, writer.DirectContent);
            }
        }
    }
}
