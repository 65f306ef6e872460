/*
 * Builds a PDF report and a summary object comparing projected stock value with sales value for
 * one Empresa/Revenda pair over a date range. The constructor fixes the range from the date one
 * month before construction and loads a week-period object that validation checks later.
 * GeraRelatorioTempoConsumoEstoque validates, then RetornaToyTempoConsumoEstoque queries every
 * item with positive projected stock and replacement cost, counts its sales in the range and folds
 * items into rows keyed by special class and ABC+XYZ class. GeraRelatorioPdf renders those rows as
 * totals, per-subclass and per-pair lines, while the nested page-event class draws the repeated
 * header, column titles and page number on each page. DataInicio and DataFim are public setters
 * read by the sales query, the day-count scaling and the header, so a caller may change them
 * between construction and generation.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Stateful report builder: one instance is tied to one Empresa/Revenda pair and one date range
    /// chosen at construction, and each call to GeraRelatorioTempoConsumoEstoque reruns every query
    /// against the current database.
    /// </summary>
    public class ToyListaTempoConsumoEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Created once per instance and called once for every stock item inside the loop of
        /// RetornaToyTempoConsumoEstoque, so its cost grows with the number of items returned.
        /// </summary>
        private readonly ToyItemClasseEspecialModulo toyItemClasseEspecialModulo;

        private int Empresa { get; set; }
        private int Revenda { get; set; }
        private string BancoDados { get; set; }
        /// <summary>
        /// Only read by ValidaFiltros, through temErro and msgErro; nothing else in the report uses
        /// the weeks it holds.
        /// </summary>
        private PeriodoSemanas PeriodoSemanas { get; set; }

        /// <summary>
        /// Lower bound of the sales date filter and of the day-count test; also copied into the PDF
        /// header by CarregaCabecalho at generation time, so a value set after construction is the
        /// one that appears.
        /// </summary>
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }

        public ToyListaTempoConsumoEstoqueModulo(int empresa, int revenda)
        {
            Empresa = empresa;
            Revenda = revenda;
            // Compared with "ORACLE" to drop the "dbo." schema prefix on CUSTO_REPOS, and passed
            // to CNPUtils.DataPSql so date literals are written in the dialect of the current
            // database.
            BancoDados = Conexao.BancoDados();

            // Loaded eagerly here, so any problem it reports is only surfaced later when
            // ValidaFiltros reads temErro; constructing the object never raises for it.
            PeriodoSemanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(empresa, revenda, 24);

            // Both default bounds come from one DateTime.Now snapshot taken at construction, not
            // at report time, so an instance kept alive across a month boundary still reports the
            // earlier range unless the properties are reassigned.
            var dataParametro = DateTime.Now.AddMonths(-1);
            DataInicio = dataParametro.PrimeiroDia();
            DataFim = dataParametro.UltimoDia();

            toyItemClasseEspecialModulo = new ToyItemClasseEspecialModulo();
        }

        /// <summary>
        /// Entry point. porByte chooses whether Arquivo carries the raw PDF bytes or the same bytes
        /// as a Base64 string; the summary figures and the PDF are both built from the single list
        /// returned by RetornaToyTempoConsumoEstoque, so they describe the same data.
        /// </summary>
        public ToyListaTempoConsumoEstoqueModel.ToyRelatorioTempoConsumoEstoqueResult GeraRelatorioTempoConsumoEstoque(bool porByte)
        {
            // Runs before any query so that, if it raises, neither the database work nor the PDF
            // generation happens.
            ValidaFiltros();

            var relatorioToyTempoConsumoEstoque = RetornaToyTempoConsumoEstoque();

            // The PDF is rendered before the summary is built; if rendering throws, no result
            // object is produced at all.
            var arquivo = GeraRelatorioPdf(Empresa, Revenda, relatorioToyTempoConsumoEstoque);
            
            // QtdeItemsEstPedPendentes and QtdeItemsVendidoDisp sum counts of items (each item
            // contributes 1), not unit quantities; the money totals are rounded to two decimals
            // here, and TotalDiasEstoquePecas starts at 0 and is only overwritten below.
            var resultado = new ToyListaTempoConsumoEstoqueModel.ToyRelatorioTempoConsumoEstoqueResult()
            {
                DataInicio = DataInicio,
                DataFim = DataFim,
                QtdeItemsEstPedPendentes = relatorioToyTempoConsumoEstoque.Sum(x => x.qtdItensEstoque),
                QtdeItemsVendidoDisp = relatorioToyTempoConsumoEstoque.Sum(x => x.qtdItensVendidos),
                VlrTotItemsEstPedPendentes = Math.Round(relatorioToyTempoConsumoEstoque.Sum(x => x.valorItensEstoque), 2),
                VlrTotItemsVendidoDisp = Math.Round(relatorioToyTempoConsumoEstoque.Sum(x => x.valorItensVendidos), 2),
                TotalDiasEstoquePecas = 0,
                NomeArquivo = RetornaNomeArquivo(Empresa, Revenda),
                Arquivo = porByte ? arquivo : (object)Convert.ToBase64String(arquivo)
            };

            // Both totals must be positive, which keeps the divisor non-zero. Example: 10000.00 in
            // stock and 2000.00 sold gives 2000 / 20 = 100 and 10000 / 100 = 100.0. The operands
            // here are the sums already rounded to two decimals, whereas GeraRelatorioPdf applies
            // the same formula to the unrounded sums.
            if(resultado.VlrTotItemsEstPedPendentes > 0 && resultado.VlrTotItemsVendidoDisp > 0)
            {
                resultado.TotalDiasEstoquePecas = Math.Round(resultado.VlrTotItemsEstPedPendentes / (resultado.VlrTotItemsVendidoDisp / 20), 1);
            }

            return resultado;
        }

        /// <summary>
        /// Snapshot of header data handed to the page-event class; the dates are copied when
        /// CarregaCabecalho runs, so later changes to DataInicio/DataFim do not reach a PDF already
        /// being written.
        /// </summary>
        private class DadosCabecalho
        {
            public string Concessionaria { get; set; }
            public string RazaoSocial { get; set; }
            public DateTime DataInicio { get; set; }
            public DateTime DataFim { get; set; }
        }

        /// <summary>
        /// Collects every failing condition into one ExceptionList before raising, so the caller
        /// gets all messages together with HTTP status PreconditionFailed rather than just the
        /// first one.
        /// </summary>
        private void ValidaFiltros()
        {
            var lista = new ExceptionList();

            if (Empresa == 0 || Revenda == 0)
                lista.AddMessage("Empresa/Revenda deve ser informada");

            if (PeriodoSemanas.temErro)
                lista.AddMessage(PeriodoSemanas.msgErro);

            lista.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Returns one aggregated row per distinct (classeEspecial, classeSubClasse) pair. Work per
        /// item is one sales query plus one special-class lookup, on top of the single item query,
        /// so runtime scales with the number of qualifying items.
        /// </summary>
        private List<ToyListaTempoConsumoEstoqueModel.ToyLisTemConEstRel> RetornaToyTempoConsumoEstoque()
        {
            var listaItems = new List<ToyListaTempoConsumoEstoqueModel.ToyLisTemConEstRel>();

            // Projected stock is QTD_CONTABIL minus the nine reserved or committed quantities,
            // plus QTD_PEDIDA. Example: contábil 10, negociação 2, all other reservations 0 and
            // pedida 3 gives 10 - 2 + 3 = 11. The same expression is repeated in the WHERE clause
            // so only items with projected stock above zero and CUSTO_REPOS above zero come back;
            // Empresa and Revenda are written directly into the text.
            var sql = $@"select distinct PIR.ITEM_ESTOQUE as itemEstoque,
                                   (PIR.QTD_CONTABIL -
                                   (PIR.QTD_NEGOCIACAO +
                                    PIR.QTD_BOUTIQUE +
                                    PIR.QTD_RES_OFICINA +
                                    PIR.QTD_ALOCADA +
                                    PIR.QTD_ORCADA +
                                    PIR.QTD_LITIGIO +
                                    PIR.QTD_TERCEIROS +
                                    PIR.QTD_CONFERENCIA +
                                    PIR.QTD_COMPROMETIDA)) +
                                   PIR.QTD_PEDIDA as estProjetado,
                                   PIR.DTA_PRIM_ENTRADA as dtaPrimEntrada,
                                   {(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS({Empresa},{Revenda},PIR.ITEM_ESTOQUE) as precoReposicao,
                                   PIR.CLASS_ABC as classAbc,
                                   PIR.CLASS_XYZ as classXyz
                              from PEC_ITEM_REVENDA PIR
                             where PIR.EMPRESA = {Empresa}
                               and PIR.REVENDA = {Revenda}
                               and {(BancoDados == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS({Empresa},{Revenda},PIR.ITEM_ESTOQUE) > 0
                               and (PIR.QTD_CONTABIL -
                                    (PIR.QTD_NEGOCIACAO +
                                     PIR.QTD_BOUTIQUE +
                                     PIR.QTD_RES_OFICINA +
                                     PIR.QTD_ALOCADA +
                                     PIR.QTD_ORCADA +
                                     PIR.QTD_LITIGIO +
                                     PIR.QTD_TERCEIROS +
                                     PIR.QTD_CONFERENCIA +
                                     PIR.QTD_COMPROMETIDA)) + PIR.QTD_PEDIDA > 0";

            // The column aliases in the query are the names of the fields read from each element
            // below (itemEstoque, estProjetado, dtaPrimEntrada, precoReposicao, classAbc,
            // classXyz).
            var tempoConsumoEstoque = DbContext.ObterLista<ToyListaTempoConsumoEstoqueModel.ToyLisTemConEstoque>(sql).ToList();

            // For each item, valorEstProjeto is projected quantity times replacement cost rounded
            // to two decimals, e.g. 11 × 12.50 = 137.50; it becomes the item's stock value in its
            // group.
            foreach (var item in tempoConsumoEstoque)
            {
                //Calcula o valor do estoque projetado do item em quantidade
                double valorEstProjeto = Math.Round(item.estProjetado * item.precoReposicao, 2);

                // Items first received on or after DataInicio use the day-of-month distance to
                // DataFim plus one; all others use 30. Example: DataFim on day 28 and first entry
                // on day 10 gives 28 - 10 + 1 = 19. Only the Day components are compared, not
                // whole dates.
                int diasUteis = item.dtaPrimEntrada >= DataInicio ? (DataFim.Day - item.dtaPrimEntrada.Day) + 1 : 30;

                // Sums invoice item quantities for this one item between the two dates, limited to
                // invoices with STATUS 'F' and to transaction types of TIPO 'S', subtype 'N' or
                // 'I', flagged UTILIZA_PECAS and ATUALIZA_DEMANDA. The join to PEC_ITEM_REVENDA
                // requires the item to be registered for the same Empresa/Revenda, and coalesce
                // makes the sum 0 when no rows match.
                sql = $@"select coalesce(sum(FMI.QUANTIDADE),0) as quantidadeItem
                           from FAT_MOVIMENTO_ITEM FMI
                          inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMI.EMPRESA and
                                                                FMC.REVENDA = FMI.REVENDA and
                                                                FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL and
                                                                FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and
                                                                FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO and
                                                                FMC.CONTADOR = FMI.CONTADOR)
                          inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = FMI.EMPRESA and
                                                              PIR.REVENDA = FMI.REVENDA and
                                                              PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                          inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                          where FMC.EMPRESA = {Empresa}
                            and FMC.REVENDA = {Revenda}
                            and FMI.ITEM_ESTOQUE = {item.itemEstoque}
                            and FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(DataInicio, BancoDados)}
                                                          and {CNPUtils.DataPSql(DataFim, BancoDados)} 
                            and FMC.STATUS = 'F'
                            and FTT.TIPO = 'S'
                            and FTT.SUBTIPO_TRANSACAO in ('N', 'I')
                            and FTT.UTILIZA_PECAS = 'S'
                            and FTT.ATUALIZA_DEMANDA = 'S'";

                // GetValueOrDefault turns a null scalar into 0, so an item without sales continues
                // with zero rather than failing.
                var qtdItemsVendidos = DbContext.ObterScalar<double?>(sql).GetValueOrDefault();

                // Sales of an item with fewer counted days are scaled up to 30. Example: 7 sold
                // over 19 days gives 7 / 19 × 30 ≈ 11.05, plus 0.5 is 11.55, rounded to 12. Items
                // with no sales or with the default 30 are left unchanged.
                if(qtdItemsVendidos > 0 && diasUteis != 30)
                {
                    qtdItemsVendidos = Math.Round((qtdItemsVendidos / diasUteis) * 30 + 0.5, 0);
                }

                // qtdItensEstoque is always 1 and qtdItensVendidos is 1 only if the item sold, so
                // group totals count items. Sold value uses the unit value recovered from
                // valorEstProjeto / estProjetado, rounded to two decimals, e.g. 137.50 / 11 =
                // 12.50 and 12 × 12.50 = 150.00; estProjetado is positive by the query filter, so
                // the division has a non-zero divisor. classeSubClasse is the ABC and XYZ codes
                // joined, e.g. "A" + "X" = "AX".
                var relatorioItem = new ToyListaTempoConsumoEstoqueModel.ToyLisTemConEstRel()
                {
                    classeEspecial = toyItemClasseEspecialModulo.RetornaClasseEspecialItem(Empresa, Revenda, item.itemEstoque),
                    classeSubClasse = item.classAbc + item.classXyz,
                    qtdItensEstoque = 1,
                    qtdItensVendidos = qtdItemsVendidos > 0 ? 1 : 0,
                    valorItensEstoque = valorEstProjeto,
                    valorItensVendidos = Math.Round((qtdItemsVendidos * Math.Round((valorEstProjeto / item.estProjetado), 2)), 2)
                };

                // Linear search for a row with the same pair of keys; FindIndex returns -1 when
                // none exists, which sends the row to Add.
                var itemRelatorioExistente = listaItems.FindIndex(x => x.classeEspecial == relatorioItem.classeEspecial && x.classeSubClasse == relatorioItem.classeSubClasse);

                if (itemRelatorioExistente >= 0)
                {
                    // Merging adds this item's one stock count, its 0 or 1 sold count and both
                    // values to the existing row, keeping exactly one row per key pair.
                    listaItems[itemRelatorioExistente].qtdItensEstoque += 1;
                    listaItems[itemRelatorioExistente].qtdItensVendidos += relatorioItem.qtdItensVendidos;
                    listaItems[itemRelatorioExistente].valorItensEstoque += relatorioItem.valorItensEstoque;
                    listaItems[itemRelatorioExistente].valorItensVendidos += relatorioItem.valorItensVendidos;
                }
                else
                {
                    listaItems.Add(relatorioItem);
                }
            }

            return listaItems;
        }

        /// <summary>
        /// The timestamp uses local time to the second and is taken after the PDF is rendered; two
        /// reports for the same pair in the same second get the same name.
        /// </summary>
        private string RetornaNomeArquivo(int empresa, int revenda)
        {
            return $"RelatorioTempoCosumoEstoque_PEDT1510_{empresa}_{revenda}_{DateTime.Now:ddMMyy_HHmmss}.pdf";
        }

        /// <summary>
        /// Reads Concessionaria and RazaoSocial from DadosRevendaModulo and pairs them with the
        /// current period for the page header.
        /// </summary>
        private DadosCabecalho CarregaCabecalho(int empresa, int revenda)
        {
            var dadosRevenda = new DadosRevendaModulo().Get(empresa, revenda);

            var dadosCabecalho = new DadosCabecalho()
            {
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial,
                DataInicio = DataInicio,
                DataFim = DataFim
            };

            return dadosCabecalho;
        }

        /// <summary>
        /// The 110-point top margin reserves the band where OnEndPage draws the header tables and
        /// the second rule at page height - 110, so body rows start below it; the 40-point bottom
        /// margin leaves room for the page number drawn 30 points above the bottom.
        /// </summary>
        private byte[] GeraRelatorioPdf(int empresa, int revenda, List<ToyListaTempoConsumoEstoqueModel.ToyLisTemConEstRel> dadosRelatorio)
        {
            var dadosCabecalho = CarregaCabecalho(empresa, revenda);
            // The PDF is written into memory and returned as a byte array; nothing is written to
            // disk.
            using (var mem = new MemoryStream())
            {
                using (Document document = new Document(PageSize.A4, 15f, 15f, 110f, 40f))
                    try
                    {
                        //Setar os eventos de página do itextSharp
                        var events = new ToyRelatorioTempoConsumoEstoqueITextEvents(dadosCabecalho);
                        #region doc
                        // The page-event handler is attached before Open, so OnOpenDocument runs
                        // and sets up the font, content byte and template that every OnEndPage
                        // call needs.
                        PdfWriter writer = PdfWriter.GetInstance(document, mem);
                        writer.PageEvent = events;
                        document.Open();

                        // Seven columns matching headerTable in the page events. On A4 (595 points
                        // wide) minus the 15-point side margins the usable width is 565, and
                        // LockedWidth makes the table use exactly that, so its columns line up
                        // with the header drawn at x = 15 with the same width.
                        PdfPTable tblItem = new PdfPTable(7)
                        {
                            HorizontalAlignment = Element.ALIGN_LEFT,
                            TotalWidth = 565f,
                            LockedWidth = true
                        };

                        Font fontCorpo = new Font
                        {
                            Size = 7
                        };
                        // Blank filler cell reused in the second column of each subclass row,
                        // where no special class applies.
                        PdfPCell celulaItem1 = new PdfPCell(new Phrase(new Paragraph()))
                        {
                            Border = 0,
                            FixedHeight = 15f
                        };
                        // Full-width separator row: Colspan 7 fills a whole row and Border 1 is
                        // the top border, drawn together with the line separator chunk inside.
                        PdfPCell celulaItemBreakLine = new PdfPCell(new Phrase(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6)))))
                        {
                            Colspan = 7,
                            Border = 1,
                            FixedHeight = 5f
                        };

                        //Calcular total do estoque em dias
                        var qtdItensEstoque = dadosRelatorio.Sum(x => x.qtdItensEstoque);
                        var qtdItensVendidos = dadosRelatorio.Sum(x => x.qtdItensVendidos);
                        var vlrItensEstoque = dadosRelatorio.Sum(x => x.valorItensEstoque);
                        var vlrItensVendidos = dadosRelatorio.Sum(x => x.valorItensVendidos);
                        // Stays 0 unless stock value and sold value are both positive, which also
                        // avoids dividing by zero. Example: 5000 in stock and 1000 sold gives 1000
                        // / 20 = 50 and 5000 / 50 = 100.0.
                        double totalEstDiasEstoque = 0;
                        if (vlrItensEstoque > 0 && vlrItensVendidos > 0)
                        {
                            totalEstDiasEstoque = Math.Round(vlrItensEstoque / (vlrItensVendidos / 20), 1);
                        }

                        #region TOTAL
                        // The label spans two columns so that, with the five single cells that
                        // follow, the totals row fills all seven columns.
                        PdfPCell celulaItemTotDescricao = new PdfPCell(new Phrase(new Paragraph("TOTAL", fontCorpo)))
                        {
                            Border = 0,
                            Colspan = 2,
                            FixedHeight = 15f
                        };

                        // N1 and N2 use the current thread culture for the decimal and group
                        // separators.
                        PdfPCell celulaItemTotEstDias = new PdfPCell(new Phrase(new Paragraph(totalEstDiasEstoque.ToString("N1"), fontCorpo)))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                        };

                        PdfPCell celulaItemTotQtdEstoque = new PdfPCell(new Phrase(new Paragraph(qtdItensEstoque.ToString(), fontCorpo)))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                        };

                        PdfPCell celulaItemTotQtdVend = new PdfPCell(new Phrase(new Paragraph(qtdItensVendidos.ToString(), fontCorpo)))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                        };

                        PdfPCell celulaItemTotVlrEstoque = new PdfPCell(new Phrase(new Paragraph(vlrItensEstoque.ToString("N2"), fontCorpo)))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                        };

                        PdfPCell celulaItemTotVlrVend = new PdfPCell(new Phrase(new Paragraph(vlrItensVendidos.ToString("N2"), fontCorpo)))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                        };

                        // Cells must be added in column order; the seven columns fill exactly one
                        // row before the separator row.
                        tblItem.AddCell(celulaItemTotDescricao);
                        tblItem.AddCell(celulaItemTotEstDias);
                        tblItem.AddCell(celulaItemTotQtdEstoque);
                        tblItem.AddCell(celulaItemTotQtdVend);
                        tblItem.AddCell(celulaItemTotVlrEstoque);
                        tblItem.AddCell(celulaItemTotVlrVend);
                        tblItem.AddCell(celulaItemBreakLine);

                        #endregion
                        #region SubClasse
                        // Regroups the rows by subclass alone, summing across special classes;
                        // results are sorted by the subclass string with the default string
                        // comparer.
                        foreach (var item in dadosRelatorio.GroupBy(x => x.classeSubClasse).Select(y => new
                        {
                            classeSubClasse = y.Key,
                            qtdItensEstoque = y.Sum(s => s.qtdItensEstoque),
                            qtdItensVendidos = y.Sum(s => s.qtdItensVendidos),
                            valorItensEstoque = y.Sum(s => s.valorItensEstoque),
                            valorItensVendidos = y.Sum(s => s.valorItensVendidos)
                        })
                            .OrderBy(x => x.classeSubClasse)
                            .Select(x => x).ToList())
                        {
                            //Calcular total do estoque em dias
                            qtdItensEstoque = item.qtdItensEstoque;
                            qtdItensVendidos = item.qtdItensVendidos;
                            vlrItensEstoque = item.valorItensEstoque;
                            vlrItensVendidos = item.valorItensVendidos;
                            // The outer total variables are reused for each group; the totals row
                            // already holds its own cells, so overwriting them here does not
                            // change it.
                            totalEstDiasEstoque = 0;
                            if (vlrItensEstoque > 0 && vlrItensVendidos > 0)
                            {
                                totalEstDiasEstoque = Math.Round(vlrItensEstoque / (vlrItensVendidos / 20), 1);
                            }
                            PdfPCell celulaItemDescricao = new PdfPCell(new Phrase(new Paragraph(item.classeSubClasse, fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f
                            };

                            PdfPCell celulaItemEstDias = new PdfPCell(new Phrase(new Paragraph(totalEstDiasEstoque.ToString("N1"), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemQtdEstoque = new PdfPCell(new Phrase(new Paragraph(qtdItensEstoque.ToString(), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemQtdVend = new PdfPCell(new Phrase(new Paragraph(qtdItensVendidos.ToString(), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemVlrEstoque = new PdfPCell(new Phrase(new Paragraph(vlrItensEstoque.ToString("N2"), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemVlrVend = new PdfPCell(new Phrase(new Paragraph(vlrItensVendidos.ToString("N2"), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            // The description, the blank filler and five figures make up the seven
                            // cells of one row.
                            tblItem.AddCell(celulaItemDescricao);
                            tblItem.AddCell(celulaItem1);
                            tblItem.AddCell(celulaItemEstDias);
                            tblItem.AddCell(celulaItemQtdEstoque);
                            tblItem.AddCell(celulaItemQtdVend);
                            tblItem.AddCell(celulaItemVlrEstoque);
                            tblItem.AddCell(celulaItemVlrVend);
                        }
                        #endregion
                        // Separates the subclass section from the pair section.
                        tblItem.AddCell(celulaItemBreakLine);
                        #region Classe Especial
                        // The key pair here is the same pair used to merge rows in
                        // RetornaToyTempoConsumoEstoque, so each group holds exactly one row and
                        // the sums equal that row's values. Tuple ordering sorts by subclass
                        // first, then by special class.
                        foreach (var item in dadosRelatorio.GroupBy(x => (x.classeSubClasse, x.classeEspecial)).Select(y => new
                        {
                            classeSubClasse = y.Key.classeSubClasse,
                            classeEspecial = y.Key.classeEspecial,
                            qtdItensEstoque = y.Sum(s => s.qtdItensEstoque),
                            qtdItensVendidos = y.Sum(s => s.qtdItensVendidos),
                            valorItensEstoque = y.Sum(s => s.valorItensEstoque),
                            valorItensVendidos = y.Sum(s => s.valorItensVendidos)
                        })
                            .OrderBy(x => (x.classeSubClasse, x.classeEspecial))
                            .Select(x => x).ToList())
                        {
                            //Calcular total do estoque em dias
                            qtdItensEstoque = item.qtdItensEstoque;
                            qtdItensVendidos = item.qtdItensVendidos;
                            vlrItensEstoque = item.valorItensEstoque;
                            vlrItensVendidos = item.valorItensVendidos;
                            totalEstDiasEstoque = 0;

                            if (vlrItensEstoque > 0 && vlrItensVendidos > 0)
                            {
                                totalEstDiasEstoque = Math.Round(vlrItensEstoque / (vlrItensVendidos / 20), 1);
                            }

                            PdfPCell celulaItemDescricao = new PdfPCell(new Phrase(new Paragraph(item.classeSubClasse, fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f
                            };
                            PdfPCell celulaItemClass = new PdfPCell(new Phrase(new Paragraph(item.classeEspecial, fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f
                            };

                            PdfPCell celulaItemEstDias = new PdfPCell(new Phrase(new Paragraph(totalEstDiasEstoque.ToString("N1"), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemQtdEstoque = new PdfPCell(new Phrase(new Paragraph(qtdItensEstoque.ToString(), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemQtdVend = new PdfPCell(new Phrase(new Paragraph(qtdItensVendidos.ToString(), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemVlrEstoque = new PdfPCell(new Phrase(new Paragraph(vlrItensEstoque.ToString("N2"), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            PdfPCell celulaItemVlrVend = new PdfPCell(new Phrase(new Paragraph(vlrItensVendidos.ToString("N2"), fontCorpo)))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                            };

                            tblItem.AddCell(celulaItemDescricao);
                            // Unlike the subclass section, the second column carries the special
                            // class.
                            tblItem.AddCell(celulaItemClass);
                            tblItem.AddCell(celulaItemEstDias);
                            tblItem.AddCell(celulaItemQtdEstoque);
                            tblItem.AddCell(celulaItemQtdVend);
                            tblItem.AddCell(celulaItemVlrEstoque);
                            tblItem.AddCell(celulaItemVlrVend);
                        }
                        #endregion
                        // Closing separator after the last section.
                        tblItem.AddCell(celulaItemBreakLine);

                        document.Add(tblItem);
                        // Close finishes the PDF into the memory stream; ToArray must come after
                        // it, otherwise the array would hold an incomplete document.
                        document.Close();

                        byte[] relatorioBanco = mem.ToArray();
                        return relatorioBanco;
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Callers receive a plain Exception carrying only the message of what was
                        // caught.
                        throw new Exception(ex.Message);
                    }
            }
        }

        /// <summary>
        /// iText page events: OnOpenDocument prepares shared drawing objects once, and OnEndPage
        /// draws the header block, two horizontal rules and the page number on every page.
        /// </summary>
        class ToyRelatorioTempoConsumoEstoqueITextEvents : PdfPageEventHelper
        {
            // This is the contentbyte object of the writer
            PdfContentByte cb;

            /// <summary>
            /// Created in OnOpenDocument as a 50 × 50 template and placed on every page immediately
            /// after the page-number text.
            /// </summary>
            PdfTemplate footerTemplate;

            // this is the BaseFont we are going to use for the header / footer
            BaseFont bf = null;
            /// <summary>
            /// Header data for every page; set once by the constructor and only read afterwards.
            /// </summary>
            public DadosCabecalho dadosCabecalho;

            public ToyRelatorioTempoConsumoEstoqueITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            /// <summary>
            /// Called once when the document opens, before any page ends; the fields set here are
            /// read in every OnEndPage call.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    // Helvetica with Cp1252 encoding, not embedded; used only for the page-number
                    // text.
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (DocumentException)
                {
                }
                catch (System.IO.IOException)
                {
                }
            }

            /// <summary>
            /// Both tables are rebuilt on every page and written at absolute positions, so they do
            /// not take part in the flow of the body table.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                // Ten columns: row one is concessionária (8) plus date (2); row two is razão
                // social (8) plus two blank cells; rows three and four are the title and the
                // period, each spanning all 10.
                PdfPTable headerTableCapa = new PdfPTable(10)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565f,
                    LockedWidth = true
                };

                // Seven columns to match the body table; the first title row is 2 + 1 + 1 + 1 + 2
                // and the second row has seven single cells.
                PdfPTable headerTable = new PdfPTable(7)
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    TotalWidth = 565f,
                    LockedWidth = true
                };

                Font f = new Font
                {
                    Size = 8
                };
                Font fArial = new Font
                {
                    Size = 10
                };
                Font fArialBig = new Font
                {
                    Size = 14
                };


                PdfPCell nullCell = new PdfPCell(new Phrase(new Paragraph()))
                {
                    Border = 0,
                    FixedHeight = 15f,
                };

                PdfPCell empresaRevendaCell = new PdfPCell(new Phrase(new Paragraph(this.dadosCabecalho.Concessionaria ?? string.Empty, fArial)))
                {
                    Rowspan = 1,
                    Colspan = 8,
                    Border = 0
                };

                // DateTime.Now is read on every page end, so pages of one report may show slightly
                // different times.
                PdfPCell dataCell = new PdfPCell(new Phrase(new Paragraph(DateTime.Now.ToString(), fArial)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_RIGHT
                };

                headerTableCapa.AddCell(empresaRevendaCell);
                headerTableCapa.AddCell(dataCell);



                PdfPCell razaoSocial = new PdfPCell(new Phrase(new Paragraph(this.dadosCabecalho.RazaoSocial ?? string.Empty, fArial)))
                {
                    Rowspan = 1,
                    Colspan = 8,
                    Border = 0
                };

                headerTableCapa.AddCell(razaoSocial);
                // Two blank cells fill the remaining two columns of the razão social row.
                headerTableCapa.AddCell(nullCell);
                headerTableCapa.AddCell(nullCell);

                PdfPCell tituloRelatorionCell = new PdfPCell(new Phrase(new Paragraph($"Tempo Medio Previsto para Consumo do Estoque - PEDT1510", fArialBig)))
                {
                    Rowspan = 1,
                    Colspan = 10,
                    Border = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_CENTER,
                    VerticalAlignment = PdfPCell.ALIGN_MIDDLE
                };

                headerTableCapa.AddCell(tituloRelatorionCell);

                // Dates print as dd/MM/yyyy from the values captured in DadosCabecalho.
                PdfPCell periodoCell = new PdfPCell(new Phrase(new Paragraph($"Periodo: {this.dadosCabecalho.DataInicio:dd/MM/yyyy} até {this.dadosCabecalho.DataFim:dd/MM/yyyy}", fArial)))
                {
                    Rowspan = 1,
                    Colspan = 10,
                    Border = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                };

                headerTableCapa.AddCell(periodoCell);

                //add a line seperator
                cb.MoveTo(13, document.PageSize.Height - 75f);
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 75f);
                // This first rule sits at page height - 75, just above where headerTable starts at
                // height - 80.
                cb.Stroke();

                // Border 2 is the bottom border, underlining the two grouped headings that span
                // two columns each.
                PdfPCell clientinfoCell1 = new PdfPCell(new Phrase(new Paragraph($"Grupo", f)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 2,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_CENTER,
                };

                PdfPCell clientinfoCell2 = new PdfPCell(new Phrase(new Paragraph($"Consumo Estoque", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                PdfPCell clientinfoCell3 = new PdfPCell(new Phrase(new Paragraph($"Nro. Itens no ", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                PdfPCell clientinfoCell4 = new PdfPCell(new Phrase(new Paragraph($"Nro. Itens Vendidos", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                PdfPCell clientinfoCell5 = new PdfPCell(new Phrase(new Paragraph($"Preço Custo/Reposição", f)))
                {
                    Rowspan = 1,
                    Colspan = 2,
                    Border = 2,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_CENTER
                };

                headerTable.AddCell(clientinfoCell1);
                headerTable.AddCell(clientinfoCell2);
                headerTable.AddCell(clientinfoCell3);
                headerTable.AddCell(clientinfoCell4);
                headerTable.AddCell(clientinfoCell5);

                // The variables are reused for the second title row; the cells of the first row
                // are already added to the table.
                clientinfoCell1 = new PdfPCell(new Phrase(new Paragraph($"ICC", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                };
                PdfPCell clientinfoCell6 = new PdfPCell(new Phrase(new Paragraph($"SCC", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                };
                clientinfoCell2 = new PdfPCell(new Phrase(new Paragraph($"Dias", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                clientinfoCell3 = new PdfPCell(new Phrase(new Paragraph($"Estoque", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                clientinfoCell4 = new PdfPCell(new Phrase(new Paragraph($"Periodo", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                clientinfoCell5 = new PdfPCell(new Phrase(new Paragraph($"Merc. em Estoque", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };
                PdfPCell clientinfoCell7 = new PdfPCell(new Phrase(new Paragraph($"Merc. Vendidas", f)))
                {
                    Rowspan = 1,
                    Colspan = 1,
                    Border = 0,
                    FixedHeight = 15f,
                    HorizontalAlignment = PdfPCell.ALIGN_RIGHT
                };


                headerTable.AddCell(clientinfoCell1);
                headerTable.AddCell(clientinfoCell6);
                headerTable.AddCell(clientinfoCell2);
                headerTable.AddCell(clientinfoCell3);
                headerTable.AddCell(clientinfoCell4);
                headerTable.AddCell(clientinfoCell5);
                headerTable.AddCell(clientinfoCell7);

                //add a line seperator
                cb.MoveTo(13, document.PageSize.Height - 110f);
                cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 110f);
                // Second rule at page height - 110: headerTable starts at height - 80 and its two
                // 15-point rows end at height - 110, matching the top margin of the document.
                cb.Stroke();

                // writer.PageNumber is the page being finished, so each page shows its own number.
                string textoPagina = "Página " + writer.PageNumber.ToString();
                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                // Text starts 50 points left of the right edge and 30 points above the bottom,
                // inside the 40-point bottom margin.
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(textoPagina);
                cb.EndText();
                // Width of the drawn text in the 8-point font, used to place the template directly
                // after it.
                float len = bf.GetWidthPoint(textoPagina, 8);
                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                //set the width of the table to be the same as the document
                headerTableCapa.TotalWidth = document.PageSize.Width - 20f;
                headerTableCapa.WidthPercentage = 100;

                // Rows 0 to -1 write the whole table, starting 10 points below the top edge of the
                // page.
                headerTableCapa.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

                //set the width of the table to be the same as the document
                headerTable.TotalWidth = document.PageSize.Width - 30f;
                headerTable.WidthPercentage = 100;

                // Written at page height - 80, below the first rule at height - 75.
                headerTable.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 80, writer.DirectContent);
            }
        }
    }
}
