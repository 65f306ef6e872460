/*
 * Builds a checklist-entry report as an in-memory PDF with iTextSharp. GeraRelatorio first copies
 * the column list and widths into the static DadosRelatorio fields, then registers a page-event
 * handler that draws a company header and a footer on every page. It then adds three parts in
 * order: the customer and vehicle block, the checklist table grouped by category, and the
 * signature block. Static state is shared between these steps, and GeraRelatorio holds a lock for
 * the whole build so that concurrent calls cannot mix each other's column settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelveLin.DTO.Models.Oficina.Checklist;
using iTextSharp.text;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using iTextSharp.text.pdf;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.DTO.Models;

namespace MelveLin.Oficina.Relatorios
{
    /// <summary>
    /// Report builder whose public static helpers read the shared DadosRelatorio fields, so they
    /// depend on GeraRelatorio having filled those fields first.
    /// </summary>
    public class OfiChkLancamentoRelatorio
    {
        /// <summary>
        /// Standard Helvetica with the CP1252 encoding and no embedding. It is shared by the static
        /// fonts below.
        /// </summary>
        private static readonly BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
        private static readonly Font fontH1 = new Font(bf) { Size = 10, Color = BaseColor.BLACK };
        private static readonly Font fontH2 = new Font(bf) { Size = 8, Color = BaseColor.BLACK };
        /// <summary>
        /// Lock object for GeraRelatorio. Because DadosRelatorio is static, two reports built at
        /// the same time would otherwise overwrite each other's column list and widths.
        /// </summary>
        private static readonly object travaRelatorio = new();

        /// <summary>
        /// Process-wide settings for the checklist table. GeraRelatorio rewrites them for each
        /// report, and MontaTabelaRelatorio and RetornaColunaTabela read them.
        /// </summary>
        public static class DadosRelatorio
        {
            /// <summary>
            /// Column definitions whose Header values become the header row of every category block
            /// in MontaTabelaRelatorio.
            /// </summary>
            public static List<FiltroRelatorioBaseModel> filtroRelatorio;
            /// <summary>
            /// Column count of the checklist table, equal to the number of filter entries.
            /// </summary>
            public static int nroColunas;
            /// <summary>
            /// Relative column widths, one for each column, taken from each filter entry's Width.
            /// </summary>
            public static float[] larguraColunas;

            /// <summary>
            /// Default cell style used when RetornaColunaTabela gets no style. MontaTabelaRelatorio
            /// changes CorDeFundo on this shared instance between header and data rows.
            /// </summary>
            public static DadosCelula dadosCelula = new DadosCelula
            {
                AlinhamentoHorizontal = Element.ALIGN_CENTER,
                AlinhamentoVertical = Element.ALIGN_MIDDLE,
                CorBordaDireita = BaseColor.BLACK,
                CorBordaEsquerda = BaseColor.BLACK,
                CorDeFundo = BaseColor.WHITE,
                EspessuraBorda = 0,
                Fonte = fontH2,
                TamanhoBordaDireita = 0.5f,
                TamanhoBordaEsquerda = 0.5f,
                TamanhoBordaTop = 0.5f,
                TamanhoBordaBottom = 0.5f
            };
        }

        /// <summary>
        /// Bundle of style values that RetornaColunaTabela copies onto a new PdfPCell: font,
        /// alignments, background, border mode, and each side's border width and colour.
        /// </summary>
        public class DadosCelula
        {
            public Font Fonte { get; set; }
            public int AlinhamentoHorizontal { get; set; }
            public int AlinhamentoVertical { get; set; }
            public BaseColor CorDeFundo { get; set; }
            public int EspessuraBorda { get; set; }
            public BaseColor CorBordaEsquerda { get; set; }
            public float TamanhoBordaEsquerda { get; set; }
            public BaseColor CorBordaDireita { get; set; }
            public float TamanhoBordaDireita { get; set; }
            public float TamanhoBordaTop { get; set; }
            public float TamanhoBordaBottom { get; set; }
        }

        /// <summary>
        /// Table event that strokes one rectangle around each row of a table after iTextSharp lays
        /// it out, using the colour and line width given to the constructor.
        /// </summary>
        private class TopBottomTableBorderMaker : IPdfPTableEvent
        {
            private readonly BaseColor _borderColor;
            private readonly float _borderWidth;
            public TopBottomTableBorderMaker(BaseColor borderColor, float borderWidth)
            {
                _borderColor = borderColor;
                _borderWidth = borderWidth;
            }

            /// <summary>
            /// iTextSharp passes one array of column x positions for each row in widths, and the
            /// row boundary y positions in heights. Row r lies between heights[r] and heights[r+1].
            /// </summary>
            public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
            {
                // To be sure no background is overwritten.
                PdfContentByte content = canvases[PdfPTable.LINECANVAS];
                // SaveState and RestoreState keep the line width and stroke colour set here from
                // leaking into later drawing on the same canvas.
                content.SaveState();
                content.SetLineWidth(_borderWidth);
                content.SetColorStroke(_borderColor);

                // Counts rows despite its name. It indexes heights so that each row gets its own
                // top and bottom.
                var columnNb = 0;
                foreach (var width in widths)
                {
                    var left = width[0];
                    var right = width.Last();
                    var top = heights[columnNb];
                    var bottom = heights[columnNb + 1];

                    // The rectangle spans from the row's first x position to its last one. For
                    // example, x positions 15 and 580 give a width of 565.
                    var rectangleWidth = right - left;
                    var rectangleHeight = bottom - top;
                    content.Rectangle(left, top, rectangleWidth, rectangleHeight);
                    content.Stroke();
                    columnNb++;
                }
                content.RestoreState();
            }
        }

        /// <summary>
        /// Page-event handler that draws the company header table, a separator line, the page
        /// number and the user name on each page as it ends.
        /// </summary>
        public class OfiChkLancamentoRelatorioTextEvents : PdfPageEventHelper
        {
            // This is the contentbyte object of the writer
            private PdfContentByte cb;

            /// <summary>
            /// Template created in OnOpenDocument and stamped next to the page text and the user
            /// name on every page.
            /// </summary>
            private PdfTemplate footerTemplate;

            // this is the BaseFont we are going to use for the header / footer
            private BaseFont bf = null;

            /// <summary>
            /// User name is looked up once when the handler is built and reused on every page.
            /// </summary>
            private readonly string NomeUsuario;
            private readonly OfiChkLancamentoRelatorioModel Relatorio;

            public OfiChkLancamentoRelatorioTextEvents(OfiChkLancamentoRelatorioModel relatorio)
            {
                this.Relatorio = relatorio;
                NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(relatorio.DadosLancamento.Usuario);
            }

            /// <summary>
            /// Runs when the document opens, which is why GeraRelatorio must set PageEvent before
            /// calling Open. It prepares the font, the direct canvas and the template that
            /// OnEndPage uses.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    base.OnOpenDocument(writer, document);
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    cb = writer.DirectContent;
                    // Exceptions in this setup are caught and not rethrown, so opening the
                    // document continues without them.
                    footerTemplate = cb.CreateTemplate(100, 100);

                }
                catch (DocumentException)
                {
                }
                catch (Exception)
                {

                }
            }

            /// <summary>
            /// Rebuilds the whole header on every page. A fresh table is written at absolute
            /// coordinates, so page content never pushes it down.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                // Five columns with relative widths 90, 10, 190, 190 and 90, which add up to the
                // locked total of 570 points. They hold the logo, a spacer, two text columns and
                // the right-hand box column.
                PdfPTable table = new PdfPTable(5);
                table.HorizontalAlignment = 0;
                table.TotalWidth = 570f;
                table.LockedWidth = true;
                table.SetWidths(new float[] { 90f, 10f, 190f, 190f, 90f });

                //Dados da Empresa
                BaseColor corTitulo = new BaseColor(0, 0, 0);
                Font fonteTitulo = new Font { Size = 10 };
                Font empresaFonte = new Font { Size = 7 };
                Font atendimentoFonte = new Font { Size = 7, Color = new BaseColor(225, 225, 225) };
                Font negrito = new Font(empresaFonte.Family, 9, Font.BOLD);
                //Imagem da empresa
                Image imgEmpresa = MelveLin.Geral.FuncoesGerais.PreparaImagemPDF(Relatorio.DadosHeader.LogoMarca ?? Images.LogoEmBranco);
                imgEmpresa.ScaleAbsolute(90f, 90f);
                imgEmpresa.Border = 0;
                PdfPCell imgCel = new PdfPCell(imgEmpresa);
                // The logo spans the first seven rows. Each of those rows therefore adds exactly
                // four more cells: a spacer, two text cells or one cell with colspan 2, and the
                // right-hand cell.
                imgCel.Rowspan = 7;
                imgCel.Colspan = 1;
                imgCel.Border = 0;

                //Linha 1
                PdfPCell nomeEmpresaCel = new PdfPCell(new Phrase(Relatorio.DadosHeader.UtilizaNomeFantasia == 'S' ? Relatorio.DadosHeader.NomeFantasia : Relatorio.DadosHeader.RazaoSocial, fonteTitulo));
                nomeEmpresaCel.Rowspan = 1;
                nomeEmpresaCel.Colspan = 2;
                nomeEmpresaCel.Border = 0;

                PdfPCell espacoCel = new PdfPCell(new Phrase());
                espacoCel.Border = 0;
                espacoCel.FixedHeight = 10;

                PdfPCell atendimentoDataCel = new PdfPCell(new Phrase("Atendimento", atendimentoFonte));
                atendimentoDataCel.BackgroundColor = corTitulo;
                atendimentoDataCel.Border = 0;
                atendimentoDataCel.HorizontalAlignment = Element.ALIGN_CENTER;

                table.AddCell(imgCel);
                table.AddCell(espacoCel);
                table.AddCell(nomeEmpresaCel);
                table.AddCell(atendimentoDataCel);

                //Linha 2
                PdfPCell enderecoCel = new PdfPCell(new Phrase("End.: " + (Relatorio.DadosHeader.Endereco ?? ""), empresaFonte));
                enderecoCel.Border = 0;

                PdfPCell complementoCel = new PdfPCell(new Phrase("Complemento: " + (Relatorio.DadosHeader.Complemento ?? ""), empresaFonte));
                complementoCel.Border = 0;

                // Value box under the dark "Atendimento" title. It has no top border, so it joins
                // the title cell visually.
                PdfPCell numeroCel = new PdfPCell(new Phrase($"{Relatorio.DadosLancamento.Contato}", empresaFonte));
                numeroCel.BorderWidthLeft = 1;
                numeroCel.BorderWidthRight = 1;
                numeroCel.BorderWidthBottom = 1;
                numeroCel.HorizontalAlignment = Element.ALIGN_CENTER;

                table.AddCell(espacoCel);
                table.AddCell(enderecoCel);
                table.AddCell(complementoCel);
                table.AddCell(numeroCel);


                //Linha 3, 2 2 2 2
                PdfPCell bairroCel = new PdfPCell(new Phrase("Bairro: " + (Relatorio.DadosHeader.Bairro ?? ""), empresaFonte));
                bairroCel.Border = 0;

                // The CEP is formatted as a number. For example, 1310100 prints as 01310-100
                // because every digit is forced.
                PdfPCell cepCel = new PdfPCell(new Phrase("CEP: " + Relatorio.DadosHeader.Cep.ToString("00000-000"), empresaFonte));
                cepCel.Border = 0;

                PdfPCell dataImpressaotitulo = new PdfPCell(new Phrase("Data de Impressão", atendimentoFonte));
                dataImpressaotitulo.BackgroundColor = corTitulo;
                dataImpressaotitulo.Border = 0;
                dataImpressaotitulo.HorizontalAlignment = Element.ALIGN_CENTER;

                table.AddCell(espacoCel);
                table.AddCell(bairroCel);
                table.AddCell(cepCel);
                table.AddCell(dataImpressaotitulo);


                //Linha 4, 2 2 2 2
                PdfPCell cidadeCel = new PdfPCell(new Phrase("Cidade: " + (Relatorio.DadosHeader.Cidade ?? "") + "     UF: " + Relatorio.DadosHeader.Uf, empresaFonte));
                cidadeCel.Border = 0;

                // DDD and number are each omitted when they are zero or less. The mask splits an
                // 8-digit number, so 33334444 prints as 3333-4444.
                PdfPCell telefoneCel = new PdfPCell(new Phrase("Telefone: " + (Relatorio.DadosHeader.DddTelefone > 0 ? Relatorio.DadosHeader.DddTelefone.ToString() : "") + " - " + (Relatorio.DadosHeader.Telefone > 0 ? Relatorio.DadosHeader.Telefone.ToString("####-####") : ""), empresaFonte));
                telefoneCel.Border = 0;

                // Print timestamp, taken at the moment each page ends, so a long report can show a
                // different time on each page.
                PdfPCell dataCel = new PdfPCell(new Phrase(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), empresaFonte));
                dataCel.BorderWidthLeft = 1;
                dataCel.BorderWidthRight = 1;
                dataCel.BorderWidthBottom = 1;
                dataCel.HorizontalAlignment = Element.ALIGN_CENTER;

                table.AddCell(espacoCel);
                table.AddCell(cidadeCel);
                table.AddCell(telefoneCel);
                table.AddCell(dataCel);

                //Linha 5, 2 2 2 2
                PdfPCell emailCel = new PdfPCell(new Phrase("E-Mail: " + (Relatorio.DadosHeader.Email ?? ""), empresaFonte));
                emailCel.Border = 0;

                // Same rule as the phone cell. A 9-digit mobile such as 912345678 prints as
                // 91234-5678.
                PdfPCell celCell = new PdfPCell(new Phrase("Celular: " + (Relatorio.DadosHeader.DddCelular > 0 ? Relatorio.DadosHeader.DddCelular.ToString() : "") + " - " + (Relatorio.DadosHeader.Celular > 0 ? Relatorio.DadosHeader.Celular.ToString("#####-####") : ""), empresaFonte));
                celCell.Border = 0;

                table.AddCell(espacoCel);
                table.AddCell(emailCel);
                table.AddCell(celCell);
                table.AddCell(espacoCel);

                //Linha 6, 2 2 2 2
                PdfPCell cnpjCel = new PdfPCell(new Phrase("CNPJ: " + Relatorio.DadosHeader.Cnpj.ToLong().ToString("00\\.000\\.000\\/0000\\-00"), empresaFonte));
                cnpjCel.Border = 0;

                PdfPCell ieCel = new PdfPCell(new Phrase("Ins. Estadual: " + Relatorio.DadosHeader.InscricaoEstadual, empresaFonte));
                ieCel.Border = 0;

                table.AddCell(espacoCel);
                table.AddCell(cnpjCel);
                table.AddCell(ieCel);
                table.AddCell(espacoCel);

                //Linha 7, 2 2 2 2
                PdfPCell atendenteCel = new PdfPCell(new Phrase("Atendente: " + Relatorio.DadosHeader.Atendente, empresaFonte));
                atendenteCel.Border = 0;

                PdfPCell imCell = new PdfPCell(new Phrase("Ins. Municipal: " + Relatorio.DadosHeader.InscricaoMunicipal, empresaFonte));
                imCell.Border = 0;

                table.AddCell(espacoCel);
                table.AddCell(atendenteCel);
                table.AddCell(imCell);
                table.AddCell(espacoCel);

                //Linha 8 - Linha invisivel para separar as linhas
                PdfPCell linhaInvisivel = new PdfPCell(new Phrase("", empresaFonte));
                linhaInvisivel.Border = 0;
                linhaInvisivel.Colspan = 5;
                linhaInvisivel.FixedHeight = 1;
                table.AddCell(linhaInvisivel);

                //Linha 9 - Titulo da tabela 1
                linhaInvisivel = new PdfPCell(new Phrase("Lançamento de Checklist", negrito));
                linhaInvisivel.BorderWidthTop = 1;
                linhaInvisivel.BorderWidthLeft = 1;
                linhaInvisivel.BorderWidthRight = 1;
                linhaInvisivel.BorderWidthBottom = 1;
                linhaInvisivel.HorizontalAlignment = Element.ALIGN_CENTER;
                linhaInvisivel.FixedHeight = 15;
                linhaInvisivel.Colspan = 5;
                table.AddCell(linhaInvisivel);

                // Writes all rows from x=15, starting 15 points below the top edge. The document's
                // top margin of 124 leaves this area clear of body content.
                table.WriteSelectedRows(0, -1, 15f, document.PageSize.Height - 15f, writer.DirectContent);

                // Separator line just below the 124-point top margin.
                cb.MoveTo(15, document.PageSize.Height - 126);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 126);

                //*********************FOOTER ******************
                var textoPagina = "Página " + writer.PageNumber;

                // Page label starts 50 points from the right edge at y=45, which is inside the
                // 70-point bottom margin.
                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(45));
                cb.ShowText(textoPagina);
                cb.EndText();

                // Text width at size 8, so the template can be placed immediately after the page
                // label.
                float len = bf.GetWidthPoint(textoPagina, 8);

                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                //Linha Divisoria Footer
                cb.MoveTo(10, 40);
                cb.LineTo(document.PageSize.Width - 10, 40);
                cb.Stroke();

                cb.BeginText();
                cb.SetFontAndSize(bf, 10);

                // Measures the user name so it can be right-aligned. GetRight(15 + len) makes the
                // text end 15 points from the right edge. For example, a 60-point name on a
                // 595-wide A4 page starts at x=520.
                len = bf.GetWidthPoint(NomeUsuario, 10);

                cb.SetTextMatrix(document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
                cb.ShowText(NomeUsuario);
                cb.EndText();

                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
            }
        }

        /// <summary>
        /// Adds the customer title bar and the vehicle and entry fields. If there are entry photos,
        /// it follows them with a three-column photo grid, and it always ends with a 20-point blank
        /// row.
        /// </summary>
        public static void MontaCorpoRelatorio(OfiChkLancamentoRelatorioModel dadosRelatorio, Document pdfDoc)
        {
            Font fontEspacador = new Font();
            fontEspacador.Size = 8.5f;
            PdfPCell celulaAtual;
            // Single-column tables locked to 570 points. dadosCliente holds a 5-point blank row
            // and a boxed "CLIENTE" title.
            PdfPTable dadosCliente = new PdfPTable(1);
            PdfPTable dadosVeiculo = new PdfPTable(1);
            dadosVeiculo.HorizontalAlignment = Element.ALIGN_LEFT;
            dadosVeiculo.LockedWidth = true;
            dadosVeiculo.TotalWidth = 570;
            dadosVeiculo.SetWidths(new float[] { 570 });
            dadosCliente.HorizontalAlignment = Element.ALIGN_LEFT;
            dadosCliente.LockedWidth = true;
            dadosCliente.TotalWidth = 570;
            dadosCliente.LockedWidth = true;
            dadosCliente.SetWidths(new float[] { 570 });

            // Linha em branco
            celulaAtual = new PdfPCell(new Phrase(string.Empty, fontEspacador));
            celulaAtual.Border = 0;
            celulaAtual.FixedHeight = 5F;
            dadosCliente.AddCell(celulaAtual);

            celulaAtual = new PdfPCell(new Phrase(" CLIENTE", fontEspacador));
            celulaAtual.BorderWidthTop = 1;
            celulaAtual.BorderWidthBottom = 1;
            celulaAtual.BorderWidthRight = 1;
            celulaAtual.BorderWidthLeft = 1;
            celulaAtual.HorizontalAlignment = Element.ALIGN_LEFT;
            celulaAtual.FixedHeight = 15F;
            dadosCliente.AddCell(celulaAtual);

            pdfDoc.Add(dadosCliente);

            // Adds the budget number when Situacao is 6 and the work-order number when it is 1.
            // Any other code shows only the description.
            string situacao = "Situação: " + dadosRelatorio.DadosLancamento.DesSituacao;

            if (dadosRelatorio.DadosLancamento.Situacao == 6)
            {
                situacao += $" - Nro. Orçamento: {dadosRelatorio.DadosLancamento.NroOrcamento}";
            }
            else if (dadosRelatorio.DadosLancamento.Situacao == 1)
            {
                situacao += $" - Nro. OS.: {dadosRelatorio.DadosLancamento.NroOs}";
            }
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Cliente: " + dadosRelatorio.DadosVeiculo.Cliente, fontH1)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Veículo: " + dadosRelatorio.DadosVeiculo.Veiculo, fontH1)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Placa: " + dadosRelatorio.DadosVeiculo.Placa, fontH1)) { Border = 0, Colspan = 2, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Consultor: " + dadosRelatorio.DadosVeiculo.Consultor, fontH1)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase(situacao, fontH1)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase(dadosRelatorio.DadosLancamento.DesChecklist, fontH1)) { BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 1, BorderWidthTop = 1, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16F });
            // Fuel level 4 prints Cheio, and 3, 2 and 1 print as quarters. Any other value prints
            // Vazio.
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Combustível: " + (dadosRelatorio.DadosLancamento.NivelCombustivel.IsEqual(4) ? "Cheio" : (dadosRelatorio.DadosLancamento.NivelCombustivel.IsEqual(3) ? "3/4" : dadosRelatorio.DadosLancamento.NivelCombustivel.IsEqual(2) ? "2/4" : dadosRelatorio.DadosLancamento.NivelCombustivel.IsEqual(1) ? "1/4" : "Vazio")), fontH1)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("KM: " + dadosRelatorio.DadosLancamento.Kilometragem, fontH1)) { Border = 0, Colspan = 2, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Cor do Prisma: " + dadosRelatorio.DadosLancamento.CorPrisma, fontH1)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Nro. do Prisma: " + dadosRelatorio.DadosLancamento.NroPrisma, fontH1)) { Border = 0, Colspan = 2, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16F });
            dadosVeiculo.AddCell(new PdfPCell(new Phrase("Observações: " + dadosRelatorio.DadosLancamento.Observacao, fontH1)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT });

            // When there are photos, the vehicle table gets a "FOTOS" title row before it is
            // added, so the grid follows directly under that title.
            if (dadosRelatorio.DadosLancamento.Fotos.Count > 0)
            {
                dadosVeiculo.AddCell(new PdfPCell(new Phrase("FOTOS", fontH1)) { BorderWidthTop = .5f, BorderWidthLeft = .5f, BorderWidthRight = .5f, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 18F });
                pdfDoc.Add(dadosVeiculo);

                if (dadosRelatorio.DadosLancamento.Fotos.Count > 0)
                {
                    // The photo grid always has three columns.
                    PdfPTable table = new PdfPTable(3);
                    table.HorizontalAlignment = Element.ALIGN_LEFT;
                    // Grid width is the page width minus the side margins. On A4 with 15-point
                    // margins, this is 595 - 30 = 565.
                    table.TotalWidth = (pdfDoc.Right - pdfDoc.Left);
                    table.LockedWidth = true;
                    // These are relative widths, so three equal columns share the locked total
                    // width. The count matches the three columns of the photo grid.
                    table.SetWidths(new float[] { 200F, 200F, 200F });

                    // Each photo goes into a cell 75 points high. The cell's Image property fits
                    // the picture into the cell.
                    foreach (var foto in dadosRelatorio.DadosLancamento.Fotos)
                    {
                        table.AddCell(new PdfPCell { Rowspan = 7, Colspan = 1, Border = 0, Image = Image.GetInstance(foto.Foto), HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 75 });
                    }

                    // Pads the grid with blank cells because PdfPTable does not write a row that
                    // has fewer cells than columns. With 4 photos, 3 - 4 % 3 = 2 blanks. With 3
                    // photos, the result is 3, so no padding is added.
                    var nroCelulasVazias = 3 - dadosRelatorio.DadosLancamento.Fotos.Count % 3;
                    if (nroCelulasVazias < 3)
                    {
                        for (var i = 0; i < nroCelulasVazias; i++)
                        {
                            table.AddCell(new PdfPCell { Rowspan = 7, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 75 });
                        }
                    }
                    pdfDoc.Add(table);
                }
            }
            else
            {
                // Without photos, the vehicle table is added with no "FOTOS" title.
                pdfDoc.Add(dadosVeiculo);
            }

            //Linha em branco antes da tabela
            PdfPTable espacador = new PdfPTable(1);
            espacador.HorizontalAlignment = Element.ALIGN_LEFT;
            espacador.LockedWidth = true;
            // Spacer table of one column matching the content width, holding a 20-point empty row
            // before the checklist table.
            espacador.TotalWidth = (pdfDoc.Right - pdfDoc.Left);
            espacador.SetWidths(new float[] { (pdfDoc.Right - pdfDoc.Left) });
            celulaAtual = new PdfPCell(new Phrase(string.Empty, fontH1)) { Border = 0, FixedHeight = 20F };
            espacador.AddCell(celulaAtual);

            pdfDoc.Add(espacador);

        }

        /// <summary>
        /// Renders the checklist items by category. Each category gets a grey title cell and a grey
        /// header row from DadosRelatorio.filtroRelatorio, followed by one row per item with cells
        /// chosen by relatorio.FiltroRelatorio. It needs GeraRelatorio to have set nroColunas and
        /// larguraColunas first.
        /// </summary>
        public static void MontaTabelaRelatorio(OfiChkLancamentoChecklistRelatorioModel relatorio, Document pdfDoc)
        {
            // tabela do relatorio grande
            PdfPTable table = new PdfPTable(DadosRelatorio.nroColunas);
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            table.TotalWidth = (pdfDoc.Right - pdfDoc.Left);
            table.LockedWidth = true;
            // Widths are relative. For example, filter widths 300, 100 and 200 over 565 points
            // give 282.5, about 94.2 and about 188.3.
            table.SetWidths(DadosRelatorio.larguraColunas);
            // Resets the shared style's background, because the header loop below changes it.
            DadosRelatorio.dadosCelula.CorDeFundo = BaseColor.WHITE;

            // Mostra as categorias
            foreach (var categoria in relatorio.DadosRelatorio.DadosLancamento.Itens.GroupBy(x => x.DesCategoria))
            {
                // GroupBy keeps the order in which each category first appears. The title cell
                // always spans four columns.
                table.AddCell(new PdfPCell(new Phrase(categoria.Key, fontH2)) { BorderWidthLeft = .5f, BorderWidthRight = .5f, BorderWidthBottom = .5f, BorderWidthTop = .5f, Colspan = 4, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 16F, BackgroundColor = new BaseColor(220, 220, 220) });
                // Switches the shared default style to grey just for the header cells, then back
                // to white before the item rows.
                DadosRelatorio.dadosCelula.CorDeFundo = new BaseColor(220, 220, 220);

                foreach (var coluna in DadosRelatorio.filtroRelatorio)
                {
                    table.AddCell(RetornaColunaTabela(coluna.Header));
                }
                DadosRelatorio.dadosCelula.CorDeFundo = BaseColor.WHITE;

                // Goes through every item and keeps those whose category matches, so items keep
                // their original order within each category.
                foreach (var item in relatorio.DadosRelatorio.DadosLancamento.Itens)
                {
                    if (categoria.Key == item.DesCategoria)
                    {
                        // Only three field names produce a cell. Any other Field value adds
                        // nothing for that column.
                        foreach (var coluna in relatorio.FiltroRelatorio)
                        {
                            switch (coluna.Field)
                            {
                                case "DesItemChecklist": table.AddCell(RetornaColunaTabela(item.DesItemChecklist)); break;
                                // Na equal to "S" takes priority and prints N/Aplic. Otherwise Ok
                                // equal to "S" prints OK, and any other value prints NOK.
                                case "Situacao": table.AddCell(RetornaColunaTabela(item.Na == "S" ? "N/Aplic" : (item.Ok == "S" ? "OK" : "NOK"))); break;
                                case "Observacao": table.AddCell(RetornaColunaTabela(item.Observacao)); break;
                            }
                        }

                        // Adds the table after each item, so that item's photos can be inserted
                        // directly beneath its row.
                        pdfDoc.Add(table);

                        if (item.Fotos.Count > 0)
                        {
                            // Item photo grid with the same three-column layout and blank-cell
                            // padding as the entry photos in MontaCorpoRelatorio.
                            table = new PdfPTable(3);
                            table.HorizontalAlignment = Element.ALIGN_LEFT;
                            table.TotalWidth = (pdfDoc.Right - pdfDoc.Left);
                            table.LockedWidth = true;
                            table.SetWidths(new float[] { 200F, 200F, 200F });

                            foreach (var foto in item.Fotos)
                            {
                                table.AddCell(new PdfPCell { Rowspan = 7, Colspan = 1, Border = 0, Image = Image.GetInstance(foto.Foto), HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 75 });
                            }

                            var nroCelulasVazias = 3 - item.Fotos.Count % 3;
                            if (nroCelulasVazias < 3)
                            {
                                for (var i = 0; i < nroCelulasVazias; i++)
                                {
                                    table.AddCell(new PdfPCell { Rowspan = 7, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 75 });
                                }
                            }
                            pdfDoc.Add(table);
                        }

                        // Starts a fresh table for the next item, because the previous one has
                        // already been added to the document.
                        table = new PdfPTable(DadosRelatorio.nroColunas);
                        table.HorizontalAlignment = Element.ALIGN_LEFT;
                        table.TotalWidth = (pdfDoc.Right - pdfDoc.Left);
                        table.LockedWidth = true;
                        table.SetWidths(DadosRelatorio.larguraColunas);
                    }

                }
            }
        }

        /// <summary>
        /// Adds the signature block: an 80-point gap, the optional signature image, a 5-point gap,
        /// an underline and the "Assinatura do Cliente" label, all in one single-column table.
        /// </summary>
        public static void MontaAssinaturaRelatorio(byte[]? assinatura, Document pdfDoc)
        {
            //Linha em branco antes da assinatura
            PdfPTable espacador = new PdfPTable(1);
            espacador.HorizontalAlignment = Element.ALIGN_LEFT;
            espacador.LockedWidth = true;
            espacador.TotalWidth = (pdfDoc.Right - pdfDoc.Left);
            espacador.SetWidths(new float[] { (pdfDoc.Right - pdfDoc.Left) });
            PdfPCell celulaAtual = new PdfPCell(new Phrase(string.Empty, fontH1)) { Border = 0, FixedHeight = 80F };
            espacador.AddCell(celulaAtual);

            // When assinatura is null, only the gaps, the underline and the label are printed,
            // leaving space to sign by hand.
            if (assinatura != null)
            {
                //Imagem da Assinatura do Cliente
                Image imageAssinaturaCliente = Image.GetInstance(assinatura);
                // Forces the signature to exactly 150 by 100 points, whatever its proportions.
                imageAssinaturaCliente.ScaleAbsolute(150f, 100f);
                imageAssinaturaCliente.Border = 0;
                PdfPCell assinaturaClienteCel = new PdfPCell(imageAssinaturaCliente) { Rowspan = 7, Colspan = 3, Border = 0, HorizontalAlignment = Element.ALIGN_CENTER };
                espacador.AddCell(assinaturaClienteCel);
            }

            celulaAtual = new PdfPCell(new Phrase(string.Empty, fontH1)) { Border = 0, FixedHeight = 5F };
            espacador.AddCell(celulaAtual);
            celulaAtual = new PdfPCell(new Phrase("____________________________________", fontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER };
            espacador.AddCell(celulaAtual);
            celulaAtual = new PdfPCell(new Phrase("Assinatura do Cliente", fontH1)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER };
            espacador.AddCell(celulaAtual);

            pdfDoc.Add(espacador);
        }

        /// <summary>
        /// Creates a table cell from a style bundle. When dadosCelula is null, it uses the shared
        /// DadosRelatorio.dadosCelula, including whatever background MontaTabelaRelatorio last set
        /// on it.
        /// </summary>
        public static PdfPCell RetornaColunaTabela(string texto, DadosCelula? dadosCelula = null, float? alturaFixa = null)
        {
            dadosCelula = dadosCelula ?? DadosRelatorio.dadosCelula;
            // Inserir titulo
            PdfPCell? celula = new PdfPCell(new Phrase(texto, dadosCelula.Fonte))
            {
                HorizontalAlignment = dadosCelula.AlinhamentoHorizontal,
                VerticalAlignment = dadosCelula.AlinhamentoVertical,
                BackgroundColor = dadosCelula.CorDeFundo,
                Border = dadosCelula.EspessuraBorda,
                BorderColorLeft = dadosCelula.CorBordaEsquerda,
                BorderWidthLeft = dadosCelula.TamanhoBordaEsquerda,
                BorderColorRight = dadosCelula.CorBordaDireita,
                BorderWidthRight = dadosCelula.TamanhoBordaDireita,
                BorderWidthTop = dadosCelula.TamanhoBordaTop,
                BorderWidthBottom = dadosCelula.TamanhoBordaBottom
            };

            // When alturaFixa is null, the cell height follows its content.
            if (alturaFixa != null)
            {
                celula.FixedHeight = (float)alturaFixa;
            }

            return celula;
        }

        /// <summary>
        /// Entry point that returns the finished PDF bytes. The whole build runs under
        /// travaRelatorio because the static DadosRelatorio fields are rewritten for each call.
        /// </summary>
        public byte[] GeraRelatorio(OfiChkLancamentoChecklistRelatorioModel relatorio)
        {
            lock (travaRelatorio)
            using (MemoryStream fs = new MemoryStream())
            {
                // A4 page with 15-point side margins, a 124-point top margin that keeps body text
                // under the page-event header, and a 70-point bottom margin that keeps it above
                // the footer drawn at y=45 and below.
                using (Document pdfDoc = new Document(PageSize.A4, 15f, 15f, 124f, 70f))
                {
                    try
                    {
                        // Ajusta o tamanho da tabela
                        DadosRelatorio.nroColunas = relatorio.FiltroRelatorio.Count;
                        // The same filter list supplies the header texts read through
                        // DadosRelatorio and the field names read through relatorio in
                        // MontaTabelaRelatorio.
                        DadosRelatorio.filtroRelatorio = relatorio.FiltroRelatorio;
                        // One width for each filter column, copied in the same order as the
                        // columns.
                        DadosRelatorio.larguraColunas = new float[DadosRelatorio.nroColunas];

                        for (int i = 0; i < DadosRelatorio.nroColunas; i++)
                        {
                            DadosRelatorio.larguraColunas[i] = relatorio.FiltroRelatorio[i].Width;
                        }

                        OfiChkLancamentoRelatorioTextEvents eventosPagina = new OfiChkLancamentoRelatorioTextEvents(relatorio.DadosRelatorio);
                        // The page event must be attached before Open so that OnOpenDocument runs
                        // and prepares the footer font, canvas and template.
                        PdfWriter.GetInstance(pdfDoc, fs).PageEvent = eventosPagina;
                        pdfDoc.Open();

                        // Order matters: the body block, then the checklist table, then the
                        // signature, each appended below the previous one.
                        MontaCorpoRelatorio(relatorio.DadosRelatorio, pdfDoc);
                        MontaTabelaRelatorio(relatorio, pdfDoc);
                        MontaAssinaturaRelatorio(relatorio.DadosRelatorio.DadosLancamento.Assinatura, pdfDoc);

                        // Close finishes writing the PDF into the stream. ToArray still returns
                        // the bytes after the MemoryStream is closed.
                        pdfDoc.Close();
                        return fs.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Throws a new Exception that carries only the original message. The
                        // original exception is not attached as the inner exception.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
