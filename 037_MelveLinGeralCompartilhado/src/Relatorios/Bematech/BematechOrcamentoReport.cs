/*
 * Renders a quote as a PDF on a narrow single-column page and returns the file as a byte array.
 * GeraPDFPadraoBematech opens one iText Document over a MemoryStream, stores it in PdfDocBematech,
 * and calls the section builders in a fixed order: logo, company data, quote and contact numbers,
 * order data, parts list, grand total, payment forms, observations and signature. Each builder
 * appends its own PdfPTable objects to that shared document, so sections print in call order and
 * the builders can only work between its Open and Close. Data comes from the Model given to the
 * constructor and from the page-events object, whose FechouPagina and Header flags the payment
 * section updates between tables. The parts section picks its column layout from print options in
 * ImpressaoOrcamentoModel and returns the parts total that feeds the grand total.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;
using MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech.Pdf;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Compartilhado.Relatórios.Bematech.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MelveLin.Geral.Compartilhado.Relatorios.Bematech
{
    /// <summary>
    /// Builds the quote PDF from a BematechOrcamentoModel; every section method reads Model, so an
    /// instance needs a non-null model before CreatePDF is called.
    /// </summary>
    public class BematechOrcamentoReport
    {
        /// <summary>
        /// Source of all quote data: header, client, vehicle, parts and payments. It defaults to
        /// null in the constructor, and the first dereference (Model.Header when the events object
        /// is created) would then throw inside the try block of GeraPDFPadraoBematech.
        /// </summary>
        BematechOrcamentoModel Model;

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// Copies the three identifiers into their properties and keeps the model reference as
        /// given; nothing is validated here.
        /// </summary>
        public BematechOrcamentoReport(int empresa, int revenda, long contato, BematechOrcamentoModel model = null)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            this.Contato = contato;
            Model = model;
        }

        /// <summary>
        /// Usable line width in points: the page is 227 points wide with 13.5-point left and right
        /// margins, and 227 - 13.5 - 13.5 = 200. Nearly every table locks its total width to this
        /// value.
        /// </summary>
        private const float TamanhoLinhaSemMargens = 200;

        /// <summary>
        /// Public entry point; it only forwards to GeraPDFPadraoBematech. The configuration
        /// argument supplies the parts-column print options and the observation text.
        /// </summary>
        public byte[] CreatePDF(ImpressaoOrcamentoModel configuracaoOrcamento)
        {
            return GeraPDFPadraoBematech(configuracaoOrcamento);
        }

        /// <summary>
        /// Document being written by the current GeraPDFPadraoBematech call. All Gera* helpers and
        /// the payment section add to it, so they must only run after it is assigned and opened in
        /// that method and before it is closed.
        /// </summary>
        private Document PdfDocBematech;
        /// <summary>
        /// Shared 8-point font used for most labels and values; sections that need 8.5 points
        /// create a local FontH2 instead.
        /// </summary>
        private readonly Font FontH1 = new Font() { Size = 8 };

        /// <summary>
        /// Writes the whole PDF into memory and returns its bytes. Sections are added in the order
        /// called below, and their order in the file is the order on the page.
        /// </summary>
        public byte[] GeraPDFPadraoBematech(ImpressaoOrcamentoModel configuracaoOrcamento)
        {
            using (var memory = new MemoryStream())
            {
                // Page of 227 by 850.38 points with margins left 13.5, right 13.5, top 7 and
                // bottom 0; the left/right margins are what make the 200-point line width fit
                // exactly.
                var doc = PdfDocBematech = new Document(new Rectangle(227f, 850.38f), 13.5f, 13.5f, 7f, 0f);
                try
                {
                    var ITextEvents = new BematechOrcamentoITextEvents(Model.Header, false);
                    // The page-event handler must be attached before Open so it sees the first
                    // page start; it receives the quote header from the model and a false flag.
                    PdfWriter.GetInstance(PdfDocBematech, memory).PageEvent = ITextEvents;

                    PdfDocBematech.Open();

                    PdfDocBematech.Add(new Chunk(""));

                    GeraCabecalhoBematech(ITextEvents);
                    GeraDadosFornecedorBematech(ITextEvents);
                    GeraDadosTituloServicoBematech(ITextEvents);
                    GeraDadosCategoriaBematech(ITextEvents);

                    // Both placeholders are integer zero and are converted to decimal when passed
                    // on, so the printed grand total equals the parts total alone; with parts
                    // summing to 150.00 the TOTAL line shows 150.00.
                    var solicitacaoTotalGeral = 0;
                    var totalPecas = GeraDadosPecasPadraoTorrinor(ITextEvents, configuracaoOrcamento);
                    var valorTotalDaNota = 0;

                    GeraDadosValorTotalDaNota(valorTotalDaNota, totalPecas, solicitacaoTotalGeral);

                    GeraDadosFormaPagamentoBematech(ITextEvents);
                    // Right - Left of the document is 213.5 - 13.5 = 200, the same width as the
                    // other tables, so the observation block lines up with them.
                    PdfDocBematech.Add(FormataObservacoes(PdfDocBematech.Right - PdfDocBematech.Left, configuracaoOrcamento.Observacao));

                    GeraAssinaturaBematech();

                    // Close must come before ToArray: closing the document finishes writing the
                    // PDF into the stream, and MemoryStream.ToArray still returns the bytes after
                    // the writer has closed the stream.
                    PdfDocBematech.Close();

                    return memory.ToArray();
                }
                catch (Exception ex)
                {
                    // Any failure while building reaches the caller as a plain Exception that
                    // carries only the original message.
                    throw new Exception(ex.Message);
                }
                finally
                {
                    // Runs whether building succeeded or threw, so the document is disposed on
                    // both paths.
                    doc?.Dispose();
                }
            }
        }



        /// <summary>
        /// Prints the payment-forms block only when the report type is Pagamento and
        /// Model.Pagamentos has at least one entry; otherwise it adds nothing. Layout: a spacer and
        /// title table, a two-column heading row, then one two-column table per payment.
        /// </summary>
        private void GeraDadosFormaPagamentoBematech(BematechOrcamentoITextEvents ITextEvents)
        {
            if (Model.Header.TipoRelatorio == TipoRelatorioEnum.Pagamento)
            {

                var FontH2 = new Font() { Size = 8.5f };

                if (Model.Pagamentos != null && Model.Pagamentos.Count > 0)
                {
                    // One-column table: a 5-point blank spacer row followed by a 15-point row with
                    // the section title.
                    var pdftablePagamento = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();
                    var cellPagtoFormasPagamento = new PdfCellModel() { Border = 0, FixedHeight = 5f, Paragrafo = new Paragraph(string.Empty, FontH2) }.PdfCell();
                    pdftablePagamento.AddCell(cellPagtoFormasPagamento);
                    cellPagtoFormasPagamento = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, FixedHeight = 15f, Paragrafo = new Paragraph("Formas de Pagamento", FontH2) }.PdfCell();
                    pdftablePagamento.AddCell(cellPagtoFormasPagamento);
                    PdfDocBematech.Add(pdftablePagamento);

                    // After each table is added, a page break may have happened; when the events
                    // object reports FechouPagina as "S" it is reset to "N" and Header is set to
                    // "S", and this check is repeated after the next table for the same reason.
                    if (ITextEvents.FechouPagina == "S")
                    {
                        ITextEvents.FechouPagina = "N";
                        ITextEvents.Header = "S";
                    }

                    // Heading row with columns 80 and 49.5 wide inside the locked 200-point table
                    // width; each payment row below reuses the same widths so values line up under
                    // the headings.
                    var pdftableCondPag = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 80, 49.5f }, NumCollumn = 2 }.PdfPTable();
                    var cellPagtoCondPagTitle = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, Paragrafo = new Paragraph("Cond. Pagamento", FontH1), Colspan = 1 }.PdfCell();
                    var cellPagtoValorTitle = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT, Paragrafo = new Paragraph("Valor", FontH1), Colspan = 1 }.PdfCell();
                    pdftableCondPag.AddCell(cellPagtoCondPagTitle);
                    pdftableCondPag.AddCell(cellPagtoValorTitle);
                    PdfDocBematech.Add(pdftableCondPag);

                    if (ITextEvents.FechouPagina == "S")
                    {
                        ITextEvents.FechouPagina = "N";
                        ITextEvents.Header = "S";
                    }

                    // Each payment gets its own table, so rows are added to the document one at a
                    // time rather than as a single table.
                    foreach (var pagamento in Model.Pagamentos)
                    {
                        pdftableCondPag = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 80, 49.5f }, NumCollumn = 2 }.PdfPTable();
                        var cellCondPagtoValor = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, Paragrafo = new Paragraph(pagamento.Condicao, FontH1), Colspan = 1 }.PdfCell();
                        // The value uses the N2 format, two decimals with the current culture's
                        // separators; this cell passes no font, unlike the condition cell beside
                        // it.
                        var cellValorPagto = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT, Paragrafo = new Paragraph(pagamento.Valor.ToString("N2")), Colspan = 1 }.PdfCell();
                        pdftableCondPag.AddCell(cellCondPagtoValor);
                        pdftableCondPag.AddCell(cellValorPagto);
                        PdfDocBematech.Add(pdftableCondPag);
                    }
                }
            }

        }

        /// <summary>
        /// Builds a one-column table of the given width: a centered title row, the observation
        /// text, and a 24-point blank row that leaves space after the block.
        /// </summary>
        public PdfPTable FormataObservacoes(float largura, string observacao)
        {
            var PdfTbObs = new PdfPTable(1) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = largura, LockedWidth = true };
            PdfTbObs.SetWidths(new float[] { largura });
            var FontH2 = new Font() { Size = 8.5f };
            // A Border value of 1 selects only the top edge in iText, so the title gets a rule
            // above it and no box.
            PdfTbObs.AddCell(new PdfPCell(new Paragraph("OBSERVAÇÕES:", FontH2)) { Border = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 18 });
            PdfTbObs.AddCell(new PdfPCell(new Paragraph(observacao, FontH2)) { Border = 0, VerticalAlignment = Element.ALIGN_TOP, HorizontalAlignment = Element.ALIGN_LEFT });
            PdfTbObs.AddCell(new PdfPCell(new Paragraph(" ", FontH2)) { Border = 0, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 24 });
            return PdfTbObs;
        }

        /// <summary>
        /// Adds the logo in a one-column, full-width table. The image comes from the LogoMarca of
        /// the events object's model and is scaled to 60 by 60 through PdfCellImageModel.
        /// </summary>
        private float GeraCabecalhoBematech(BematechOrcamentoITextEvents dados)
        {
            Image image = new PdfCellImageModel() { BorderImage = 0, WidthImage = 60, HeightImage = 60, LogoMarcaImage = dados.Model.LogoMarca }.PdfImageCell();
            var Cell = new PdfCellModel() { Border = 0, Colspan = 1, HorizontalAlignment = Element.ALIGN_CENTER, LogoCell = image }.PdfCell();

            var pdfTable = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();
            pdfTable.AddCell(Cell);

            PdfDocBematech.Add(pdfTable);
            // Because the table has a locked width, iText can compute its height at this point;
            // the value is returned to the caller.
            return pdfTable.TotalHeight;
        }

        /// <summary>
        /// Adds the company block as three tables stacked in order: a one-column table for trade
        /// name and address, a two-column table for district and city, and a three-column table for
        /// state, phone, fax and e-mail.
        /// </summary>
        private void GeraDadosFornecedorBematech(BematechOrcamentoITextEvents dados)
        {

            #region CABEÇALHO

            // Column widths 34, 84 and 82 add up to the 200-point line; in this table UF, Fone and
            // Fax share the first row and E-mail fills the second.
            var pdfTableFornecedor = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 34, 84, 82 }, NumCollumn = 3 }.PdfPTable();
            var pdfTable1 = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();
            var pdfTable2 = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 100, 100 }, NumCollumn = 2 }.PdfPTable();

            var pCell1 = new PdfCellModel() { Border = 0, Colspan = 3, Paragrafo = new Paragraph("Nome Fantasia.: " + dados.Model.Concessionaria, this.FontH1) }.PdfCell();
            var pCell2 = new PdfCellModel() { Border = 0, Colspan = 3, Paragrafo = new Paragraph("End.: " + dados.Model.Endereco, this.FontH1) }.PdfCell();

            var pCell5 = new PdfCellModel() { Border = 0, Colspan = 1, Paragrafo = new Paragraph("Bairro: " + dados.Model.Bairro, this.FontH1) }.PdfCell();
            var pCell6 = new PdfCellModel() { Border = 0, Colspan = 1, Paragrafo = new Paragraph("Cidade.: " + dados.Model.Cidade, FontH1) }.PdfCell();
            var pCell7 = new PdfCellModel() { Border = 0, Colspan = 1, Paragrafo = new Paragraph("UF: " + dados.Model.Uf, FontH1) }.PdfCell();

            // Area code and number print only when they are above zero; the number goes through
            // "####-####", so 32345678 becomes 3234-5678 and a nine-digit 912345678 becomes
            // 91234-5678, giving for example "Fone: 11 - 3234-5678". With both zero the text is
            // "Fone:  - ".
            var pCell8 = new PdfCellModel() { Border = 0, Colspan = 1, Paragrafo = new Paragraph("Fone: " + (dados.Model.DddTelefone > 0 ? dados.Model.DddTelefone.ToString() : "") + " - " + (dados.Model.Telefone > 0 ? dados.Model.Telefone.ToString("####-####") : ""), this.FontH1) }.PdfCell();
            // Same rule as the phone line; the cell asks for two columns but starts in the last
            // column of its row.
            var pCell9 = new PdfCellModel() { Border = 0, Colspan = 2, Paragrafo = new Paragraph("Fax: " + (dados.Model.DddFax > 0 ? dados.Model.DddFax.ToString() : "") + " - " + (dados.Model.Fax > 0 ? dados.Model.Fax.ToString("####-####") : ""), this.FontH1) }.PdfCell();

            // A null e-mail prints as an empty value rather than failing the concatenation.
            var pCell10 = new PdfCellModel() { Border = 0, Colspan = 3, Paragrafo = new Paragraph("E-mail: " + (dados.Model.Email ?? string.Empty), this.FontH1) }.PdfCell();

            #endregion CABEÇALHO

            // Cells are added in a different order from their creation; which table each cell
            // joins decides where it prints.
            pdfTable1.AddCell(pCell1);
            pdfTable1.AddCell(pCell2);

            pdfTable2.AddCell(pCell5);
            pdfTable2.AddCell(pCell6);

            pdfTableFornecedor.AddCell(pCell7);
            pdfTableFornecedor.AddCell(pCell8);
            pdfTableFornecedor.AddCell(pCell9);
            pdfTableFornecedor.AddCell(pCell10);

            PdfDocBematech.Add(pdfTable1);
            PdfDocBematech.Add(pdfTable2);
            PdfDocBematech.Add(pdfTableFornecedor);

        }

        /// <summary>
        /// Adds a centered one-column title block with the quote number and the contact number,
        /// separated from the company data by a thin top rule.
        /// </summary>
        private void GeraDadosTituloServicoBematech(BematechOrcamentoITextEvents dados)
        {

            #region CABEÇALHO

            var pdfTable = new PdfPTableModel { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();

            // Both fonts keep FontH1's family with larger sizes, 11 and 10 points.
            var fontH1Bold = new Font(FontH1.Family, 11);
            var Font2Bold = new Font(FontH1.Family, 10);

            // Prints NroOrcamento when it is positive and falls back to the contact number
            // otherwise; with NroOrcamento 0 and Contato 5531 the title reads "Orçamento Nº:
            // 5531".
            var pCell5_1Model = new PdfCellModel() { BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.1f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_CENTER, Paragrafo = new Paragraph($"Orçamento Nº: {(dados.Model.NroOrcamento > 0 ? dados.Model.NroOrcamento : dados.Model.Contato)}", fontH1Bold) };
            var pCell5_1 = pCell5_1Model.PdfCell();
            var pCell6_1Model = new PdfCellModel() { BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_CENTER, Paragrafo = new Paragraph($"Contato Nº: {dados.Model.Contato}", fontH1Bold) };
            var pCell6_1 = pCell6_1Model.PdfCell();

            #endregion CABEÇALHO

            // The quote line comes first, so the 0.1-point top rule of its cell sits above both
            // lines.
            pdfTable.AddCell(pCell5_1);
            pdfTable.AddCell(pCell6_1);

            PdfDocBematech.Add(pdfTable);

        }

        /// <summary>
        /// Adds the order data as a one-column table: order date, validity date, client name,
        /// CPF/CNPJ and salesperson, in the order the cells are added below.
        /// </summary>
        private void GeraDadosCategoriaBematech(BematechOrcamentoITextEvents dados)
        {
            var pdftablePedido = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();

            var cellDadosPedido = new PdfCellModel() { BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph($"SITUAÇÃO: {Model.Header.DtaOrcamento} ", FontH1) }.PdfCell();
            // Dates are printed as two-digit day and month with a four-digit year; this first row
            // carries the 0.3-point top rule that separates the block.
            var cellDadosPedido1 = new PdfCellModel() { BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("DATA PEDIDO: " + Model.Header.DtaOrcamento.ToString("dd/MM/yyyy") + " ", FontH1) }.PdfCell();
            var cellDadosPedido2 = new PdfCellModel() { BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("DATA VALIDADE: " + Model.Header.DataValidade.ToString("dd/MM/yyyy") + " ", FontH1) }.PdfCell();

            var cellDadosPedido3 = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph($"OPERAÇÃO: {Model.Header.Departamento} - {Model.Header.NomeDepartamento}", FontH1) }.PdfCell();
            var cellDadosPedido4 = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph($"VENDEDOR: {Model.Veiculo.Vendedor} - {Model.Header.Atendente}", FontH1) }.PdfCell();
            var cellDadosPedido5 = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("CLIENTE: " + Model.Cliente.Nome, FontH1) }.PdfCell();
            // FisJur "J" prints the CNPJ, converted with ToLong and masked as 00.000.000/0000-00,
            // so 12345678000195 becomes 12.345.678/0001-95; any other value prints the CPF masked
            // as 000.000.000-00, with the leading zeros of the mask padding short numbers, so
            // 1234567890 becomes 012.345.678-90.
            var cellDadosPedido6 = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("CPF/CNPJ: " + (Model.Cliente.FisJur == "J" ? Model.Cliente.Cnpj.ToLong().ToString(@"00\.000\.000\/0000\-00") : Model.Cliente.Cpf.ToString(@"000\.000\.000\-00")), FontH1) }.PdfCell();

            // Only these five cells are added, and this order sets the printed order.
            pdftablePedido.AddCell(cellDadosPedido1);
            pdftablePedido.AddCell(cellDadosPedido2);
            pdftablePedido.AddCell(cellDadosPedido5);
            pdftablePedido.AddCell(cellDadosPedido6);
            pdftablePedido.AddCell(cellDadosPedido4);

            PdfDocBematech.Add(pdftablePedido);

        }

        /// <summary>
        /// Prints a fixed four-column parts list from the given list and returns the sum of the
        /// line totals. Each part uses two tables: one with item, code, description and unit, and
        /// one with quantity, unit price and line total.
        /// </summary>
        private decimal GeraDadosPecasVinculadasPadraoTorrinor(List<BematechOrcamentoPecaModel> dados)
        {
            var FontH2 = new Font() { Size = 8.5f };

            #region CATEGORIA - PEÇAS

            // SetWidths takes relative widths that iText scales to the locked total width, here a
            // single full-width column.
            var pdftableItensVendidos = new PdfPTable(1) { HorizontalAlignment = Element.ALIGN_LEFT, LockedWidth = true, TotalWidth = TamanhoLinhaSemMargens };
            pdftableItensVendidos.LockedWidth = true;
            pdftableItensVendidos.SetWidths(new float[] { TamanhoLinhaSemMargens });

            var cellItensVendidos = new PdfPCell(new Paragraph(" DESCRIÇÃO DOS PRODUTOS", FontH2)) { BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f };
            pdftableItensVendidos.AddCell(cellItensVendidos);

            PdfDocBematech.Add(pdftableItensVendidos);

            #endregion CATEGORIA - PEÇAS

            #region CABEÇALHO PEÇAS

            // Relative widths 24, 63, 63 and 50 add up to 200, matching the locked table width.
            var pdftableHeaderPecas = new PdfPTable(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            pdftableHeaderPecas.SetWidths(new float[] { 24, 63, 63, 50 });

            var cellHeaderPecasItem = new PdfPCell(new Paragraph("Item", FontH1)) { Colspan = 1, Border = 0 };
            var cellHeaderPecasCodigo = new PdfPCell(new Paragraph("Código", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            var cellHeaderPecasDescricao = new PdfPCell(new Paragraph("Descrição", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            var cellHeaderPecasUn = new PdfPCell(new Paragraph("UN.", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };

            pdftableHeaderPecas.AddCell(cellHeaderPecasItem);
            pdftableHeaderPecas.AddCell(cellHeaderPecasCodigo);
            pdftableHeaderPecas.AddCell(cellHeaderPecasDescricao);
            pdftableHeaderPecas.AddCell(cellHeaderPecasUn);

            PdfDocBematech.Add(pdftableHeaderPecas);

            // Second header row: widths 62, 43, 48 and 48; Qtd. spans the first two columns, Vlr.
            // Unitário the third and Valor Total the rest.
            var pdftableHeaderPecasTotal = new PdfPTable(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            pdftableHeaderPecasTotal.SetWidths(new float[] { 62, 43, 48, 48 });

            var cellHeaderPecasQtd = new PdfPCell(new Paragraph("Qtd.", FontH1)) { Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
            var cellHeaderPecasVlrUN = new PdfPCell(new Paragraph("Vlr. Unitário", FontH1)) { Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            var cellHeaderPecasVlrTotal = new PdfPCell(new Paragraph("Valor Total", FontH1)) { Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };

            pdftableHeaderPecasTotal.AddCell(cellHeaderPecasQtd);
            pdftableHeaderPecasTotal.AddCell(cellHeaderPecasVlrUN);
            pdftableHeaderPecasTotal.AddCell(cellHeaderPecasVlrTotal);

            PdfDocBematech.Add(pdftableHeaderPecasTotal);

            #endregion CABEÇALHO PEÇAS

            decimal totalPecas = decimal.Zero;
            // With an empty list a four-column table with no cells is added and the loop below
            // does not run, so the total printed is 0.00.
            if (dados.Count == 0)
            {
                pdftableItensVendidos = new PdfPTable(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
                pdftableItensVendidos.SetWidths(new float[] { 24, 63, 63, 50 });
                PdfDocBematech.Add(pdftableItensVendidos);
            }
            foreach (var row in dados)
            {

                #region PEÇAS - VENDIDAS

                // Each part gets new tables with the same widths as the header tables, so the
                // values line up under their headings.
                pdftableItensVendidos = new PdfPTable(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
                pdftableItensVendidos.SetWidths(new float[] { 24, 63, 63, 50 });

                var cellItensVendidosItem = new PdfPCell(new Paragraph(row.Item.ToString(), FontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f };
                var cellItensVendidosLinha = new PdfPCell(new Paragraph(row.CodPeca, FontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
                var cellItensVendidosDescricao = new PdfPCell(new Paragraph(row.DesPeca, FontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
                var cellItensVendidosMarca = new PdfPCell(new Paragraph(row.UnidadeMedida, FontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 15f };

                pdftableItensVendidos.AddCell(cellItensVendidosItem);
                pdftableItensVendidos.AddCell(cellItensVendidosLinha);
                pdftableItensVendidos.AddCell(cellItensVendidosDescricao);
                pdftableItensVendidos.AddCell(cellItensVendidosMarca);

                PdfDocBematech.Add(pdftableItensVendidos);

                pdftableItensVendidos = new PdfPTable(4) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
                pdftableItensVendidos.SetWidths(new float[] { 62, 43, 48, 48 });

                var cellItensVendidosQtd = new PdfPCell(new Paragraph(row.Quantidade.ToString("N2"), FontH1)) { Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 15f };
                var cellItensVendidosVlr = new PdfPCell(new Paragraph(row.ValUnitario.ToString("N2"), FontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 15f };
                // Line total is unit price times quantity minus the discount, with a null discount
                // counted as zero; 12.50 × 2 - 5.00 prints 20.00.
                var cellItensVendidosTotal = new PdfPCell(new Paragraph(((decimal)(row.ValUnitario * row.Quantidade - row.ValDesconto.GetValueOrDefault())).ToString("N2"), FontH1)) { Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 15f };

                pdftableItensVendidos.AddCell(cellItensVendidosQtd);
                pdftableItensVendidos.AddCell(cellItensVendidosVlr);
                pdftableItensVendidos.AddCell(cellItensVendidosTotal);

                PdfDocBematech.Add(pdftableItensVendidos);

                // Adds the same line total that was printed, so the final figure equals the sum of
                // the printed line totals.
                totalPecas += (decimal)(row.ValUnitario * row.Quantidade - row.ValDesconto.GetValueOrDefault());

                #endregion PEÇAS - VENDIDAS
            }

            // Two equal columns: the label on the left and the total on the right, both with a
            // 0.3-point top rule.
            var pdftableItensVendidosTotais = new PdfPTable(2) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true };
            pdftableItensVendidosTotais.SetWidths(new float[] { 100, 100 });

            var cellItensVendidosTotalTitle = new PdfPCell(new Paragraph("TOTAL DE PRODUTOS", FontH2)) { Colspan = 1, BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_RIGHT, VerticalAlignment = Element.ALIGN_CENTER, FixedHeight = 18f };
            pdftableItensVendidosTotais.AddCell(cellItensVendidosTotalTitle);

            var cellItensVendidosTotalPecas = new PdfPCell(new Paragraph(totalPecas.ToString("N2"), FontH2)) { Colspan = 1, BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_RIGHT, VerticalAlignment = Element.ALIGN_CENTER, FixedHeight = 18f };

            pdftableItensVendidosTotais.AddCell(cellItensVendidosTotalPecas);

            PdfDocBematech.Add(pdftableItensVendidosTotais);

            // The returned sum is the same value shown in the total row.
            return totalPecas;
        }

        /// <summary>
        /// Prints the parts list from Model.Pecas with a column layout chosen from print options,
        /// and returns the sum of line totals. Each part takes two tables: one with the optional
        /// code, optional internal code, description and optional discount, and one with quantity,
        /// unit price and line total.
        /// </summary>
        private decimal GeraDadosPecasPadraoTorrinor(BematechOrcamentoITextEvents dados, ImpressaoOrcamentoModel identificadorOrcamento)
        {
            var FontH2 = new Font() { Size = 8.5f };

            // A null option is read as false, so the internal-code column is left out unless the
            // option is explicitly true.
            var imprimirCodInterno = identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeCodigoInterno ?? false;
            #region CATEGORIA - PEÇAS

            var pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();

            // The title switches to the not-linked wording when any request in
            // SolicitacoesPecasServicos holds at least one part or service; otherwise the plain
            // title is used.
            var cellItensVendidos = new PdfCellModel() { Border = 0, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 15f, Paragrafo = new Paragraph(Model.SolicitacoesPecasServicos.Any(x => x.PecasSolicitacao.Count > 0 || x.ServicosSolicitacao.Count > 0) ? "DESC. PRODUTOS NÃO VINCULADOS" : "DESCRIÇÃO DE PRODUTOS", FontH2) }.PdfCell();
            pdftableItensVendidos.AddCell(cellItensVendidos);

            PdfDocBematech.Add(pdftableItensVendidos);

            #endregion CATEGORIA - PEÇAS

            #region CABEÇALHO PEÇAS

            // Default layouts: three columns for the description row and three for the quantity
            // row. They stay in force when total is 3, the only value no branch below matches.
            pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 50 }, NumCollumn = 3 }.PdfPTable();

            var pdftableHeaderPecasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43, 48, 48 }, NumCollumn = 3 }.PdfPTable();

            // total counts optional columns: 1 for the code (shown unless CkbNaoImprimeCodigo), 1
            // for the discount, 2 for the internal code. Possible values are 0 to 4; code plus
            // internal code gives 3, for example.
            var total = 0;
            if (!identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbNaoImprimeCodigo) { total++; }
            if (identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeDesconto) { total++; }
            if (imprimirCodInterno)
            {
                total += 2;
            }

            // Layouts by total, counting the always-present description: 0 gives one column; 1
            // gives two; 2 with internal code gives two (internal code and description); 2 without
            // it gives three (code, description, discount); 3 keeps the three-column default; 4
            // gives four. In each case the number of cells added matches the column count.
            if (total == 0)
            {
                pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63 }, NumCollumn = 1 }.PdfPTable();

                pdftableHeaderPecasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43 }, NumCollumn = 1 }.PdfPTable();
            }
            else if (total == 1 || (total == 2 && imprimirCodInterno))
            {
                pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 31.5F, 31.5F }, NumCollumn = 2 }.PdfPTable();

                pdftableHeaderPecasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 21.5F, 24 }, NumCollumn = 2 }.PdfPTable();
            }
            else if (total == 2)
            {
                pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 50 }, NumCollumn = 3 }.PdfPTable();

                pdftableHeaderPecasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43, 48, 48 }, NumCollumn = 3 }.PdfPTable();
            }
            else if (total == 4)
            {
                pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 63, 50 }, NumCollumn = 4 }.PdfPTable();

                pdftableHeaderPecasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43, 43, 48, 48 }, NumCollumn = 4 }.PdfPTable();
            }

            // Header cells are added in the same order as the data cells in the loop: code,
            // internal code, description, discount, with each optional one gated by the same
            // option.
            if (!identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbNaoImprimeCodigo)
            {
                var cellHeaderPecasItem = new PdfCellModel() { Border = 0, Paragrafo = new Paragraph("Item", FontH1), Colspan = 1 }.PdfCell();
                pdftableItensVendidos.AddCell(cellHeaderPecasItem);
            }
            if (imprimirCodInterno)
            {
                var cellHeaderCodInterno = new PdfCellModel() { Border = 0, Paragrafo = new Paragraph("Cod. Interno", FontH1), Colspan = 1 }.PdfCell();
                pdftableItensVendidos.AddCell(cellHeaderCodInterno);
            }
            var cellHeaderPecasDescricao = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("Descrição", FontH1), Colspan = 1 }.PdfCell();
            pdftableItensVendidos.AddCell(cellHeaderPecasDescricao);
            if (identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeDesconto)
            {
                var cellHeaderPecasDesconto = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("Vlr.Desc.", FontH1), Colspan = 1 }.PdfCell();
                pdftableItensVendidos.AddCell(cellHeaderPecasDesconto);
            }

            PdfDocBematech.Add(pdftableItensVendidos);

            // Qtd. spans 2 columns and Valor Total up to 3. iText clamps a colspan to the columns
            // left in the row, so the last cell either closes the row or fills a whole second row.
            var cellHeaderPecasQtd = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, Paragrafo = new Paragraph("Qtd.", FontH1), Colspan = 2 }.PdfCell();
            // The Qtd. heading is centered when total is 0, left-aligned when total is 1, and
            // right-aligned otherwise, including the two-column case of internal code alone.
            if (total == 0)
            {
                cellHeaderPecasQtd = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, Paragrafo = new Paragraph("Qtd.", FontH1), Colspan = 2 }.PdfCell();
            }
            if (total == 1)
            {
                cellHeaderPecasQtd = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph("Qtd.", FontH1), Colspan = 2 }.PdfCell();
            }

            // With the colspans above, the quantity rows lay out as: one column, each cell on its
            // own row; two columns, Qtd. alone then Vlr. Unitário and Valor Total; three columns,
            // Qtd. and Vlr. Unitário then Valor Total across the full second row; four columns,
            // all three on one row.
            var cellHeaderPecasVlrUN = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, Paragrafo = new Paragraph("Vlr. Unitário", FontH1), Colspan = 1 }.PdfCell();
            var cellHeaderPecasVlrTotal = new PdfCellModel() { Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT, Paragrafo = new Paragraph("Valor Total", FontH1), Colspan = 3 }.PdfCell();

            pdftableHeaderPecasTotal.AddCell(cellHeaderPecasQtd);
            pdftableHeaderPecasTotal.AddCell(cellHeaderPecasVlrUN);
            pdftableHeaderPecasTotal.AddCell(cellHeaderPecasVlrTotal);

            PdfDocBematech.Add(pdftableHeaderPecasTotal);

            #endregion CABEÇALHO PEÇAS

            decimal totalPecas = decimal.Zero;
            // With no parts an empty table is added, the loop below does not run, and the method
            // returns zero.
            if (Model.Pecas.Count == 0)
            {
                pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 50 }, NumCollumn = 3 }.PdfPTable();
                PdfDocBematech.Add(pdftableItensVendidos);
            }
            foreach (var row in Model.Pecas)
            {

                #region PEÇAS - VENDIDAS

                // The layout is chosen again for each part with the same branches as the header;
                // both places must change together or the values stop lining up under their
                // headings.
                pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 50 }, NumCollumn = 3 }.PdfPTable();

                var pdftablePecasVendidasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43, 48, 48 }, NumCollumn = 3 }.PdfPTable();
                if (total == 0)
                {
                    pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63 }, NumCollumn = 1 }.PdfPTable();

                    pdftablePecasVendidasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43 }, NumCollumn = 1 }.PdfPTable();
                }
                else if (total == 1 || (total == 2 && imprimirCodInterno))
                {
                    pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 31.5F, 31.5F }, NumCollumn = 2 }.PdfPTable();

                    pdftablePecasVendidasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 21.5F, 24 }, NumCollumn = 2 }.PdfPTable();
                }
                else if (total == 2)
                {
                    pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 50 }, NumCollumn = 3 }.PdfPTable();

                    pdftablePecasVendidasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43, 48, 48 }, NumCollumn = 3 }.PdfPTable();
                }
                else if (total == 4)
                {
                    pdftableItensVendidos = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 63, 63, 63, 50 }, NumCollumn = 4 }.PdfPTable();

                    pdftablePecasVendidasTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 43, 43, 48, 48 }, NumCollumn = 4 }.PdfPTable();
                }

                // The first optional column takes CodPeca and the internal-code column takes Item,
                // in the same order as the headings above.
                if (!identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbNaoImprimeCodigo)
                {
                    var cellItensVendidosItem = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph(row.CodPeca.ToString(), FontH1) }.PdfCell();
                    pdftableItensVendidos.AddCell(cellItensVendidosItem);
                }
                if (imprimirCodInterno)
                {
                    var cellHeaderCodInterno = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph(row.Item.ToString(), FontH1) }.PdfCell();
                    pdftableItensVendidos.AddCell(cellHeaderCodInterno);
                }
                var cellItensVendidosDescricao = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph(row.DesPeca, FontH1) }.PdfCell();
                pdftableItensVendidos.AddCell(cellItensVendidosDescricao);
                if (identificadorOrcamento.ConfiguraImpressaoOrcamento.CkbImprimeDesconto)
                {
                    // A null discount prints as 0 in N2 format rather than an empty cell.
                    var cellItensVendidosDesconto = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph(row.ValDesconto?.ToString("N2") ?? 0.ToString("N2"), FontH1) }.PdfCell();
                    pdftableItensVendidos.AddCell(cellItensVendidosDesconto);
                }

                PdfDocBematech.Add(pdftableItensVendidos);

                // Quantity alignment follows the same rule as the Qtd. heading so values sit under
                // it.
                var cellHeaderPecasQtdPecasVendidas = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT, Paragrafo = new Paragraph(row.Quantidade.ToString("N2"), FontH1), Colspan = 2 }.PdfCell();
                if (total == 0)
                {
                    cellHeaderPecasQtdPecasVendidas = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_CENTER, Paragrafo = new Paragraph(row.Quantidade.ToString("N2"), FontH1), Colspan = 2 }.PdfCell();
                }
                if (total == 1)
                {
                    cellHeaderPecasQtdPecasVendidas = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_LEFT, Paragrafo = new Paragraph(row.Quantidade.ToString("N2"), FontH1), Colspan = 2 }.PdfCell();
                }

                var cellPecasVendidasVlr = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT, Paragrafo = new Paragraph(row.ValUnitario.ToString("N2"), FontH1) }.PdfCell();
                // Unit price times quantity minus the discount, with null discount as zero; 12.50
                // × 2 - 5.00 gives 20.00, and the same value is printed and added to the total.
                var totalPeca = (decimal)(row.ValUnitario * row.Quantidade - row.ValDesconto.GetValueOrDefault());
                var cellPecasVendidasTotal = new PdfCellModel() { Border = 0, FixedHeight = 15f, HorizontalAlignment = Element.ALIGN_RIGHT, Paragrafo = new Paragraph(totalPeca.ToString("N2"), FontH1), Colspan = 3 }.PdfCell();

                pdftablePecasVendidasTotal.AddCell(cellHeaderPecasQtdPecasVendidas);
                pdftablePecasVendidasTotal.AddCell(cellPecasVendidasVlr);
                pdftablePecasVendidasTotal.AddCell(cellPecasVendidasTotal);

                PdfDocBematech.Add(pdftablePecasVendidasTotal);

                // The running total uses the exact per-line value printed above, so the sum
                // matches the visible rows.
                totalPecas += totalPeca;

                #endregion PEÇAS - VENDIDAS
            }

            // Two equal 100-point columns; only the total cell is added, right-aligned with a
            // 0.3-point top rule.
            var pdftableItensVendidosTotais = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 100f, 100f }, NumCollumn = 2 }.PdfPTable();

            var cellItensVendidosTotalPecas = new PdfCellModel() { Border = 0, BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_RIGHT, VerticalAlignment = Element.ALIGN_CENTER, FixedHeight = 18f, Paragrafo = new Paragraph(totalPecas.ToString("N2"), FontH2), Colspan = 1 }.PdfCell();

            pdftableItensVendidosTotais.AddCell(cellItensVendidosTotalPecas);

            PdfDocBematech.Add(pdftableItensVendidosTotais);

            // The sum of line totals; GeraPDFPadraoBematech passes it to the grand total section.
            return totalPecas;
        }

        /// <summary>
        /// Prints one two-column row with the TOTAL label and the sum of the three values; called
        /// with 0, parts total and 0, so 150.00 in parts shows 150.00.
        /// </summary>
        private void GeraDadosValorTotalDaNota(decimal servicoTotalGeral, decimal pecasTotalGeral, decimal solicitacaoTotalGeral)
        {
            #region TOTAL GERAL

            // Columns of 99.5 each; the label and the amount both have 0.3-point rules above and
            // below, framing the line.
            var pdftableTotal = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { 99.5f, 99.5f }, NumCollumn = 2 }.PdfPTable();

            var cellOrcServicoTotalTitle = new PdfCellModel() { Border = 0, BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0.3f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_RIGHT, VerticalAlignment = Element.ALIGN_CENTER, FixedHeight = 18f, Paragrafo = new Paragraph("TOTAL", FontH1) }.PdfCell();

            pdftableTotal.AddCell(cellOrcServicoTotalTitle);

            // Decimal addition of the three values, then N2 formatting with the current culture's
            // separators.
            var cellOrcServicoTotal = new PdfCellModel() { Border = 0, BorderWidth = TamanhoLinhaSemMargens, BorderWidthTop = 0.3f, BorderWidthBottom = 0.3f, BorderWidthLeft = 0f, BorderWidthRight = 0f, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 18f, Paragrafo = new Paragraph((servicoTotalGeral + pecasTotalGeral + solicitacaoTotalGeral).ToString("N2"), FontH1) }.PdfCell();

            pdftableTotal.AddCell(cellOrcServicoTotal);

            PdfDocBematech.Add(pdftableTotal);

            #endregion TOTAL GERAL
        }

        /// <summary>
        /// Closes the page with a signature area: two 5-point blank rows, a centered underscore
        /// line, and the client agreement text beneath it.
        /// </summary>
        private void GeraAssinaturaBematech()
        {
            #region ASSINATURA

            var pdftableAssinatura = new PdfPTableModel() { HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT, TotalWidth = TamanhoLinhaSemMargens, LockedWidth = true, TamanhoLinhaSemMargens = new float[] { TamanhoLinhaSemMargens }, NumCollumn = 1 }.PdfPTable();

            // Colspan 2 in a one-column table, so the cell fills one row; adding it twice gives
            // the two blank rows.
            var cellAssinaturaBranco = new PdfCellModel() { Border = 0, FixedHeight = 5f, Paragrafo = new Paragraph(string.Empty, FontH1), Colspan = 2 }.PdfCell();
            pdftableAssinatura.AddCell(cellAssinaturaBranco);
            pdftableAssinatura.AddCell(cellAssinaturaBranco);

            // ASSINATURA -------------

            var cellAssinaturaTraco = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER, FixedHeight = 15f, Paragrafo = new Paragraph("__________________________________", FontH1) }.PdfCell();

            // The underscore line and its caption are separate rows, each 15 points high.
            pdftableAssinatura.AddCell(cellAssinaturaTraco);

            var cellAssinaturaTexto1 = new PdfCellModel() { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER, FixedHeight = 15f, Paragrafo = new Paragraph("DE ACORDO - CLIENTE", FontH1) }.PdfCell();
            pdftableAssinatura.AddCell(cellAssinaturaTexto1);

            PdfDocBematech.Add(pdftableAssinatura);

            #endregion ASSINATURA
        }
    }
}
