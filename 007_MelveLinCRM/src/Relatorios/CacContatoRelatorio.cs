/*
 * Builds a client's contact-history report as an in-memory PDF and returns its bytes.
 * GeraRelatorioContato gathers the company names, the user's name, the client record, the contact
 * list with its totals and the client's balance details, and hands the header data to a page-event
 * object. It then adds a spacer, one nine-column table per contact, a rule and an eight-column
 * totals table. The helper methods only build iTextSharp tables, and they share a fixed
 * comma-decimal number format passed in by the caller.
 */
namespace MelveLin.CRM.Relatorios;

using System;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using System.Globalization;
using MelveLin.Utils;
using MelveLin.DTO.Models.CRM;
using MelveLin.Faturamento.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;
using System.Diagnostics;

public class CacContatoRelatorio
{
    public byte[] GeraRelatorioContato(ConsultaHistoricoClienteRequest filtro, DateTime? dataProcessamento = null)
    {
        var revendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
        // The company name is looked up with revenda 1, while the next call uses the requested
        // revenda, so both names are available to the page events.
        var razaoSocial = revendaModulo.RetornaRazaoSocial(filtro.Empresa, 1);
        var razaoSocialRevenda = revendaModulo.RetornaRazaoSocial(filtro.Empresa, filtro.Revenda);
        var nomeUsuario = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.BuscaNomeDoUsuario(filtro.Usuario);
        // Formats with comma decimals, dot grouping in threes taken from the invariant culture and
        // two decimals, so 1234567.5 with "N" prints as 1.234.567,50 whatever the server culture
        // is.
        NumberFormatInfo formatoNumero = new NumberFormatInfo();
        formatoNumero.NumberDecimalSeparator = ",";
        formatoNumero.NumberGroupSeparator = ".";
        formatoNumero.NumberDecimalDigits = 2;
        formatoNumero.NumberGroupSizes = NumberFormatInfo.InvariantInfo.NumberGroupSizes;
        using (MemoryStream ms = new MemoryStream())
        {
            // A4 page with 15-point side margins, 100 points at the top and 40 at the bottom;
            // content added to the document flows only inside these margins.
            using (Document document = new Document(PageSize.A4, 15, 15, 100, 40))
            {
                try
                {
                    var InfoCliente = new FatClienteModulo().ConsultaClienteHistorico(new DTO.Models.Faturamento.ConsultaHistoricoCliente { Cliente = filtro.Cliente });
                    var retornoAtendimento = new CacContatoModulo().MostraContatos(filtro, true);
                    var InfoSituacaoSaldoCliente = new FatClienteModulo().RetornaDetalhesCliente(filtro.Empresa, filtro.Revenda, filtro.Cliente, dataProcessamento);
                    // InfoCliente[0] requires the history lookup to return at least one entry; an
                    // empty result throws here and is wrapped by the catch below.
                    var pageEvents = new CacContatoRelatorioTextEvents(razaoSocial, razaoSocialRevenda, nomeUsuario, InfoCliente[0], InfoSituacaoSaldoCliente, dataProcessamento);
                    var writer = PdfWriter.GetInstance(document, ms);
                    // The page events are attached before Open so that their open-document and
                    // per-page callbacks run from the first page on.
                    writer.PageEvent = pageEvents;
                    document.Open();

                    // A 50-point blank table moves the first contact row further below the top
                    // margin.
                    var espacoInicial = EspacoLimpo(50);
                    document.Add(espacoInicial);

                    foreach (var Contato in retornoAtendimento.Contatos)
                    {
                        var pTable = FormataLinhaContatoParaPdf(document, Contato, null, formatoNumero);
                        document.Add(pTable);
                    }
                    document.Add(DesenhaLinhaTotal());
                    document.Add(TotalCliente(retornoAtendimento.Total, retornoAtendimento.TotalVendido, retornoAtendimento.TotalAberto, retornoAtendimento.TotalPerdido, formatoNumero));
                    // Close finishes the PDF structure, so the bytes are read only afterwards;
                    // MemoryStream.ToArray still returns them if the stream has already been
                    // closed.
                    document.Close();
                    return ms.ToArray();
                }
                catch (Exception ex)
                {
                    // Only an exception whose exact type is BeltaroException is rethrown as is;
                    // anything else, including subclasses, is wrapped with a generic message plus
                    // the original message and a stack trace.
                    if (ex.GetType() == typeof(BeltaroException))
                        throw ((BeltaroException)ex);
                    else
                        throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                }
            }


        }
    }
    /// <summary>
    /// Returns a borderless one-column table of fixed height tamanho, used as vertical spacing. 565
    /// is the A4 width of 595 points minus the two 15-point margins, the same width the contact
    /// rows get from document.Right - document.Left.
    /// </summary>
    private PdfPTable EspacoLimpo(float tamanho)
    {
        var table = new PdfPTable(1);
        table.HorizontalAlignment = 0;
        table.TotalWidth = 565;
        table.LockedWidth = true;
        table.AddCell(new PdfPCell(new Paragraph("")) { Border = 0, Colspan = 1, FixedHeight = tamanho });
        return table;
    }
    /// <summary>
    /// Draws a horizontal rule: Border = 1 sets only the top border of a cell whose fixed height is
    /// 1 point.
    /// </summary>
    private PdfPTable DesenhaLinhaTotal()
    {
        var table = new PdfPTable(1);
        table.HorizontalAlignment = 0;
        table.TotalWidth = 565;
        table.LockedWidth = true;
        table.AddCell(new PdfPCell(new Paragraph("")) { Border = 1, Colspan = 1, FixedHeight = 1 });
        return table;
    }
    /// <summary>
    /// Lays out four label/value pairs in one row of eight equal columns, each 565 / 8 = 70.625
    /// points wide; labels use 8-point text and amounts 10-point bold black.
    /// </summary>
    private PdfPTable TotalCliente(double totalNegociado, double totalVendido, double totalAberto, double totalPerdio, NumberFormatInfo formatoNumero)
    {
        var table = new PdfPTable(8);
        table.HorizontalAlignment = 0;
        table.TotalWidth = 565;
        table.LockedWidth = true;
        Font headerFont = new Font() { Size = 8 };
        Font totalFont = new Font((BaseFont)null, 10, Font.BOLD, BaseColor.BLACK);
        table.AddCell(new PdfPCell(new Paragraph("Total Negociado : ", headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(totalNegociado.ToString("N", formatoNumero), totalFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph("Total Vendido : ", headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(totalVendido.ToString("N", formatoNumero), totalFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph("Total Aberto : ", headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(totalAberto.ToString("N", formatoNumero), totalFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph("Total Perdido : ", headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(totalPerdio.ToString("N", formatoNumero), totalFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        return table;
    }
    /// <summary>
    /// Builds one row per contact. SetWidths values are relative: they sum to 540 and are scaled to
    /// the page width, so the first column gets 45 / 540 × 565 ≈ 47.1 points. Every cell is
    /// borderless, 8-point bold and 16 points high.
    /// </summary>
    private PdfPTable FormataLinhaContatoParaPdf(Document document, RetornaContatos atendimento, decimal? saldoAdiantamento, NumberFormatInfo formatoNumero)
    {
        var table = new PdfPTable(9);
        table.HorizontalAlignment = 0;
        table.TotalWidth = document.Right - document.Left;
        table.LockedWidth = true;

        table.SetWidths(new float[] { 45, 50, 40, 65, 65, 100, 70, 60, 45 });
        Font headerFont = new Font() { Size = 8 };
        headerFont.SetStyle(Font.BOLD);
        table.AddCell(new PdfPCell(new Paragraph(atendimento.Contato.ToString(), headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(atendimento.DtaContato.ToString("dd/MM/yyyy"), headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(atendimento.SituacaoDescrita, headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(atendimento.DesTipoContato, headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(atendimento.Resultado, headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(atendimento.Nome, headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        table.AddCell(new PdfPCell(new Paragraph(atendimento.Login, headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        // A contact without a closing date leaves this column blank.
        table.AddCell(new PdfPCell(new Paragraph(atendimento.DtaFechamento != null ? atendimento.DtaFechamento.Value.ToString("dd/MM/yyyy") : "", headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 0, FixedHeight = 16 });
        // The amount is the only right-aligned column (HorizontalAlignment 2).
        table.AddCell(new PdfPCell(new Paragraph(atendimento.ValorContato.ToString("N", formatoNumero), headerFont)) { Border = 0, Colspan = 1, HorizontalAlignment = 2, FixedHeight = 16 });

        return table;

    }
}
