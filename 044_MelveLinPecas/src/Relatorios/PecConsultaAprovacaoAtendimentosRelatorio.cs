/*
 * Builds a PDF report of service records in memory with iTextSharp and returns its bytes.
 * GeraRelatorioAtendimentos loads the records and sorts them by user. ListaUsuariosAtendimentos
 * then derives the distinct users. For each user the report writes a heading row, one row per
 * record from FormataLinhaAtendimentoParaPdf, and a subtotal, and it ends with a grand total. When
 * detail is requested, each record row is followed by a column header, one colored row per item
 * and a rule line. The main method builds one NumberFormatInfo and shares it with every row
 * builder; the item row builder changes its decimal digits while it runs.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using System.Globalization;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Pecas.Modulos;
using System.Linq;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
	/// Definição de tipo Class PecConsultaAprovacaoAtendimentosRelatorio.
	/// </summary>
	public class PecConsultaAprovacaoAtendimentosRelatorio
    {
        /// <summary>
        /// Returns the finished PDF as a byte array. ordenar sets the order inside each user's
        /// section: 1 sorts by client name, 2 by contact number, and any other value by client
        /// code, each then by contact date. The advance balance and item details are looked up only
        /// when DetalharAtendimento is true. With no records, the report holds only a TOTAL GERAL
        /// row of 0,00.
        /// </summary>
        public byte[] GeraRelatorioAtendimentos(FiltroConsultaAtendimentoBalcaoMultiRevendaModel filtro, Int32 usuario,
                                                bool DetalharAtendimento, int ordenar, DateTime? dataProcessamento = null)
        {
            GerRevendaModulo mdlRevenda = new GerRevendaModulo();
            // The company name is looked up with a fixed second argument of 1 and the dealer name
            // with filtro.Revenda. Both names are used only by the page event.
            String razaoEmp = mdlRevenda.RetornaRazaoSocial(filtro.Empresa, 1);
            String razaoRev = mdlRevenda.RetornaRazaoSocial(filtro.Empresa, filtro.Revenda);
            String nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);
            PecConsultaAtendimentoBalcaoModulo mdlConsultaAtendimentoBalcao = new PecConsultaAtendimentoBalcaoModulo();
            PecAutoBuscaModulo mdlAutoBusca = new PecAutoBuscaModulo();
            // This dealer-level check decides, for the whole report, whether the AutoBusca order
            // id column may appear. Each row still drops that column when its own id is null.
            bool exibeOrderIdAutoBusca = mdlAutoBusca.RevendaIntegraAutoBusca(new DadosIdentificacaoAtendimentoModel()
                {
                    Empresa = filtro.Empresa, Revenda = filtro.Revenda,
                    CodigoOrigem = (int) OrigemAtendimentoEnum.BalcaoPecas,
                    Usuario = usuario
                });
            bool exibeColunaPedidoRim = new PecRimDrabetixModulo().UsaIntegracaoRim(filtro.Empresa, filtro.Revenda);

            // Uses comma decimals and dot grouping with 2 decimals by default, so "N" formatting
            // of 1234.5 gives "1.234,50". Group sizes come from the invariant culture, which
            // groups by three.
            NumberFormatInfo formatoNumero = new NumberFormatInfo();
            formatoNumero.NumberDecimalSeparator = ",";
            formatoNumero.NumberGroupSeparator = ".";
            formatoNumero.NumberDecimalDigits = 2;
            formatoNumero.NumberGroupSizes = NumberFormatInfo.InvariantInfo.NumberGroupSizes;

            using (var stream = new MemoryStream())
            {
                // The page is A4 with 15-point side margins, 100 at the top and 40 at the bottom.
                // A4 is 595 points wide, so Right - Left is 565, the locked width of every row
                // table.
                using (var document = new Document(PageSize.A4, 15, 15, 100, 40))
                {
                    try
                    {
                        var eventoRelatorio = new PecConsultaAprovacaoAtendimentosRelatorioTextEvents(razaoEmp, razaoRev, nomeUsuario, exibeOrderIdAutoBusca, exibeColunaPedidoRim, DetalharAtendimento, dataProcessamento);
                        // The page event is attached before Open so that it is registered when the
                        // first page starts.
                        PdfWriter.GetInstance(document, stream).PageEvent = eventoRelatorio;
                        document.Open();
                        double total = 0;

                        string empresasRevendas = "";
                        // A null or empty filter value is passed on as an empty string rather than
                        // null.
                        if (!String.IsNullOrEmpty(filtro.EmpresasRevendas))
                        {
                            empresasRevendas = filtro.EmpresasRevendas;
                        }

                        var lstAtendimentos = mdlConsultaAtendimentoBalcao.GetConsultaAtendimentoBalcao(filtro, dataProcessamento, true, true, empresasRevendas);
                        // List.Sort is not stable, so records of the same user lose their order
                        // here. Each user's list is sorted again below.
                        lstAtendimentos.Sort((a, b) => a.Usuario - b.Usuario); //ordernar por usuario para ficar no mesmo usuario

                        // The user list is correct only because of the sort above, since
                        // ListaUsuariosAtendimentos merges only adjacent equal codes.
                        var usuarios = this.ListaUsuariosAtendimentos(lstAtendimentos);
                        var mdlDetalheRelatorioAtendBalcao = new PecDetalhesRelatorioAtendimentoBalcao();

                        MovimentaItemModulo mdlMovimentaItem = new MovimentaItemModulo();

                        foreach (var atendente in usuarios)
                        {
                            // FindAll gathers this user's records from the whole list, so lst
                            // always holds at least one record, which the lst[0] access below
                            // relies on.
                            var lst = lstAtendimentos.FindAll(x => x.Usuario == atendente);
                            switch (ordenar)
                            {
                                case 1:
                                    lst = lst.OrderBy(s => s.NomeCliente).ThenBy(x => x.DataContato).ToList();
                                    break;
                                case 2:
                                    lst = lst.OrderBy(s => s.Contato).ThenBy(x => x.DataContato).ToList();
                                    break;
                                default:
                                    lst = lst.OrderBy(x => x.Cliente).ThenBy(x => x.DataContato).ToList();
                                    break;
                            }

                            var totalUsuario = 0.0;
                            // A null user name gives only the label "USUÁRIO: ". Alignment 0 is
                            // left, and the row is 16 points high.
                            var linha = FormataLinhaUsuarioAtendimento(document, "USUÁRIO: " + lst[0].NomeUsuario?.ToUpper(), " ", 0, 16);
                            document.Add(linha);

                            foreach (var atd in lst)
                            {
                                decimal? saldoAdiantamento = null;
                                // Both totals add up in double and are cast to decimal only when
                                // formatted.
                                totalUsuario += atd.Valor;
                                total += atd.Valor;
                                if (DetalharAtendimento)
                                {
                                    // The balance is looked up per record by client code. A client
                                    // with several records is looked up again for each one, and
                                    // the balance is shown on each row.
                                    saldoAdiantamento = mdlDetalheRelatorioAtendBalcao.SaldoAdiantamentos(filtro.Empresa, filtro.Revenda,
                                                                                                          atd.Cliente, filtro.Departamentos);
                                }
                                // The report-level column flags are passed in, and the row builder
                                // may switch them off for this row only.
                                var lineFilter = this.FormataLinhaAtendimentoParaPdf(document, atd, saldoAdiantamento, formatoNumero, exibeOrderIdAutoBusca, exibeColunaPedidoRim);
                                document.Add(lineFilter);
                                if (DetalharAtendimento)
                                {
                                    // Items are fetched by this record's contact number.
                                    var itensAtendimento = mdlConsultaAtendimentoBalcao.GetItensAtendimentoBalcao(filtro.Empresa, filtro.Revenda, atd.Contato, mdlMovimentaItem);
                                    document.Add(this.FormataLinhaCabecalhoDetalhes(document));
                                    foreach (var item in itensAtendimento)
                                    {
                                        InformacaoPedidosRelatorioAtendimentoModel detalhePedido = mdlDetalheRelatorioAtendBalcao.BuscaPedidosDoItem(item);
                                        // Each item row changes the digit count of formatoNumero
                                        // but leaves it at 2. The later balance, value and total
                                        // cells rely on that.
                                        document.Add(this.FormataLinhaDetalhesAtendimento(document, item, detalhePedido, formatoNumero));
                                    }

                                    // A rule line closes this record's detail block.
                                    document.Add(this.DesenhaLinhaTotal());
                                }
                            }

                            // Alignment 2 is right. The subtotal row is 20 points high, while the
                            // heading and grand total rows are 16.
                            linha = FormataLinhaUsuarioAtendimento(document, "TOTAL POR USUÁRIO:", ((decimal)totalUsuario).ToString("N", formatoNumero), 2, 20);
                            document.Add(linha);
                        }
                        var linhaTotalGeral = FormataLinhaUsuarioAtendimento(document, "TOTAL GERAL:", ((decimal)total).ToString("N", formatoNumero), 2, 16);
                        document.Add(linhaTotalGeral);

                        // Close runs before the stream is read so that the whole PDF is written
                        // into it. MemoryStream.ToArray still works after the stream has been
                        // closed.
                        document.Close();

                        return stream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Only an exception of exactly type BeltaroException is rethrown
                        // unchanged. Any other type, including a subclass, is wrapped with the
                        // report failure message.
                        if (ex.GetType() == typeof(BeltaroException))
                        {
                            throw (BeltaroException)ex;
                        }
                        else
                        {
                            // The wrapper keeps the original exception and its message and adds a
                            // stack trace with source file information captured here.
                            throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one 8-column row for an item of a record, with the text color showing the item's
        /// status. Green means the committed quantity reaches the ordered quantity within 0.001;
        /// otherwise red means available stock is below the quantity; otherwise magenta means some
        /// amount is committed; anything else stays black. For example, quantity 5 with 4.9995
        /// committed is green, since 4.9995 &gt;= 4.999. A null committed quantity counts as 0.
        /// </summary>
        private PdfPTable FormataLinhaDetalhesAtendimento(Document document, 
                                                         PecConsultaItensAtendimentoBalcaoModel item,
                                                         InformacaoPedidosRelatorioAtendimentoModel detalhePedido,
                                                         NumberFormatInfo formatoNumero)
        {
            var tabela = new PdfPTable(8);
            tabela.HorizontalAlignment = 0;
            tabela.TotalWidth = (document.Right - document.Left);
            tabela.LockedWidth = true;
            // The relative widths total 698 and are scaled to the locked 565-point width. The
            // header row uses 33/91 instead of 63/61 for the third and fourth columns with the
            // same total, so only the boundary between those two columns differs.
            tabela.SetWidths(new float[] { 100, 177, 63, 61, 86, 74, 72, 65 });

            Font font = new Font();
            font.Size = 8;
            font.Color = BaseColor.BLACK;  //cor padrao

            //pintar o item de acordo com o status dele
            if (item.QuantidadeComprometida.GetValueOrDefault(0) >= item.Quantidade - 0.001)
            {
                font.Color = BaseColor.GREEN;
            }
            else if (item.QuantidadeDisponivel < item.Quantidade)
            {
                font.Color = BaseColor.RED;
            }
            else if (item.QuantidadeComprometida.GetValueOrDefault(0) > 0)
            {
                font.Color = BaseColor.MAGENTA;
            }

            var cell = new PdfPCell(new Paragraph(item.ItemEstoque, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(item.DescricaoItem, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            // formatoNumero is the caller's shared object, so these changes are seen outside.
            // Quantity gets 3 decimals, so 2.5 shows as "2,500". Committed quantity gets 0, so 2.6
            // shows as "3". The digit count is then reset to 2, the state the caller expects
            // afterwards.
            formatoNumero.NumberDecimalDigits = 3;
            cell = new PdfPCell(new Paragraph(item.Quantidade.ToString("N", formatoNumero), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            formatoNumero.NumberDecimalDigits = 0;
            cell = new PdfPCell(new Paragraph(item.QuantidadeComprometida.GetValueOrDefault(0).ToString("N", formatoNumero), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            formatoNumero.NumberDecimalDigits = 2;
            cell = new PdfPCell(new Paragraph(item.ValorTotal.ToString("N", formatoNumero), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(item.ClasseABC, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 5;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);


            // Without order details, the order cell gets a single space.
            string txtPedido = detalhePedido != null ? detalhePedido.Pedido : " ";

            cell = new PdfPCell(new Paragraph(txtPedido, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            // The date is blank when there are no order details or no emission date.
            string txtDataPedido = detalhePedido?.DataEmissao != null ? detalhePedido.DataEmissao.Value.ToString("dd/MM/yyyy") : " ";

            cell = new PdfPCell(new Paragraph(txtDataPedido, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            return tabela;
        }

        /// <summary>
        /// Builds the column titles placed above a record's item rows, in size 8 with the default
        /// font color.
        /// </summary>
        private PdfPTable FormataLinhaCabecalhoDetalhes(Document document)
        {
            var tabela = new PdfPTable(8);
            tabela.HorizontalAlignment = 0;
            tabela.TotalWidth = (document.Right - document.Left);
            tabela.LockedWidth = true;
            tabela.SetWidths(new float[] { 100, 177, 33, 91, 86, 74, 72, 65 });

            Font font = new Font();
            font.Size = 8;

            var cell = new PdfPCell(new Paragraph("ITEM ESTOQUE", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 2;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("DESC. ITEM", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("QTD.", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("COMPROMETIDA", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("VLR. ITEM", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("CLASS. ABC", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 1;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("PEDIDO", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph("DATA PEDIDO", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.PaddingLeft = 3;
            cell.VerticalAlignment = Element.ALIGN_CENTER;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 14;
            tabela.AddCell(cell);

            return tabela;
        }

        /// <summary>
        /// Builds a two-cell row with a label cell (650 of 746 width units) and a value cell (96
        /// units). Both cells share alinhamento and height, so on total rows the label is
        /// right-aligned too.
        /// </summary>
        private PdfPTable FormataLinhaUsuarioAtendimento(Document document, string texto1, string texto2, int alinhamento, int altura)
        {
            var tabela = new PdfPTable(2);
            tabela.HorizontalAlignment = 0;
            tabela.TotalWidth = (document.Right - document.Left);
            tabela.LockedWidth = true;
            tabela.SetWidths(new float[] { 650, 96 });

            Font font = new Font();
            font.Size = 9;

            var cell = new PdfPCell(new Paragraph(texto1, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = alinhamento;
            cell.FixedHeight = altura;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(texto2, font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = alinhamento;
            cell.FixedHeight = altura;
            tabela.AddCell(cell);

            return tabela;
        }

        /// <summary>
        /// Merges adjacent equal user codes into one entry and keeps first-seen order; for example,
        /// [3,3,5,5,9] gives [3,5,9]. Unsorted input such as [3,5,3] gives [3,5,3]. The caller
        /// would then print user 3's section twice, because FindAll gathers all of that user's
        /// records each time.
        /// </summary>
        private List<int> ListaUsuariosAtendimentos(List<PecConsultaAtendimentoBalcaoModel> listaAtendimentos)
        {
            List<int> listaUsuarios = new List<int>();

            int userAux = -1;
            foreach (var atendimento in listaAtendimentos)
            {
                if (userAux != atendimento.Usuario)
                {
                    userAux = atendimento.Usuario;
                    listaUsuarios.Add(userAux);
                }
            }

            return listaUsuarios;
        }

        /// <summary>
        /// Builds a one-cell table that draws a full-width black rule. The width of 565 is fixed
        /// and equals Right - Left only for the A4 page with 15-point side margins used above.
        /// </summary>
        private IElement DesenhaLinhaTotal()
        {
            PdfPTable tabela = new PdfPTable(1);
            tabela.HorizontalAlignment = 0;
            tabela.TotalWidth = 565;
            tabela.LockedWidth = true;

            LineSeparator line = new LineSeparator(0f, 100f, BaseColor.BLACK, Element.ALIGN_CENTER, 6);
            var chunk1 = new Chunk(line);
            var phrase1 = new Paragraph(chunk1);
            var celula = new PdfPCell(phrase1);

            // Border value 1 is the top edge of the cell in iTextSharp, and the 2-point fixed
            // height keeps the row thin.
            celula.Border = 1;
            celula.Colspan = 1;
            celula.FixedHeight = 2;
            tabela.AddCell(celula);

            return tabela;
        }

        /// <summary>
        /// Builds the 10-column row for one record. The optional fifth column holds either the
        /// AutoBusca order id or the Rim order number, and AutoBusca takes priority when both
        /// apply. When neither applies, the client name spans columns 4 and 5, so the row still
        /// fills 10 columns.
        /// </summary>
        private PdfPTable FormataLinhaAtendimentoParaPdf(Document document, 
                                                         PecConsultaAtendimentoBalcaoModel atendimento, 
                                                         decimal? saldoAdiantamento, 
                                                         NumberFormatInfo formatoNumero,
                                                         bool integraAutoBusca,
                                                         bool integraPedidoRim = false)
        {
            var tabela = new PdfPTable(10);
            tabela.HorizontalAlignment = 0;
            tabela.TotalWidth = (document.Right - document.Left);
            tabela.LockedWidth = true;

            // The report-level flags are narrowed for each row, so a record without an order id or
            // with a blank Rim number drops its column.
            if (integraAutoBusca)
            {
                if (atendimento.OrderIdAutoBusca == null)
                {
                    integraAutoBusca = false;
                }
            }

            if (integraPedidoRim)
            {
                if (string.IsNullOrWhiteSpace(atendimento.NumeroPedidoRim))
                {
                    integraPedidoRim = false;
                }
            }

            // When a Rim number is present, 60 units move from the client name column to the fifth
            // column (270/51 becomes 210/111), and the total stays 858. This depends only on the
            // Rim flag, so a row that shows the AutoBusca id and also has a Rim number gets the
            // wider fifth column too.
            float largeColuna10 = integraPedidoRim ? 60 : 0;
            tabela.SetWidths(new float[] { 25, 25, 62, 270 - largeColuna10, 51 + largeColuna10, 115, 64, 45, 109, 92 });

            Font font = new Font();
            font.Size = 8;
            font.SetStyle(Font.BOLD);
            // Rim numbers longer than 14 characters use size 7. A null number makes the comparison
            // false and keeps size 8. This font, unlike the row font, is not bold.
            Font fontNumeroRim = new Font() { Size = atendimento.NumeroPedidoRim?.Length > 14 ? 7 : 8 };

            var cell = new PdfPCell(new Paragraph(atendimento.Empresa.ToString(), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(atendimento.Revenda.ToString(), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(atendimento.Contato.ToString(), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(atendimento.NomeCliente.ToString(), font));
            cell.Border = 0;
            // A span of 2 fills the place of the omitted fifth column.
            cell.Colspan = integraAutoBusca || integraPedidoRim ? 1 :  2;
            cell.HorizontalAlignment = 0;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            if (integraAutoBusca)
            {
                // This line is reached only when OrderIdAutoBusca is non-null, because the flag
                // was cleared above for null ids.
                cell = new PdfPCell(new Paragraph(atendimento.OrderIdAutoBusca.ToString(), font));
                cell.Border = 0;
                cell.Colspan = 1;
                cell.HorizontalAlignment = 0;
                cell.FixedHeight = 16;
                tabela.AddCell(cell);
            }
            else if(integraPedidoRim)
            {
                //aqui é adicionado o numero do pedido na Rim
                cell = new PdfPCell(new Paragraph(atendimento.NumeroPedidoRim, fontNumeroRim));
                cell.Border = 0;
                cell.Colspan = 1;
                cell.HorizontalAlignment = 0;
                cell.FixedHeight = 16;
                tabela.AddCell(cell);
            }

            // Contact date is shown with time, while the validity date below is blank when absent.
            cell = new PdfPCell(new Paragraph(atendimento.DataContato.ToString("dd/MM/yyyy HH:mm:ss"), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(atendimento.DataValidade.HasValue ? atendimento.DataValidade.Value.ToString("dd/MM/yyyy") : " ", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            cell = new PdfPCell(new Paragraph(atendimento.NumeroDiasAberto.ToString(), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            // The balance cell is blank unless the detailed report looked up a balance for this
            // record.
            cell = new PdfPCell(new Paragraph(saldoAdiantamento.HasValue ? saldoAdiantamento.Value.ToString("N", formatoNumero) : " ", font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            // The record value uses the shared format, which the item rows reset to 2 decimals.
            cell = new PdfPCell(new Paragraph(atendimento.Valor.ToString("N", formatoNumero), font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
            cell.FixedHeight = 16;
            tabela.AddCell(cell);

            return tabela;
        }
    }
}
