/*
 * Renders a list of priced stock items as a landscape A4 PDF with iTextSharp and returns the file
 * as bytes. GerarRelatorioItemPrecificacao fills the column list, count and widths held in the
 * static DadosRelatorioPrecificacao fields, then adds one table row per item. Each cell is read by
 * reflection from the PecItemPrecificacaoResult property whose name matches the column's Field,
 * and GetValor formats it. The page-event class draws a header, a grey column-header row and a
 * footer on every page as it ends, reading that same static column data. That data must therefore
 * be set before the first page ends, which happens during document.Add or document.Close.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Pecas.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
    /// Page-event handler that paints the repeated header, column titles and footer; the body table
    /// itself carries no header rows.
    /// </summary>
    public class PecItemPrecificacaoRelatorioRelatorioTextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// Set in OnOpenDocument, so OnEndPage depends on iText having opened the document first.
        /// </summary>
        private PdfContentByte cb;
        private PdfTemplate footerTemplate;
        private BaseFont bf;

        private readonly string NomeEmpresa;
        private readonly string RazaoSocial;
        private readonly string NomeUsuario;
        private readonly DateTime DataEmissaoRelatorio;
        private readonly string TituloRelatorio;
        private readonly string TotalNF;

        /// <summary>
        /// A null dataProcessamento falls back to the time this constructor runs.
        /// </summary>
        public PecItemPrecificacaoRelatorioRelatorioTextEvents(string nomeEmpresa, string razaoSocial, string nomeUsuario, DateTime? dataProcessamento, string tituloRelatorio, string totalNF)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            DataEmissaoRelatorio = dataProcessamento.GetValueOrDefault(DateTime.Now);
            TituloRelatorio = tituloRelatorio;
            TotalNF = totalNF;
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            base.OnOpenDocument(writer, document);
            // Helvetica with the CP1252 encoding, not embedded; the encoding covers accented text
            // such as "Página" and "Descrição".
            bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
            cb = writer.DirectContent;
            footerTemplate = cb.CreateTemplate(100, 100);
        }

        /// <summary>
        /// Builds a full-width separator cell spanning colunas columns, fixed at 1 point high, with
        /// only its top border set (Border 1 is the top side).
        /// </summary>
        private PdfPCell DesenhaLinha(int colunas)
        {
            PdfPCell linha = new(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))))
            {
                Border = 1,
                Colspan = colunas,
                FixedHeight = 1
            };
            return linha;
        }

        /// <summary>
        /// Called by iText each time a page is finished, including the last one during Close, so
        /// every page gets the same header, column titles and footer.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // Header is drawn directly on the page at a fixed position, not added to the document
            // flow, so the 100-point top margin keeps body rows from overlapping it.
            PdfPTable table = new PdfPTable(3)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            // Relative widths: on rotated A4 the content width is 842 - 15 - 15 = 812 points, so
            // the company column gets 812 × 616 / 756 ≈ 661.6 points and the page-number value
            // about 98.8.
            table.SetWidths(new float[] { 616F, 48F, 92F });

            Font stLinhasRelatorioNE = new(bf) { Size = 10, Color = BaseColor.BLACK };
            Font stLinhasRelatorio = new(bf) { Size = 8, Color = BaseColor.BLACK };
            table.AddCell(new PdfPCell(new Paragraph("Empresa: " + NomeEmpresa, stLinhasRelatorioNE)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16 });
            table.AddCell(new PdfPCell(new Paragraph("Página: ", stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16 });
            table.AddCell(new PdfPCell(new Paragraph(writer.PageNumber.ToString(), stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16 });
            table.AddCell(new PdfPCell(new Paragraph("Revenda: " + RazaoSocial, stLinhasRelatorioNE)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17 });
            table.AddCell(new PdfPCell(new Paragraph("Data: ", stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17 });
            table.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy HH:mm:ss"), stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17 });
            table.AddCell(DesenhaLinha(3));
            // Title cell spans all three columns and joins the invoice description with the
            // formatted invoice total.
            table.AddCell(new PdfPCell(new Paragraph($"{TituloRelatorio}  |   {TotalNF}", stLinhasRelatorioNE)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 18 });

            // Top edge at page height minus 30; for rotated A4 that is 595 - 30 = 565 points.
            table.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30), writer.DirectContent);

            // Column titles come from the static column list filled by
            // GerarRelatorioItemPrecificacao, so the header row matches the body's column count
            // and relative widths.
            PdfPTable tableBody = new(DadosRelatorioPrecificacao.nroColunas)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = false,
                TableEvent = new TopBottomTableBorderMakerPrecificacao(BaseColor.BLACK, 0.5f)
            };

            tableBody.SetWidths(DadosRelatorioPrecificacao.larguraColunas);
            foreach (FiltroRelatorioPrecificacaoModel filtro in DadosRelatorioPrecificacao.filtroRelatorio)
            {
                tableBody.AddCell(TopBottomTableBorderMakerPrecificacao.RetornaColunaTabelaPrecificacao(filtro.Header, Element.ALIGN_CENTER, new BaseColor(220, 220, 220)));
            }
            // Placed directly under the header table: its rows are 16 + 17 + 1 + 18 = 52 points,
            // so the title row starts at 565 - 52 = 513.
            tableBody.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30) - table.CalculateHeights(), writer.DirectContent);

            // Footer rule at y = 40, the same height as the bottom margin, spanning the page with
            // 10 points left at each side.
            cb.MoveTo(10, 40);
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();

            cb.BeginText();
            cb.SetFontAndSize(bf, 10);
            // Measures the user name so it can be right-aligned: x = right edge − (15 + width), so
            // the text ends 15 points from the edge, at y = 27.
            float len = bf.GetWidthPoint(NomeUsuario, 10);
            cb.SetTextMatrix(document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
        }
    }


    public class PecItemPrecificacaoRelatorio
    {
        public byte[] GerarRelatorioItemPrecificacao(RelatorioModelPrecificacao _relatorio)
        {
            // Margins are left 15, right 15, top 100 and bottom 40; the top and bottom leave room
            // for what OnEndPage draws.
            GerRevendaModulo modRevenda = new();
            using MemoryStream memoryStream = new();
            using (Document document = new(PageSize.A4, 15, 15, 100, 40))
            {
                try
                {
                    // Início do relatório
                    if (_relatorio.DadosRelatorio.Count > 0)
                    {
                        // Only the first item supplies the invoice number, entry date and supplier
                        // shown in the title.
                        PecItemPrecificacaoResult primeiraNota = _relatorio.DadosRelatorio[0];

                        // Company and reseller codes joined with a dot, e.g. Empresa 1 and Revenda
                        // 2 give "1.2".
                        string nomeEmpresa = $"{_relatorio.Empresa}.{_relatorio.Revenda}";
                        string razaoSocial = modRevenda.RetornaRazaoSocial(_relatorio.Empresa, _relatorio.Revenda);
                        // A missing user name becomes "" so the footer can measure and print it
                        // without a null.
                        string nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(_relatorio.Usuario) ?? "";
                        string tituloRelatorio = $"NF {primeiraNota.NumeroNF} | Data Entrada: {primeiraNota.DataEntrada:dd/MM/yyyy} | Fornecedor: {primeiraNota.NomeFornecedor}";
                        // Sums TotalNF over all items and formats it as currency with two decimals
                        // in the current culture, e.g. 10.50 + 4.25 gives 14.75 in that culture's
                        // currency format.
                        string totalNF = $"Total NF: {_relatorio.DadosRelatorio.Sum(x => x.TotalNF):c2}";
                        PecItemPrecificacaoRelatorioRelatorioTextEvents eventsCabecalho = new(nomeEmpresa, razaoSocial, nomeUsuario, DateTime.Now, tituloRelatorio, totalNF);
                        // The writer streams into memoryStream; the page event is attached before
                        // Open so OnOpenDocument runs and the font and content byte exist before
                        // any page ends.
                        PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                        writer.PageEvent = eventsCabecalho;
                        // Rotation is applied before Open so even the first page is landscape.
                        document.SetPageSize(PageSize.A4.Rotate());
                        document.Open();

                        // Inicializa a lista de colunas
                        DadosRelatorioPrecificacao.filtroRelatorio = new List<FiltroRelatorioPrecificacaoModel>();
                        // Field must equal a PecItemPrecificacaoResult property name exactly;
                        // Width is a relative weight, not points.
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "ItemEstoquePub", Header = "Código", Width = 120 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "DesItemEstoque", Header = "Descrição", Width = 300 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "NomeGrupo", Header = "Grupo", Width = 250 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "UnidadeMedida", Header = "UN", Width = 50 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "QtdNF", Header = "Qtd. NF", Width = 70 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "PrecoNF", Header = "Preço NF", Width = 90 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "TotalNF", Header = "Total NF", Width = 90 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "CustoNF", Header = "Custo NF", Width = 90 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "PrecoPublicoAtual", Header = "Preço Atual", Width = 90 });
                        DadosRelatorioPrecificacao.filtroRelatorio.Add(new FiltroRelatorioPrecificacaoModel { Field = "MargemCalculadaAtual", Header = "% Atual", Width = 80 });
                        // Ten columns, read both here and by OnEndPage for the column-header row.
                        DadosRelatorioPrecificacao.nroColunas = DadosRelatorioPrecificacao.filtroRelatorio.Count;

                        DadosRelatorioPrecificacao.larguraColunas = new float[DadosRelatorioPrecificacao.nroColunas];
                        PdfPTable table = new(DadosRelatorioPrecificacao.nroColunas)
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            TotalWidth = document.Right - document.Left,
                            LockedWidth = true
                        };

                        // Cria as linhas
                        int colunaSequenciaAdicional = 0;
                        table.TableEvent = new TopBottomTableBorderMakerPrecificacao(BaseColor.BLACK, 0.5f);
                        // Property list fetched once and reused for every cell.
                        PropertyInfo[] propriedades = new PecItemPrecificacaoResult().GetType().GetProperties();
                        FiltroRelatorioPrecificacaoModel filtro = new();
                        foreach (var item in _relatorio.DadosRelatorio)
                        {
                            for (int colunaSequencia = 0; colunaSequencia < DadosRelatorioPrecificacao.filtroRelatorio.Count; colunaSequencia++)
                            {
                                filtro = DadosRelatorioPrecificacao.filtroRelatorio[colunaSequencia];
                                // Case-sensitive name match; a column with no matching property
                                // gets an empty cell and relative width 0.
                                IEnumerable<PropertyInfo> propsFiltridas = propriedades.Where(x => x.Name == filtro.Field);
                                if (propsFiltridas.FirstOrDefault() is null)
                                {
                                    table.AddCell(TopBottomTableBorderMakerPrecificacao.RetornaColunaTabelaPrecificacao(""));

                                    // Coloca larguras
                                    if (colunaSequenciaAdicional < DadosRelatorioPrecificacao.nroColunas)
                                    {
                                        DadosRelatorioPrecificacao.larguraColunas[colunaSequenciaAdicional] = 0;
                                        colunaSequenciaAdicional++;
                                    }
                                }
                                else
                                {
                                    // 0 is Element.ALIGN_LEFT, which stays in place for values
                                    // GetValor does not treat as numbers or dates.
                                    int alinhamentoColuna = 0;
                                    string valor = GetValor(propsFiltridas.FirstOrDefault(), item, ref alinhamentoColuna);
                                    table.AddCell(TopBottomTableBorderMakerPrecificacao.RetornaColunaTabelaPrecificacao(valor, alinhamentoColuna));

                                    // Coloca larguras
                                    if (colunaSequenciaAdicional < DadosRelatorioPrecificacao.nroColunas)
                                    {
                                        DadosRelatorioPrecificacao.larguraColunas[colunaSequenciaAdicional] = filtro.Width;
                                        colunaSequenciaAdicional++;
                                    }
                                }
                            }
                        }

                        // Define Largura
                        table.SetWidths(DadosRelatorioPrecificacao.larguraColunas);
                        // The table may run over several pages; each page break triggers
                        // OnEndPage.
                        document.Add(table);
                        // Closing ends the last page, firing its OnEndPage, and completes the PDF
                        // bytes in memoryStream.
                        document.Close();

                        // MemoryStream.ToArray still returns the buffer even when the stream has
                        // been closed.
                        return memoryStream.ToArray();
                    }

                    // This Exception is not a BeltaroException, so the catch below does not wrap
                    // it.
                    throw new Exception("Falha ao gerar relatório");

                }
                catch (BeltaroException ex)
                {
                    // BeltaroException is rewrapped with the fixed message and the current stack
                    // trace. Other exception types pass through unchanged.
                    throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                }
            }
        }

        /// <summary>
        /// Converts one property value to text and, through alinhamento, tells the caller how to
        /// align the cell; a null value gives "" and leaves alinhamento unchanged.
        /// </summary>
        private string GetValor(PropertyInfo prop, PecItemPrecificacaoResult item, ref int alinhamento)
        {
            var valor = prop.GetValue(item);
            if (valor is null)
                return "";

            string formato = "";
            // Matched by attribute type name; the first named argument's value becomes the format
            // string passed to ToString.
            var formatacaoValor = prop.CustomAttributes.FirstOrDefault(x => x.AttributeType.Name == "DisplayFormatAttribute");
            if (formatacaoValor is not null)
                formato = formatacaoValor.NamedArguments[0].TypedValue.Value.ToString();


            // Doubles are converted to decimal before formatting; a double outside decimal's range
            // makes Convert.ToDecimal throw OverflowException. With no attribute the format is ""
            // and the general format applies.
            if (valor is decimal || valor is double)
            {
                alinhamento = Element.ALIGN_RIGHT;
                return Convert.ToDecimal(valor).ToString(formato);
            }
            else if (valor is Int32 || valor is Int64)
            {
                // Both int and long are widened to Int64 so one format string serves either type.
                alinhamento = Element.ALIGN_RIGHT;
                return Convert.ToInt64(valor).ToString(formato);
            }
            else if (valor is DateTime)
            {
                // Dates are centered; values of any other type ignore formato and use their own
                // ToString.
                alinhamento = Element.ALIGN_CENTER;
                return Convert.ToDateTime(valor).ToString(formato);
            }
            else
                return valor.ToString();
        }
    }
}
