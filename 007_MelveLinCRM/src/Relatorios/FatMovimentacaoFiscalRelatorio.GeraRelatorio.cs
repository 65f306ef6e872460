/*
 * Builds an in-memory PDF, using iTextSharp, of a client's fiscal movements and totals by sale
 * type, and returns its bytes. GeraRelatorioMovFiscal looks up company, user and client data
 * through the module classes and hands these values to a page-event object. It then adds a spacer,
 * a nine-column movement table, a second spacer and a four-column sale-type table.
 * RetornaColunaTabela builds every table cell with one font size and thin black borders, and
 * EspacoLimpo builds the borderless fixed-height gaps. One NumberFormatInfo is shared by both
 * tables, and failures surface as BeltaroException.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace MelveLin.CRM.Relatorios;

public class FatMovimentacaoFiscalRelatorio
{
    /// <summary>
    /// dataProcessamento may be null; it goes both to the client-details lookup and to the page
    /// event, so both see the same value.
    /// </summary>
    public byte[] GeraRelatorioMovFiscal(ConsultaHistoricoClienteRequest filtro,
            DateTime? dataProcessamento = null)
    {
        var modulo = new GerRevendaModulo();
        // The matrix name is looked up with the revenda number fixed at 1, while the branch name
        // uses the revenda from the filter.
        var nomeRevendaMatriz = modulo.RetornaRazaoSocial(filtro.Empresa, 1);
        var nomeRevendaFilial = modulo.RetornaRazaoSocial(filtro.Empresa, filtro.Revenda);
        var nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(filtro.Usuario);

        // Amounts print with a comma for decimals, a dot for grouping and two decimals; with "N",
        // 1234567.8 becomes "1.234.567,80" because the invariant group size is 3.
        var formatoNumero = new NumberFormatInfo();
        formatoNumero.NumberDecimalSeparator = ",";
        formatoNumero.NumberGroupSeparator = ".";
        formatoNumero.NumberDecimalDigits = 2;
        formatoNumero.NumberGroupSizes = NumberFormatInfo.InvariantInfo.NumberGroupSizes;

        using (MemoryStream memoryStream = new MemoryStream())
        {
            // On A4, which is 595 points wide, 15-point side margins leave Right - Left = 565
            // points of usable width, the width every table below uses.
            using (Document document = new Document(PageSize.A4, 15, 15, 46, 50))
            {
                try
                {
                    // Only the first element of the history result is used; an empty result throws
                    // on the index, and the outer catch wraps that as "Falha ao gerar relatório".
                    var resulCliente = new FatClienteModulo().ConsultaClienteHistorico(new ConsultaHistoricoCliente
                    {
                        Cliente = filtro.Cliente
                    });
                    var detalhesCliente = new FatClienteModulo().RetornaDetalhesCliente(filtro.Empresa, filtro.Revenda, filtro.Cliente, dataProcessamento);

                    var movFiscal = new FatMovimentoCapaModulo().MostraMovFiscal(filtro, true);

                    // The value of this assignment expression is the page-event object, so writer
                    // refers to that object. The event is attached before Open so that it receives
                    // page events from the first page on.
                    var writer = (PdfWriter.GetInstance(document, memoryStream).PageEvent = new
                        FatMovimentacaoFiscalRelatorioTextEvents(nomeRevendaMatriz, nomeRevendaFilial, nomeUsuario,
                            resulCliente[0], detalhesCliente, dataProcessamento));

                    document.Open();

                    try
                    {
                        // The gap is drawn as a one-cell borderless table, 110 points high, ahead
                        // of the movement table.
                        document.Add(EspacoLimpo(110));
                        document.Add(FormataLinhaTiposTranParaPdf(document, movFiscal, formatoNumero));

                        document.Add(EspacoLimpo(20));
                        document.Add(FormataLinhaTiposVendaParaPdf(document, movFiscal, formatoNumero));
                    }
                    catch (Exception exception)
                    {
                        // Any drawing failure is wrapped with its full text and status 500, and
                        // the outer catch passes it on unchanged.
                        throw new BeltaroException(exception.ToString(), null, 500);
                    }

                    // Close must come before ToArray so that the writer finishes the PDF in the
                    // stream; MemoryStream.ToArray still returns the bytes after the stream is
                    // closed.
                    document.Close();

                    return memoryStream.ToArray();
                }
                catch (Exception err)
                {
                    // A BeltaroException is rethrown as it stands, so the 500 wrapper built around
                    // the table-drawing step keeps its status; only other failures are wrapped
                    // with the generic message and a fresh stack trace.
                    if (err.GetType() == typeof(BeltaroException)) throw (BeltaroException)err;
                    else
                    {
                        throw new BeltaroException(err, "Falha ao gerar relatório", err.Message,
                        new StackTrace(true), null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// alinhamentoLetra takes an iTextSharp Element alignment constant. A null colour falls back to
    /// white, so plain data cells get a white background and headers can pass light gray.
    /// </summary>
    private static PdfPCell RetornaColunaTabela(string texto, int alinhamentoLetra, iTextSharp.text.BaseColor cor = null)
    {
        var fonteTitulo = new Font();
        fonteTitulo.Size = 10;

        if (cor == null)
        {
            cor = new iTextSharp.text.BaseColor(255, 255, 255);
        }

        PdfPCell celula = new PdfPCell(new iTextSharp.text.Paragraph(texto, fonteTitulo));
        celula.HorizontalAlignment = alinhamentoLetra;
        celula.VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE;
        celula.BackgroundColor = cor;
        celula.Border = 0;
        celula.BorderColorLeft = iTextSharp.text.BaseColor.BLACK;
        celula.BorderWidthLeft = 0.5F;
        celula.BorderColorRight = iTextSharp.text.BaseColor.BLACK;
        celula.BorderWidthRight = 0.5F;
        celula.BorderColorBottom = iTextSharp.text.BaseColor.BLACK;
        celula.BorderWidthBottom = 0.5F;
        celula.BorderColorTop = iTextSharp.text.BaseColor.BLACK;
        celula.BorderWidthTop = 0.5F;
        return celula;
    }

    private PdfPTable FormataLinhaTiposTranParaPdf(Document document, ResultMostraMovFiscal movFiscal, NumberFormatInfo formatoNumero)
    {

        // The nine relative widths sum to exactly 565 (30 + 25.625 + 65.625 + 60.625 + 30.625 +
        // 140.625 + 3 × 70.625), which matches TotalWidth, so each column gets its listed width in
        // points.
        PdfPTable gridNecessidadeItemAuxEntrada = new PdfPTable(9);
        gridNecessidadeItemAuxEntrada.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
        gridNecessidadeItemAuxEntrada.TotalWidth = document.Right - document.Left;
        gridNecessidadeItemAuxEntrada.LockedWidth = true;
        gridNecessidadeItemAuxEntrada.TableEvent = new FatMovimentacaoFiscalRelatorioTopBottomTableBorderMaker(iTextSharp.text.BaseColor.BLACK, 0.5F);

        float[] colunasEntrada = new float[] { 30, 25.625F, 65.625F, 60.625F, 30.625F, 140.625F, 70.625F, 70.625F, 70.625F };

        gridNecessidadeItemAuxEntrada.SetWidths(colunasEntrada);

        // Each movement adds exactly nine cells, which fill one row. A missing date or amount
        // passes null text to its cell, and the three amounts are right-aligned.
        foreach (var movimento in movFiscal.MovimentacoesFicais)
        {
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.TipoTransacao, iTextSharp.text.Element.ALIGN_LEFT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.Tipo, iTextSharp.text.Element.ALIGN_LEFT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.DtaEntradaSaida?.ToString("dd/MM/yyyy"), iTextSharp.text.Element.ALIGN_LEFT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.NumeroNotaFiscal.ToString(), iTextSharp.text.Element.ALIGN_LEFT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.SerieNotaFiscal, iTextSharp.text.Element.ALIGN_LEFT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.Nome, iTextSharp.text.Element.ALIGN_LEFT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.TotNotaFiscal?.ToString("N", formatoNumero), iTextSharp.text.Element.ALIGN_RIGHT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.TotCustoMedio?.ToString("N", formatoNumero), iTextSharp.text.Element.ALIGN_RIGHT));
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(movimento.Diferenca?.ToString("N", formatoNumero), iTextSharp.text.Element.ALIGN_RIGHT));
        }

        return gridNecessidadeItemAuxEntrada;
    }

    private PdfPTable FormataLinhaTiposVendaParaPdf(Document document, ResultMostraMovFiscal movFiscal, NumberFormatInfo formatoNumero)
    {

        // SetWidths is not called here, so the four columns share the 565 points equally, 141.25
        // each.
        PdfPTable gridNecessidadeItemAuxEntrada = new PdfPTable(4);
        gridNecessidadeItemAuxEntrada.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
        gridNecessidadeItemAuxEntrada.TotalWidth = document.Right - document.Left;
        gridNecessidadeItemAuxEntrada.LockedWidth = true;
        gridNecessidadeItemAuxEntrada.TableEvent = new FatMovimentacaoFiscalRelatorioTopBottomTableBorderMaker(iTextSharp.text.BaseColor.BLACK, 0.5F);

        // These four gray cells form the first row as plain cells; no HeaderRows count is set, so
        // this row is not repeated if the table breaks across pages.
        gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela("Tipo Venda",
         iTextSharp.text.Element.ALIGN_CENTER, iTextSharp.text.BaseColor.LIGHT_GRAY));
        gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela("Compras",
         iTextSharp.text.Element.ALIGN_CENTER, iTextSharp.text.BaseColor.LIGHT_GRAY));
        gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela("Custo",
         iTextSharp.text.Element.ALIGN_CENTER, iTextSharp.text.BaseColor.LIGHT_GRAY));
        gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela("Lucro Bruto",
         iTextSharp.text.Element.ALIGN_CENTER, iTextSharp.text.BaseColor.LIGHT_GRAY));


        // Each sale type adds four cells in the same order as the header row.
        foreach (var tipoVenda in movFiscal.TiposVendas)
        {
            // The sale-type label is shaded light gray like the header row, so it reads as a row
            // heading.
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(tipoVenda.TipoDeVenda,
             iTextSharp.text.Element.ALIGN_CENTER, iTextSharp.text.BaseColor.LIGHT_GRAY));

            // Compras and Custo are formatted without a null check, while LucroBruto uses ?. and
            // can leave its cell without text.
            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(tipoVenda.Compras.ToString("N", formatoNumero),
             iTextSharp.text.Element.ALIGN_RIGHT));

            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(tipoVenda.Custo.ToString("N", formatoNumero),
             iTextSharp.text.Element.ALIGN_RIGHT));

            gridNecessidadeItemAuxEntrada.AddCell(RetornaColunaTabela(tipoVenda.LucroBruto?.ToString("N", formatoNumero),
             iTextSharp.text.Element.ALIGN_RIGHT));
        }

        return gridNecessidadeItemAuxEntrada;
    }


    /// <summary>
    /// The 565-point width matches the A4 width less both 15-point margins. tamanho sets the gap
    /// height in points through FixedHeight, so the empty paragraph adds no height of its own.
    /// </summary>
    private PdfPTable EspacoLimpo(float tamanho)
    {
        PdfPTable tabelaEspacoLimpo = new PdfPTable(1);
        tabelaEspacoLimpo.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
        tabelaEspacoLimpo.TotalWidth = 565F;
        tabelaEspacoLimpo.LockedWidth = true;

        PdfPCell celulaEspacoLimpo = new PdfPCell(new iTextSharp.text.Paragraph(""))
        {
            Border = 0,
            Colspan = 1,
            FixedHeight = tamanho
        };
        tabelaEspacoLimpo.AddCell(celulaEspacoLimpo);
        return tabelaEspacoLimpo;
    }
}
