/*
 * Builds a client's financial position summary as a PDF and returns its bytes.
 * GeraRelatorioFinanceiro gathers the company, reseller and user names, the client's history and
 * details, and the financial movements. It hands all of them to FinanceiroRelatorioTextEvents,
 * which draws the header and footer when each page ends, and adds the body table built by
 * FormataLinhaTiposParaPdf. RetornaColunaTabela creates every cell of that table. The movement
 * data is used twice: for the status shown in the page header and for the table rows.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Linq;
using MelveLin.ExceptionManager;
using System.Globalization;
using System;
using System.Diagnostics;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Application.CRM.Relatorios
{
    public class FinanceiroRelatorio
    {
        /// <summary>
        /// When dataProcessamento is given, it goes both to the client details lookup and to the
        /// page events as the reference date; otherwise the page events fall back to the current
        /// time.
        /// </summary>
        public byte[] GeraRelatorioFinanceiro(ConsultaHistoricoClienteRequest filtro, DateTime? dataProcessamento = null)
        {
            var gerRevendaModulo = new GerRevendaModulo();
            // The franchise name uses the same company with the fixed reseller code 1, while the
            // next line uses the reseller from the filter.
            var nomeEmpresaFranquia = gerRevendaModulo.RetornaRazaoSocial(filtro.Empresa, 1);
            var nomeEmpresaRevenda = gerRevendaModulo.RetornaRazaoSocial(filtro.Empresa, filtro.Revenda);
            var nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(filtro.Usuario);

            // Brazilian-style format for the table values: "N" with this info turns 1234567.5 into
            // 1.234.567,50, using the invariant culture's groups of three.
            NumberFormatInfo numberFormat = new NumberFormatInfo();
            numberFormat.NumberDecimalSeparator = ",";
            numberFormat.NumberGroupSeparator = ".";
            numberFormat.NumberDecimalDigits = 2;
            numberFormat.NumberGroupSizes = NumberFormatInfo.InvariantInfo.NumberGroupSizes;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The 230 point top margin keeps the upper part of each A4 page free for the
                // tables the page events draw there; the 40 point bottom margin keeps body text
                // above the footer rule drawn at y = 40.
                using (Document doc = new Document(PageSize.A4, 15, 15, 230, 40))
                {
                    try
                    {
                        var BuscaHistoricoCliente = new FatClienteModulo();
                        var consulta = new ConsultaHistoricoCliente
                        {
                            Cliente = filtro.Cliente
                        };

                        // Only the first history entry reaches the page events, so this lookup
                        // must return at least one entry; otherwise the indexing throws and the
                        // exception is wrapped below.
                        var clienteHistorico = BuscaHistoricoCliente.ConsultaClienteHistorico(consulta);
                        var clienteInformacoesAdicionais = new FatClienteModulo().RetornaDetalhesCliente(filtro.Empresa, filtro.Revenda, filtro.Cliente, dataProcessamento);
                        var movFin = new FinanceiroModulo().MostraMovFinanceira(filtro, true);
                        

                        
                        var textEvents = new FinanceiroRelatorioTextEvents(nomeEmpresaFranquia, nomeEmpresaRevenda, nomeUsuario, clienteHistorico[0], clienteInformacoesAdicionais, movFin, dataProcessamento);
                        PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                        // The page event must be registered before doc.Open so that its
                        // OnOpenDocument runs and creates the font and direct content that
                        // OnEndPage draws with.
                        writer.PageEvent = textEvents;
                        doc.Open();
                        doc.Add(FormataLinhaTiposParaPdf(doc, movFin, numberFormat));
                        // Close finishes writing the PDF into the stream, so the bytes are read
                        // only afterwards; MemoryStream.ToArray still works after the stream has
                        // been closed.
                        doc.Close();

                        return memoryStream.ToArray();
                    }
                    catch (Exception erroGeral)
                    {
                        // The exact type comparison rethrows only BeltaroException itself; any
                        // other exception, subclasses included, is wrapped with the generic
                        // failure message and a stack trace captured here.
                        if (erroGeral.GetType() == typeof(BeltaroException))
                            throw (BeltaroException)erroGeral;
                        throw new BeltaroException(erroGeral, "Falha ao gerar relatório", erroGeral.Message, new StackTrace(true));
                    }
                }
            }
        }

        private static PdfPCell RetornaColunaTabela(
            string texto,
            int alinhamentoLetra,
            BaseColor cor = null,
            float borderWidhLeft = 0.5f,
            float borderWidhRight = 0.5f)
        {
            // Each cell gets a 12 point font and, when no colour is passed, a white background.
            Font fonte = new Font()
            {
                Size = 12
            };

            if (cor == null)
                cor = new BaseColor(255, 255, 255);

            // Border = 0 clears the whole-border flag, and the per-side widths then draw the box;
            // top and bottom reuse the left width, so 0, 0 gives a borderless cell and 0.5, 0.5 a
            // fully boxed one.
            PdfPCell tabelaColuna = new PdfPCell(new Paragraph(texto, fonte))
            {
                HorizontalAlignment = alinhamentoLetra,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                BackgroundColor = cor,
                Border = 0,
                BorderColorLeft = BaseColor.BLACK,
                BorderWidthLeft = borderWidhLeft,
                BorderColorRight = BaseColor.BLACK,
                BorderWidthRight = borderWidhRight,
                BorderColorBottom = BaseColor.BLACK,
                BorderWidthBottom = borderWidhLeft,
                BorderColorTop = BaseColor.BLACK,
                BorderWidthTop = borderWidhLeft
            };

            tabelaColuna.BorderWidth = tabelaColuna.BorderWidth + 20;

            return tabelaColuna;
        }

        /// <summary>
        /// Builds the six-column body table: one heading row, then ten movement rows, each starting
        /// with an empty spacer column.
        /// </summary>
        PdfPTable FormataLinhaTiposParaPdf(iTextSharp.text.Document document ,ReturnMostraMovFinanceira movFinanceira, NumberFormatInfo formatoNumero)
        {
            // The width is locked to the page content width to line up with the header tables; on
            // A4 with 15 point side margins that is 595 - 30 = 565 points, which is also the sum
            // of the column widths below.
            PdfPTable tabelaFinanceiro = new PdfPTable(6)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            tabelaFinanceiro.TableEvent = new MelveLin.CRM.Relatorios.FatMovimentacaoFiscalRelatorioTopBottomTableBorderMaker(BaseColor.BLACK, 0.5f);
            tabelaFinanceiro.SetWidths(new[] { 56.50f, 113f, 103, 103, 103, 86.50f });

            // Two borderless blanks sit above the spacer and label columns so the four headings
            // line up with their value columns.
            tabelaFinanceiro.AddCell(RetornaColunaTabela($"", Element.ALIGN_LEFT, null, 0, 0));
            tabelaFinanceiro.AddCell(RetornaColunaTabela($"", Element.ALIGN_LEFT, null, 0, 0));

            tabelaFinanceiro.AddCell(RetornaColunaTabela($"Valor a Vencer", Element.ALIGN_CENTER, null, 0.5f, 0.5f));
            tabelaFinanceiro.AddCell(RetornaColunaTabela($"Valor Vencido", Element.ALIGN_CENTER, null, 0.5f, 0.5f));
            tabelaFinanceiro.AddCell(RetornaColunaTabela($"Valor Pago", Element.ALIGN_CENTER, null, 0.5f, 0.5f));
            tabelaFinanceiro.AddCell(RetornaColunaTabela($"L&P", Element.ALIGN_CENTER, null, 0.5f, 0.5f));

            // Labels are indexed by position in movFinanceira.Tipos, so Tipos needs at least ten
            // entries in this same order.
            string[] nomeTiposMov = { "Adiantamento (+)", "Adiantamento (-)", "Adiant. Cheque/Cartão", "Cartão de Crédito", "Cheque Pré-Datado", "Cheque Devolvido", "Contas a Receber", "Contas a Pagar", "Caixa", "Totais" };

            // The loop runs 0 to 10 and skips 2, giving ten rows in index order 0, 1, 3, 4, 5, 6,
            // 7, 8, 2, 9: step 9 shows index 2 (Adiant. Cheque/Cartão) after Caixa, and step 10
            // shows the Totais entry at index 9.
            for (int tipo = 0; tipo <= 10; tipo++)
            {
                var j = tipo;
                if (tipo != 2)
                {
                    if (tipo == 9)
                        j = 2;
                    if (tipo == 10) //Ultimo item na lista da dados para o relatorio de Totais
                        j = 9;
                    tabelaFinanceiro.AddCell(RetornaColunaTabela($"", Element.ALIGN_LEFT, null, 0, 0));
                    tabelaFinanceiro.AddCell(RetornaColunaTabela($"{nomeTiposMov[j]}", Element.ALIGN_LEFT, null, 0.5f, 0.5f));
                    // Values are right-aligned with two decimals in the format above, for example
                    // -50 becomes -50,00.
                    tabelaFinanceiro.AddCell(RetornaColunaTabela($"{movFinanceira.Tipos[j].ValorAVencer.ToString("N", formatoNumero)}", Element.ALIGN_RIGHT, null, 0.5f, 0.5f));
                    tabelaFinanceiro.AddCell(RetornaColunaTabela($"{movFinanceira.Tipos[j].ValorVencido.ToString("N", formatoNumero)}", Element.ALIGN_RIGHT, null, 0.5f, 0.5f));
                    tabelaFinanceiro.AddCell(RetornaColunaTabela($"{movFinanceira.Tipos[j].ValorPago.ToString("N", formatoNumero)}", Element.ALIGN_RIGHT, null, 0.5f, 0.5f));
                    tabelaFinanceiro.AddCell(RetornaColunaTabela($"{movFinanceira.Tipos[j].ValorLP.ToString("N", formatoNumero)}", Element.ALIGN_RIGHT, null, 0.5f, 0.5f));
                }
            }

            return tabelaFinanceiro;

            
        }
    }
}
