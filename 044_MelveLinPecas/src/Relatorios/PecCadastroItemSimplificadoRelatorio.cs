/*
 * Builds a landscape A4 PDF of simplified item rows with iTextSharp, printing only the columns the
 * request lists and filling each cell by reading the matching property of
 * PecCadastroItemSimplificadoModel through reflection. GerarRelatorioItemSimplificado stores the
 * column list, count and widths in the static DadosRelatorio before opening the document. The
 * page-event class reads them back in every OnEndPage to redraw the header, the column titles and
 * the footer with the user's name. Because that state is static, the whole build runs under one
 * lock. The finished PDF is returned as the bytes of a MemoryStream.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Pecas;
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
    /// Page header (company, branch, page, date, title and the column titles) and footer (user name) of the
    /// simplified item registration report. The column titles come from the static DadosRelatorio.
    /// </summary>
    public class PecCadastroItemSimplificadoRelatorioTextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// These three fields are set in OnOpenDocument, so OnEndPage relies on the document having
        /// been opened with this handler already attached to the writer.
        /// </summary>
        private PdfContentByte cb;
        private PdfTemplate footerTemplate;
        private BaseFont bf;

        private readonly string NomeEmpresa;
        private readonly string RazaoSocial;
        private readonly string NomeUsuario;
        private readonly DateTime DataEmissaoRelatorio;
        private readonly string TituloRelatorio;

        public PecCadastroItemSimplificadoRelatorioTextEvents(string nomeEmpresa, string razaoSocial, string nomeUsuario, DateTime? dataProcessamento, string tituloRelatorio)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // A null processing date falls back to the clock when the handler is built, not when
            // each page ends, so every page shows the same time.
            DataEmissaoRelatorio = dataProcessamento.GetValueOrDefault(DateTime.Now);
            TituloRelatorio = tituloRelatorio;
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            base.OnOpenDocument(writer, document);
            bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
            cb = writer.DirectContent;
            // An empty 100 by 100 template that is placed after the user name on every page;
            // nothing is drawn into it in this class.
            footerTemplate = cb.CreateTemplate(100, 100);
        }

        private PdfPCell DesenhaLinha(int colunas)
        {
            // A horizontal rule spanning colunas columns: a full-width line separator inside a
            // cell fixed to one point high, used as a thin divider under the company and branch
            // rows.
            PdfPCell linha = new(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))))
            {
                Border = 1,
                Colspan = colunas,
                FixedHeight = 1
            };
            return linha;
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // Three columns weighted 616:48:92; with LockedWidth they scale to the text width
            // document.Right - document.Left, which leaves most of the width to the company and
            // branch names.
            PdfPTable table = new PdfPTable(3)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            table.SetWidths(new float[] { 616F, 48F, 92F });

            Font stLinhasRelatorioNE = new(bf) { Size = 10, Color = BaseColor.BLACK };
            Font stLinhasRelatorio = new(bf) { Size = 8, Color = BaseColor.BLACK };
            table.AddCell(new PdfPCell(new Paragraph("Empresa: " + NomeEmpresa, stLinhasRelatorioNE)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16 });
            table.AddCell(new PdfPCell(new Paragraph("Página: ", stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16 });
            // The current page number is available here because OnEndPage runs as each page is
            // finished.
            table.AddCell(new PdfPCell(new Paragraph(writer.PageNumber.ToString(), stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16 });
            table.AddCell(new PdfPCell(new Paragraph("Revenda: " + RazaoSocial, stLinhasRelatorioNE)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17 });
            table.AddCell(new PdfPCell(new Paragraph("Data: ", stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17 });
            table.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy HH:mm:ss"), stLinhasRelatorio)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17 });
            table.AddCell(DesenhaLinha(3));
            table.AddCell(new PdfPCell(new Paragraph(TituloRelatorio, stLinhasRelatorioNE)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 18 });

            // Drawn from 30 points below the top edge, inside the 100-point top margin that the
            // report's Document reserves for this header.
            table.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30), writer.DirectContent);

            // The column titles are drawn again on every page, just below the header table.
            PdfPTable tableBody = new(DadosRelatorio.nroColunas)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = false,
                TableEvent = new TopBottomTableBorderMakerPrecificacao(BaseColor.BLACK, 0.5f)
            };

            tableBody.SetWidths(DadosRelatorio.larguraColunas);
            foreach (FiltroRelatorioModel filtro in DadosRelatorio.filtroRelatorio)
            {
                tableBody.AddCell(TopBottomTableBorderMakerPrecificacao.RetornaColunaTabelaPrecificacao(filtro.Header, Element.ALIGN_CENTER, new BaseColor(220, 220, 220)));
            }
            // Placed directly under the header by subtracting the header table's computed height
            // from its starting Y, so a taller header pushes the titles down with it.
            tableBody.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30) - table.CalculateHeights(), writer.DirectContent);

            cb.MoveTo(10, 40);
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();

            cb.BeginText();
            cb.SetFontAndSize(bf, 10);
            float len = bf.GetWidthPoint(NomeUsuario, 10);
            // Right-aligns the name by starting it at the right edge minus 15 points and its own
            // width. For example, 842 − (15 + 60) = 767 on landscape A4 for a 60-point name, so
            // the text ends 15 points from the edge.
            cb.SetTextMatrix(document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
        }
    }

    /// <summary>
    /// PDF of the simplified item registration grid: the columns chosen on the screen (FiltroRelatorio: field,
    /// title, width) over the rows sent (DadosRelatorio), in landscape A4.
    /// </summary>
    public class PecCadastroItemSimplificadoRelatorio
    {
        private static readonly object travaRelatorio = new();

        public byte[] GerarRelatorioItemSimplificado(RelatorioModel _relatorio)
        {
            GerRevendaModulo modRevenda = new();
            using MemoryStream memoryStream = new();
            // The lock covers everything that writes or reads the static DadosRelatorio, including
            // the page events fired by Add and Close, so two requests cannot mix their columns or
            // widths.
            lock (travaRelatorio)
            using (Document document = new(PageSize.A4, 15, 15, 100, 40))
            {
                try
                {
                    // Both rows and columns must be present; when either is null or empty, the
                    // code falls through to the generic exception at the end.
                    if (_relatorio.DadosRelatorio != null && _relatorio.DadosRelatorio.Count > 0 && _relatorio.FiltroRelatorio != null && _relatorio.FiltroRelatorio.Count > 0)
                    {
                        // The header's company field shows the two codes joined by a dot; for
                        // example, empresa 1 and revenda 3 give "1.3".
                        string nomeEmpresa = $"{_relatorio.Empresa}.{_relatorio.Revenda}";
                        string razaoSocial = modRevenda.RetornaRazaoSocial(_relatorio.Empresa, _relatorio.Revenda);
                        // When no user name is found, the footer prints an empty string.
                        string nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(_relatorio.Usuario) ?? "";

                        // The chosen columns, in the order and with the widths the screen sent.
                        DadosRelatorio.filtroRelatorio = _relatorio.FiltroRelatorio;
                        DadosRelatorio.nroColunas = _relatorio.FiltroRelatorio.Count;
                        // Widths keep the order of the filter list and act as relative weights, so
                        // a column with Width 20 is twice as wide as one with 10; the same array
                        // is used for the titles and the body.
                        DadosRelatorio.larguraColunas = _relatorio.FiltroRelatorio.Select(x => x.Width).ToArray();

                        PecCadastroItemSimplificadoRelatorioTextEvents eventsCabecalho = new(nomeEmpresa, razaoSocial, nomeUsuario, DateTime.Now, "Cadastro de Itens");
                        PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                        writer.PageEvent = eventsCabecalho;
                        // Set before Open so that the first page is already landscape; the margins
                        // given to the constructor still apply.
                        document.SetPageSize(PageSize.A4.Rotate());
                        document.Open();

                        // One column per chosen field; each data row adds exactly one cell per
                        // filter, so the rows stay aligned even when a field has no matching
                        // property.
                        PdfPTable table = new(DadosRelatorio.nroColunas)
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            TotalWidth = document.Right - document.Left,
                            LockedWidth = true,
                            TableEvent = new TopBottomTableBorderMakerPrecificacao(BaseColor.BLACK, 0.5f)
                        };

                        // A column whose field is no property of the row prints empty.
                        PropertyInfo[] propriedades = typeof(PecCadastroItemSimplificadoModel).GetProperties();
                        foreach (var item in _relatorio.DadosRelatorio)
                        {
                            foreach (FiltroRelatorioModel filtro in DadosRelatorio.filtroRelatorio)
                            {
                                // Field names must equal the property names exactly, including
                                // case, or the column prints empty.
                                PropertyInfo propriedade = propriedades.FirstOrDefault(x => x.Name == filtro.Field);
                                if (propriedade is null)
                                {
                                    table.AddCell(TopBottomTableBorderMakerPrecificacao.RetornaColunaTabelaPrecificacao(""));
                                }
                                else
                                {
                                    // Starts at 0, which iText uses for left alignment; GetValor
                                    // changes it only for numbers and dates.
                                    int alinhamentoColuna = 0;
                                    string valor = GetValor(propriedade, item, ref alinhamentoColuna);
                                    table.AddCell(TopBottomTableBorderMakerPrecificacao.RetornaColunaTabelaPrecificacao(valor, alinhamentoColuna));
                                }
                            }
                        }

                        // Relative widths are applied after the cells are added, while the table's
                        // total width stays locked to the text width.
                        table.SetWidths(DadosRelatorio.larguraColunas);
                        document.Add(table);
                        // Closing the document finishes the last page and fires its OnEndPage;
                        // ToArray still returns the bytes after the MemoryStream has been closed.
                        document.Close();

                        return memoryStream.ToArray();
                    }

                    // Reached only when the rows or the columns are null or empty.
                    throw new Exception("Falha ao gerar relatório");
                }
                catch (BeltaroException ex)
                {
                    // Only a BeltaroException is rewrapped with this message and a fresh stack
                    // trace; other exceptions, including the one thrown just above, pass out
                    // unchanged.
                    throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                }
            }
        }

        /// <summary>
        /// The value as text (format from a DisplayFormat attribute of the property, if any): numbers right-aligned,
        /// dates centred, the rest left-aligned.
        /// </summary>
        private static string GetValor(PropertyInfo prop, PecCadastroItemSimplificadoModel item, ref int alinhamento)
        {
            // A null value prints empty and leaves the alignment as the caller set it.
            var valor = prop.GetValue(item);
            if (valor is null)
                return "";

            string formato = "";
            // Matched by the attribute's type name, so any attribute class named
            // DisplayFormatAttribute counts; the value of its first named argument becomes the
            // format, whatever that argument is called.
            var formatacaoValor = prop.CustomAttributes.FirstOrDefault(x => x.AttributeType.Name == "DisplayFormatAttribute");
            if (formatacaoValor is not null && formatacaoValor.NamedArguments.Count > 0)
                formato = formatacaoValor.NamedArguments[0].TypedValue.Value?.ToString() ?? "";

            // For example, a decimal 12.5 with the format "N2" prints with two decimals in the
            // current culture and is right-aligned; with no attribute, the empty format gives the
            // default text.
            if (valor is decimal || valor is double)
            {
                alinhamento = Element.ALIGN_RIGHT;
                return Convert.ToDecimal(valor).ToString(formato);
            }
            else if (valor is Int32 || valor is Int64)
            {
                alinhamento = Element.ALIGN_RIGHT;
                return Convert.ToInt64(valor).ToString(formato);
            }
            else if (valor is DateTime)
            {
                alinhamento = Element.ALIGN_CENTER;
                return Convert.ToDateTime(valor).ToString(formato);
            }
            else
                return valor.ToString();
        }
    }
}
