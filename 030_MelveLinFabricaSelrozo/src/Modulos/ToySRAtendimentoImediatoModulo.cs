/*
 * Builds the immediate-service report: it counts attended and pending work orders, counter sales
 * and requested items for the company, dealer and date range in Filtros, then renders two PDF
 * documents with iTextSharp. The count loaders each run two or more SQL counts and turn them into
 * attended, pending and total figures with percentages. CarregaItens lists the pending pieces,
 * classifies each item through ToyDemandaSemanaModulo and sums attended and pending counts per
 * class and subclass. GeraRelatorios puts all of this into the result model and produces the
 * summary PDF and the pending-pieces PDF. PeriodoSemanas is shared state that every public entry
 * point sets before any item is classified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;


namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Keeps one set of filters for its whole life and exposes three public entry points:
    /// GeraRelatorios, GeraRelatorioPdf and GeraRelatorioPecasPendentesPDF. Each entry point
    /// replaces PeriodoSemanas before it loads data. The filter values go straight into SQL text
    /// through string interpolation, so every query this class runs is built from the same empresa,
    /// revenda, dataInicio and dataFim.
    /// </summary>
    public class ToySRAtendimentoImediatoModulo
    {
        /// <summary>
        /// Supplies empresa, revenda, dataInicio and dataFim to every query and to the report
        /// header. It is set only by the constructor.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoImediatoFiltros Filtros { get; set; }
        /// <summary>
        /// Holds the value from Conexao.BancoDados(). It is passed with each date to
        /// CNPUtils.DataPSql, which builds the date literal placed inside the SQL text.
        /// </summary>
        private string BancoDados { get; set; }
        /// <summary>
        /// Used only by CarregaCabecalho to fetch the company data printed through the page event
        /// objects of both PDFs.
        /// </summary>
        private readonly DadosRevendaModulo _dadosRevenda;

        /// <summary>
        /// Takes the filters that every later query depends on. The BancoDados value and the
        /// DadosRevendaModulo are fetched once here and reused for every report this instance
        /// builds.
        /// </summary>
        public ToySRAtendimentoImediatoModulo(ToySRAtendimentoImediatoModel.SRAtendimentoImediatoFiltros filtros)
        {
            this.Filtros = filtros;
            this.BancoDados = Conexao.BancoDados();
            this._dadosRevenda = new DadosRevendaModulo();
        }

        /// <summary>
        /// Passed to RetornaClasseSubClasseClasseEspecialDoAnoSemana for every item classified in
        /// CarregaItens. CarregaItens reads it and never sets it, so it must be assigned before
        /// that method runs; the three public entry points each assign it first.
        /// </summary>
        private PeriodoSemanas PeriodoSemanas { get; set; }

        /// <summary>
        /// Runs every loader, copies the three count columns and the client counts into the result
        /// model, and attaches both PDFs as byte arrays. The type of the main report is set to the
        /// fixed text "pdf".
        /// </summary>
        public ToySRAtendimentoImediatoModel.SRAtendimentoRelatorios GeraRelatorios(PeriodoSemanas periodoSemanas)
        {

            ToySRAtendimentoImediatoModel.SRAtendimentoRelatorios relatorios = new ToySRAtendimentoImediatoModel.SRAtendimentoRelatorios();
            ToySRAtendimentoImediatoModel.SRAtendimentoImediato reportInfo = new ToySRAtendimentoImediatoModel.SRAtendimentoImediato();
            // This must come before CarregaItens(3) below, because classification reads the
            // property rather than the parameter.
            PeriodoSemanas = periodoSemanas;
            reportInfo.ordemServico = CarregaOrdemServicoTratadas();
            reportInfo.balcao = CarregaBalcaoTratadas();
            reportInfo.requisitados = CarregaItensRequisitados();
            // With tipo 3 CarregaItens does all of its work. It builds the class and subclass
            // totals and also runs the per-row service-type lookups for the pending OS list, so
            // the result can feed both PDFs.
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes pendentes = CarregaItens(3);
            reportInfo.classeRequisitados = pendentes.classeRequisitados;
            reportInfo.classeSubClasseRequisitados = pendentes.classeSubClasseRequisitados;


            // Only the result model gets these two counts here. The summary PDF takes its header
            // counts from the separate CarregaDados call made inside GeraRelatorioPdf.
            relatorios.clientesCadastrados = QuantidadeClientes();
            relatorios.clientesAtivos = QuantidadeClientesNota();

            // The "AtendimentoServico" column is fed from the requested-items loader, so it counts
            // item rows rather than contacts. The two columns below count distinct contacts.
            relatorios.AtendimentoServico = new ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosColuna();
            relatorios.AtendimentoServico.total = reportInfo.requisitados.total.quantidade;
            relatorios.AtendimentoServico.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            relatorios.AtendimentoServico.atendidas = reportInfo.requisitados.atendidas;
            relatorios.AtendimentoServico.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            relatorios.AtendimentoServico.pendentes = reportInfo.requisitados.pendentes;

            // The work-order column copies the distinct-contact counts from
            // CarregaOrdemServicoTratadas. Its atendidas and pendentes items already carry the
            // percentages computed there.
            relatorios.AtendimentoOS = new ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosColuna();
            relatorios.AtendimentoOS.total = reportInfo.ordemServico.total.quantidade;
            relatorios.AtendimentoOS.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            relatorios.AtendimentoOS.atendidas = reportInfo.ordemServico.atendidas;
            relatorios.AtendimentoOS.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            relatorios.AtendimentoOS.pendentes = reportInfo.ordemServico.pendentes;

            // The counter-sales column copies the distinct-contact counts from
            // CarregaBalcaoTratadas, in the same way as the two columns above.
            relatorios.AtendimentoBalcao = new ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosColuna();
            relatorios.AtendimentoBalcao.total = reportInfo.balcao.total.quantidade;
            relatorios.AtendimentoBalcao.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            relatorios.AtendimentoBalcao.atendidas = reportInfo.balcao.atendidas;
            relatorios.AtendimentoBalcao.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            relatorios.AtendimentoBalcao.pendentes = reportInfo.balcao.pendentes;

            relatorios.tipoRelatorios = "pdf";
            // This overload does not reuse reportInfo. It sets PeriodoSemanas again and calls
            // CarregaDados, which runs every count query and a CarregaItens(1) pass a second time
            // with the same filters.
            relatorios.Relatorio = GeraRelatorioPdf(PeriodoSemanas);

            // Passing the pendentes object selects the private overload. The pending report
            // therefore reuses the tipo 3 lists, which already carry service types and classes,
            // and CarregaItens is not run again.
            relatorios.RelatorioPecasPendentes = GeraRelatorioPecasPendentesPDF(pendentes);

            return relatorios;
        }


        /// <summary>
        /// Gathers everything the summary PDF prints: the three count columns, the class and
        /// subclass breakdowns, and the two client counts used in the page header.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoImediato CarregaDados()
        {
            ToySRAtendimentoImediatoModel.SRAtendimentoImediato reportInfo = new ToySRAtendimentoImediatoModel.SRAtendimentoImediato()
            {
                ordemServico = CarregaOrdemServicoTratadas(),
                balcao = CarregaBalcaoTratadas(),
                requisitados = CarregaItensRequisitados()
            };

            // Tipo 1 builds the class totals but skips the per-row service-type queries. The
            // summary PDF never prints the pending lists, so those lookups would add queries
            // without changing its output.
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes pendentes = CarregaItens(1);

            reportInfo.classeRequisitados = pendentes.classeRequisitados;

            reportInfo.classeSubClasseRequisitados = pendentes.classeSubClasseRequisitados;

            reportInfo.clientesCadastrados = QuantidadeClientes();
            reportInfo.clientesAtivos = QuantidadeClientesNota();


            return reportInfo;
        }

        /// <summary>
        /// Counts rows of fat_cliente whose clifor is 'A' or 'C'. Unlike the other queries, it uses
        /// neither the company, the dealer nor the date filters.
        /// </summary>
        private int QuantidadeClientes()
        {
            String comando = "select count(cliente) from fat_cliente where clifor in ('A','C')";

            // A count query always returns exactly one row, so Tables[0].Rows[0][0] exists. The
            // value is converted to text and parsed back as an int.
            return int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Counts distinct clients that have a document with status 'F' and a transaction whose
        /// FAT_TIPO_TRANSACAO.TIPO is 'S'. The document must belong to the filtered company and
        /// dealer, and its DTA_ENTRADA_SAIDA must fall inside the filter range, both ends included
        /// by between.
        /// </summary>
        private int QuantidadeClientesNota()
        {

            String comando0 = $@"select count(distinct(cliente))
                              from FAT_MOVIMENTO_CAPA FMC
                             inner join FAT_TIPO_TRANSACAO FTT on(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                             where FMC.EMPRESA = {Filtros.empresa}
                               and FMC.REVENDA = {Filtros.revenda}
                               and FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                             and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                               and FMC.STATUS = 'F'
                               and FTT.TIPO = 'S'";

            return int.Parse(Conexao.GetInstance().GetData(comando0).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Builds the work-order column from two counts of distinct contacts. Attended covers
        /// contacts with pieces requested in the range and no open pending row. Pending covers
        /// contacts with pending rows included in the range.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna CarregaOrdemServicoTratadas()
        {

            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna coluna = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna();

            coluna.texto = "O.S. Tratadas";

            // Counts distinct OFI_PECA_OS contacts requested in the range, leaving out any contact
            // that has a pending row of ORIGEM 'O' with TIPO_PROVIDENCIA other than '9'. The
            // exclusion subquery has no date limit, so a pending row from any date removes the
            // contact.
            String comando = $@"select coalesce(count(distinct OPO.CONTATO), 0) as quantidade
                              from OFI_PECA_OS OPO
                             where OPO.EMPRESA = {Filtros.empresa}
                               and OPO.REVENDA = {Filtros.revenda}
                               and OPO.DTA_REQUISICAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                           and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                               and OPO.CONTATO not in (select distinct(opp.contato)
                                                         from OFI_PECA_PENDENTE OPP, OFI_ATENDIMENTO OA
                                                        where OPP.EMPRESA = OA.EMPRESA
                                                          and OPP.REVENDA = OA.REVENDA
                                                          and OPP.CONTATO = OA.CONTATO
                                                          and OA.ORIGEM = 'O'
                                                          and OPP.TIPO_PROVIDENCIA != '9'
                                                          and OPP.EMPRESA = {Filtros.empresa}
                                                          and OPP.REVENDA = {Filtros.revenda})";

            coluna.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();

            coluna.atendidas.quantidade = int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());


            // Counts distinct contacts with pending rows of origin 'O', TIPO_PROVIDENCIA other
            // than '9' and NRO_OS above 0, whose DTA_INCLUSAO lies in the range. These same
            // conditions select the rows listed as pending work orders in CarregaItens.
            comando = $@"select count(distinct(opp.contato)) as quantidade
                       from OFI_PECA_PENDENTE OPP, OFI_ATENDIMENTO OA
                      where OPP.EMPRESA = OA.EMPRESA
                        and OPP.REVENDA = OA.REVENDA
                        and OPP.CONTATO = OA.CONTATO
                        and OA.ORIGEM = 'O'
                        and OPP.TIPO_PROVIDENCIA != '9'
                        and OPP.NRO_OS > 0
                        and OPP.EMPRESA = {Filtros.empresa}
                        and OPP.REVENDA = {Filtros.revenda}
                        and OPP.DTA_INCLUSAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}";


            coluna.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();

            coluna.pendentes.quantidade = int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());


            // The total is simply attended plus pending. It is not a separate query, so the three
            // figures always agree within one column.
            coluna.total = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            coluna.total.quantidade = coluna.atendidas.quantidade + coluna.pendentes.quantidade;
            // Total percent is 100 when at least one contact was attended and 0 otherwise. With 0
            // attended and 5 pending, all three percentages come out as 0.
            coluna.total.percentual = coluna.atendidas.quantidade > 0 ? 100 : 0;

            // Attended share of the total, rounded to two places. With 3 attended and 1 pending
            // the total is 4, so 3 / 4 * 100 gives 75. With 2 and 1 it gives 66.67.
            coluna.atendidas.percentual = coluna.atendidas.quantidade > 0 ? Math.Round((((double)coluna.atendidas.quantidade / coluna.total.quantidade) * 100), 2) : 0;
            // Pending percent is taken as the remainder rather than computed on its own, so the
            // two shares add to the total percent after rounding. For 2 and 1 the result is 100 -
            // 66.67 = 33.33.
            coluna.pendentes.percentual = Math.Round(coluna.total.percentual - coluna.atendidas.percentual, 2);

            return coluna;
        }

        /// <summary>
        /// Builds the counter-sales column from distinct contacts of origin 'P'. Attended covers
        /// contacts with a sale document in the range. Pending covers contacts with pending rows in
        /// the range. Totals and percentages follow the same rules as the work-order column.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna CarregaBalcaoTratadas()
        {

            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna coluna = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna();

            coluna.texto = "Vendas Balcão Tratadas";

            // Counts distinct contacts on documents with status 'F' and transaction type 'S', with
            // DTA_DOCUMENTO in range, joined to an OFI_ATENDIMENTO of origin 'P'. In the exists
            // subquery, count with having count(*) > 0 yields a row only when at least one
            // matching order item exists. A contact is therefore excluded only when a pending row
            // of its own points to an order with an item whose SITUACAO is not 3 or 9.
            String comando = $@"select count(distinct(OA.CONTATO)) as quantidade
                              from FAT_MOVIMENTO_CAPA FMC
                             inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                                                              and FTT.TIPO = 'S')
                             inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FMC.EMPRESA 
                                                          and OA.REVENDA = FMC.REVENDA 
                                                          and OA.CONTATO = FMC.CONTATO 
                                                          and OA.ORIGEM =  'P')
                             where FMC.EMPRESA = {Filtros.empresa}
                               and FMC.REVENDA = {Filtros.revenda}
                               and FMC.STATUS = 'F' 
                               and FMC.DTA_DOCUMENTO between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                         and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                               and OA.CONTATO not in (select distinct(OPP.CONTATO) 
                                                        from OFI_PECA_PENDENTE OPP
                                                       inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA 
                                                                                    and OA.REVENDA = OPP.REVENDA 
                                                                                    and OA.CONTATO = OPP.CONTATO 
                                                                                    and OA.ORIGEM =  'P')
                                                       where OPP.TIPO_PROVIDENCIA != '9'
                                                         and OPP.EMPRESA = {Filtros.empresa}
                                                         and OPP.REVENDA = {Filtros.revenda}
                                                         and OPP.CONTATO = OA.CONTATO
                                                         and exists (select count(PIP.ITEM_ESTOQUE) 
                                                                       from PEC_ITEM_PEDIDO PIP 
                                                                      where OPP.EMPRESA = PIP.EMPRESA
                                                                        and OPP.REVENDA = PIP.REVENDA
                                                                        and OPP.PEDIDO = PIP.PEDIDO
                                                                        and PIP.SITUACAO NOT IN (3,9 )
                                                                     having count(*) > 0))";

            coluna.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();

            coluna.atendidas.quantidade = int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());


            // Counts distinct contacts whose pending rows of origin 'P' were included in the
            // range. A row qualifies if its order has an item whose SITUACAO is not 3 or 9, or if
            // it has no order at all. The attended query above excludes only the first kind.
            comando = $@"select count(distinct(OPP.CONTATO)) as quantidade 
                       from OFI_PECA_PENDENTE OPP
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA 
                                                   and OA.REVENDA = OPP.REVENDA 
                                                   and OA.CONTATO = OPP.CONTATO 
                                                   and OA.ORIGEM =  'P')
                      where OPP.TIPO_PROVIDENCIA != '9'
                        and OPP.EMPRESA = {Filtros.empresa}
                        and OPP.REVENDA = {Filtros.revenda}
                        and OPP.DTA_INCLUSAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                        and (exists(select count(PIP.ITEM_ESTOQUE) 
                                      from PEC_ITEM_PEDIDO PIP 
                                     where OPP.EMPRESA = PIP.EMPRESA
                                       and OPP.REVENDA = PIP.REVENDA
                                       and OPP.PEDIDO = PIP.PEDIDO
                                       and PIP.SITUACAO NOT IN (3,9 )
                                    having count(*) > 0) 
                                 or OPP.PEDIDO is null)";


            coluna.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();

            coluna.pendentes.quantidade = int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());


            // Same arithmetic as the work-order column: the total is the sum, total percent is 100
            // only when attended is above zero, and pending percent is the remainder.
            coluna.total = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            coluna.total.quantidade = coluna.atendidas.quantidade + coluna.pendentes.quantidade;
            coluna.total.percentual = coluna.atendidas.quantidade > 0 ? 100 : 0;
            coluna.atendidas.percentual = coluna.atendidas.quantidade > 0 ? Math.Round((((double)coluna.atendidas.quantidade / coluna.total.quantidade) * 100), 2) : 0;
            coluna.pendentes.percentual = Math.Round(coluna.total.percentual - coluna.atendidas.percentual, 2);

            return coluna;
        }

        /// <summary>
        /// Counts rows instead of contacts. Attended adds requested OS pieces to invoiced
        /// counter-sale items, and pending adds OS pending rows to counter-sale pending rows. The
        /// GeraRelatorios service column and the class-share base in the summary PDF both use this
        /// total.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna CarregaItensRequisitados()
        {
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna coluna = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna();

            coluna.texto = "Itens Requisitados";

            // Counts every OFI_PECA_OS row requested in the range whose contact has no open
            // pending row of origin 'O'. These filters match the distinct-contact count in
            // CarregaOrdemServicoTratadas, but each piece row counts once here.
            String comando = $@"select count(OPO.ITEM_ESTOQUE) as quantidade
                              from OFI_PECA_OS OPO
                             where OPO.EMPRESA = {Filtros.empresa}
                               and OPO.REVENDA = {Filtros.revenda}
                               and OPO.DTA_REQUISICAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                           and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                               and OPO.CONTATO not in (select distinct(opp.contato)
                                                         from OFI_PECA_PENDENTE OPP, OFI_ATENDIMENTO OA
                                                        where OPP.EMPRESA = OA.EMPRESA
                                                          and OPP.REVENDA = OA.REVENDA
                                                          and OPP.CONTATO = OA.CONTATO
                                                          and OA.ORIGEM = 'O'
                                                          and OPP.TIPO_PROVIDENCIA != '9'
                                                          and OPP.EMPRESA = {Filtros.empresa}
                                                          and OPP.REVENDA = {Filtros.revenda})";

            coluna.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();

            coluna.atendidas.quantidade = int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());

            // Counts FAT_MOVIMENTO_ITEM rows joined to their header through all six key columns.
            // Only documents that qualify as attended counter sales in CarregaBalcaoTratadas are
            // included, so one document with four items adds 4.
            comando = $@"select count(FMI.ITEM_ESTOQUE) as quantidade
                       from FAT_MOVIMENTO_CAPA FMC
                      inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                                                        and FMI.REVENDA = FMC.REVENDA
                                                        and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                        and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                        and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                        and FMI.CONTADOR = FMC.CONTADOR)
                      inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                                                       and FTT.TIPO = 'S')
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FMC.EMPRESA 
                                                   and OA.REVENDA = FMC.REVENDA 
                                                   and OA.CONTATO = FMC.CONTATO 
                                                   and OA.ORIGEM =  'P')
                      where FMC.EMPRESA = {Filtros.empresa}
                        and FMC.REVENDA = {Filtros.revenda}
                        and FMC.STATUS = 'F' 
                        and FMC.DTA_DOCUMENTO between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                        and OA.CONTATO not in (select distinct(OPP.CONTATO) 
                                                 from OFI_PECA_PENDENTE OPP
                                                inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA 
                                                                             and OA.REVENDA = OPP.REVENDA 
                                                                             and OA.CONTATO = OPP.CONTATO 
                                                                             and OA.ORIGEM =  'P')
                                                where OPP.TIPO_PROVIDENCIA != '9'
                                                  and OPP.EMPRESA = {Filtros.empresa}
                                                  and OPP.REVENDA = {Filtros.revenda}
                                                  and OPP.CONTATO = OA.CONTATO
                                                  and exists (select count(PIP.ITEM_ESTOQUE) 
                                                                from PEC_ITEM_PEDIDO PIP 
                                                               where OPP.EMPRESA = PIP.EMPRESA
                                                                 and OPP.REVENDA = PIP.REVENDA
                                                                 and OPP.PEDIDO = PIP.PEDIDO
                                                                 and PIP.SITUACAO NOT IN (3,9 )
                                                              having count(*) > 0))";

            // Adds to the OS count instead of replacing it, so attended holds both sources. For
            // example, 40 OS rows plus 10 invoice items give 50.
            coluna.atendidas.quantidade += int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());

            // Counts OS pending rows using the same conditions as the pending contact count in
            // CarregaOrdemServicoTratadas, one per row.
            comando = $@"select count(OPP.ITEM_ESTOQUE) as quantidade
                       from OFI_PECA_PENDENTE OPP, OFI_ATENDIMENTO OA
                      where OPP.EMPRESA = OA.EMPRESA
                        and OPP.REVENDA = OA.REVENDA
                        and OPP.CONTATO = OA.CONTATO
                        and OA.ORIGEM = 'O'
                        and OPP.TIPO_PROVIDENCIA != '9'
                        and OPP.NRO_OS > 0
                        and OPP.EMPRESA = {Filtros.empresa}
                        and OPP.REVENDA = {Filtros.revenda}
                        and OPP.DTA_INCLUSAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}";


            coluna.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();

            coluna.pendentes.quantidade = int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());

            // Counts counter-sale pending rows. This query also requires DEMANDA_CRIADA to be 'N'
            // or null, a condition that CarregaBalcaoTratadas does not apply. The CarregaItens
            // list query uses the same condition, so this figure and the rows listed there match.
            comando = $@"select count(OPP.ITEM_ESTOQUE) as quantidade 
                       from OFI_PECA_PENDENTE OPP
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA 
                                                   and OA.REVENDA = OPP.REVENDA 
                                                   and OA.CONTATO = OPP.CONTATO 
                                                   and OA.ORIGEM =  'P')
                      where OPP.TIPO_PROVIDENCIA != '9'
                        and coalesce(OPP.DEMANDA_CRIADA, 'N') = 'N'
                        and OPP.EMPRESA = {Filtros.empresa}
                        and OPP.REVENDA = {Filtros.revenda}
                        and OPP.DTA_INCLUSAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                        and (exists(select count(PIP.ITEM_ESTOQUE) 
                                      from PEC_ITEM_PEDIDO PIP 
                                     where OPP.EMPRESA = PIP.EMPRESA
                                       and OPP.REVENDA = PIP.REVENDA
                                       and OPP.PEDIDO = PIP.PEDIDO
                                       and PIP.SITUACAO NOT IN (3,9 )
                                    having count(*) > 0) 
                                 or OPP.PEDIDO is null)";

            coluna.pendentes.quantidade += int.Parse(Conexao.GetInstance().GetData(comando).Tables[0].Rows[0][0].ToString());

            // Worked example: 50 attended and 10 pending give a total of 60. Attended is 50 / 60 *
            // 100 = 83.33, and pending is the remainder, 100 - 83.33 = 16.67.
            coluna.total = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
            coluna.total.quantidade = coluna.atendidas.quantidade + coluna.pendentes.quantidade;
            coluna.total.percentual = coluna.atendidas.quantidade > 0 ? 100 : 0;

            coluna.atendidas.percentual = coluna.atendidas.quantidade > 0 ? Math.Round((((double)coluna.atendidas.quantidade / coluna.total.quantidade) * 100), 2) : 0;
            coluna.pendentes.percentual = Math.Round(coluna.total.percentual - coluna.atendidas.percentual, 2);

            return coluna;
        }

        /// <summary>
        /// tipo controls two optional parts of the work. Any value other than 2 counts attended
        /// items and builds the class and subclass summaries. Any value other than 1 runs one extra
        /// query per pending OS row to fill in its service type. Tipo 3 does both, while 1 and 2
        /// each do only one.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes CarregaItens(int tipo)
        {
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes retorno = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes();
            List<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr> totalClasse = new List<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr>();
            // The parameter module is built for the filtered company and dealer and is used only
            // to read the factory parts supplier below.
            ToyParametroModulo toyParamentroModulo = new ToyParametroModulo(this.Filtros.empresa, this.Filtros.revenda);
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr registro;

            ToyDemandaSemanaModulo toyDemandaModulo = new ToyDemandaSemanaModulo(Filtros.empresa, Filtros.revenda, "", 0, false);
            ToyDataSemanaModulo semanaModulo = new ToyDataSemanaModulo();
            // Holds the classification last returned by the demand module. Every pass below reads
            // it for each row, and it is replaced only when the item number changes.
            ClasseSubClasseClasseEspecialAnoSemana classificaoICCSCCAux = new ClasseSubClasseClasseEspecialAnoSemana();

            String comando = "";
            DataSet ds;

            // The supplier is passed to every classification call. A zero makes the method throw
            // ArgumentException before any list query runs, which also aborts GeraRelatorios and
            // both PDF entry points.
            int fornecedorFabrica = toyParamentroModulo.RetornaFornecedorPecasFabrica();

            if (fornecedorFabrica == 0)
            {
                throw new ArgumentException("Falta o Fornecedor de Peças (Fabrica) nos parametros");
            }

            // itemEtoqueAux remembers the last item classified. It starts at 0 and is never reset
            // between the four passes, so a row whose item equals the previous row's item reuses
            // the cached classification, even when that previous row came from the earlier query.
            int itemEstoqueAux = 0;
            int itemEtoqueAux = 0;

            // Attended items are only needed for the class summaries, so tipo 2 skips both
            // attended queries.
            if (tipo != 2)
            {
                // Same row filter as the OS count in CarregaItensRequisitados, but it returns the
                // rows themselves. They are ordered by item and then by newest date, so the first
                // row of each item carries its most recent requisition date.
                comando = $@"select OPO.ITEM_ESTOQUE, OPO.DTA_REQUISICAO
                       from OFI_PECA_OS OPO
                       where OPO.EMPRESA = {Filtros.empresa}
                       and OPO.REVENDA = {Filtros.revenda}
                       and OPO.DTA_REQUISICAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                   and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                       and OPO.CONTATO not in (select distinct(opp.contato)
                                                   from OFI_PECA_PENDENTE OPP, OFI_ATENDIMENTO OA
                                               where OPP.EMPRESA = OA.EMPRESA
                                                   and OPP.REVENDA = OA.REVENDA
                                                   and OPP.CONTATO = OA.CONTATO
                                                   and OA.ORIGEM = 'O'
                                                   and OPP.TIPO_PROVIDENCIA != '9'
                                                   and OPP.EMPRESA = {Filtros.empresa}
                                                   and OPP.REVENDA = {Filtros.revenda})
                       order by OPO.ITEM_ESTOQUE, OPO.DTA_REQUISICAO desc";


                ds = Conexao.GetInstance().GetData(comando);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // The item number and the date are read from the DataRow as text and
                        // parsed. DateTime.Parse uses the current culture for the date string.
                        itemEstoqueAux = int.Parse(ds.Tables[0].Rows[i]["ITEM_ESTOQUE"].ToString());
                        // Classification is looked up only when the item changes. Because of the
                        // ordering, each item is classified by the week of its most recent row,
                        // and its older rows reuse that result.
                        if (itemEstoqueAux != itemEtoqueAux)
                        {
                            itemEtoqueAux = itemEstoqueAux;
                            DateTime dataAux = DateTime.Parse(ds.Tables[0].Rows[i]["DTA_REQUISICAO"].ToString());
                            // The second argument packs year and week as Year * 100 + week. A date
                            // in week 7 therefore gives Year * 100 + 7, with the week in the last
                            // two digits.
                            classificaoICCSCCAux = toyDemandaModulo.RetornaClasseSubClasseClasseEspecialDoAnoSemana(itemEtoqueAux, (dataAux.Year * 100) + semanaModulo.RetornaSemanaPorData(dataAux), PeriodoSemanas, fornecedorFabrica);

                        }

                        // The totals list is keyed by the pair classeEspecial and classeSubClasse
                        // and searched linearly. An existing pair gains one attended item, and a
                        // new pair starts with 1 attended and 0 pending.
                        int index = totalClasse.FindIndex(x => x.classeEspecial == classificaoICCSCCAux.classeEspecial && x.classeSubClasse == classificaoICCSCCAux.classeSubClasse);
                        if (index >= 0)
                        {
                            totalClasse[index].quantidadeAtendida += 1;
                        }
                        else
                        {
                            registro = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr();
                            registro.quantidadeAtendida = 1;
                            registro.quantidadePendente = 0;
                            registro.classeEspecial = classificaoICCSCCAux.classeEspecial;
                            registro.classeSubClasse = classificaoICCSCCAux.classeSubClasse;
                            totalClasse.Add(registro);
                        }
                    }
                }


                // Returns the invoiced counter-sale item rows that CarregaItensRequisitados
                // counts, ordered by item and then by newest document date, so the cache logic
                // above applies again.
                comando = $@"select FMI.ITEM_ESTOQUE, FMC.DTA_DOCUMENTO
                       from FAT_MOVIMENTO_CAPA FMC
                      inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA
                                                        and FMI.REVENDA = FMC.REVENDA
                                                        and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                        and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                        and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                        and FMI.CONTADOR = FMC.CONTADOR)
                      inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                                                       and FTT.TIPO = 'S')
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FMC.EMPRESA 
                                                   and OA.REVENDA = FMC.REVENDA 
                                                   and OA.CONTATO = FMC.CONTATO 
                                                   and OA.ORIGEM =  'P')
                      where FMC.EMPRESA = {Filtros.empresa}
                        and FMC.REVENDA = {Filtros.revenda}
                        and FMC.STATUS = 'F' 
                        and FMC.DTA_DOCUMENTO between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                        and OA.CONTATO not in (select distinct(OPP.CONTATO) 
                                                 from OFI_PECA_PENDENTE OPP
                                                inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA 
                                                                             and OA.REVENDA = OPP.REVENDA 
                                                                             and OA.CONTATO = OPP.CONTATO 
                                                                             and OA.ORIGEM =  'P')
                                                where OPP.TIPO_PROVIDENCIA != '9'
                                                  and OPP.EMPRESA = {Filtros.empresa}
                                                  and OPP.REVENDA = {Filtros.revenda}
                                                  and OPP.CONTATO = OA.CONTATO
                                                  and exists (select count(PIP.ITEM_ESTOQUE) 
                                                                from PEC_ITEM_PEDIDO PIP 
                                                               where OPP.EMPRESA = PIP.EMPRESA
                                                                 and OPP.REVENDA = PIP.REVENDA
                                                                 and OPP.PEDIDO = PIP.PEDIDO
                                                                 and PIP.SITUACAO NOT IN (3,9 )
                                                              having count(*) > 0))
                      order by FMI.ITEM_ESTOQUE, FMC.DTA_DOCUMENTO desc";


                ds = Conexao.GetInstance().GetData(comando);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        itemEstoqueAux = int.Parse(ds.Tables[0].Rows[i]["ITEM_ESTOQUE"].ToString());
                        // The cache carries over from the previous pass. If this pass begins with
                        // the item that ended the OS pass, the earlier classification is reused
                        // without a new lookup.
                        if (itemEstoqueAux != itemEtoqueAux)
                        {
                            itemEtoqueAux = itemEstoqueAux;
                            DateTime dataAux = DateTime.Parse(ds.Tables[0].Rows[i]["DTA_DOCUMENTO"].ToString());
                            classificaoICCSCCAux = toyDemandaModulo.RetornaClasseSubClasseClasseEspecialDoAnoSemana(itemEtoqueAux, (dataAux.Year * 100) + semanaModulo.RetornaSemanaPorData(dataAux), PeriodoSemanas, fornecedorFabrica);
                        }
                        int index = totalClasse.FindIndex(x => x.classeEspecial == classificaoICCSCCAux.classeEspecial && x.classeSubClasse == classificaoICCSCCAux.classeSubClasse);
                        if (index >= 0)
                        {
                            totalClasse[index].quantidadeAtendida += 1;
                        }
                        else
                        {
                            registro = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr();
                            registro.quantidadeAtendida = 1;
                            registro.quantidadePendente = 0;
                            registro.classeEspecial = classificaoICCSCCAux.classeEspecial;
                            registro.classeSubClasse = classificaoICCSCCAux.classeSubClasse;
                            totalClasse.Add(registro);
                        }
                    }
                }
            }

            // Lists OS pending rows with their stock item data. The rows match the pending count
            // used in the two loaders above. A null NRO_SOLICITACAO becomes 1 so the service
            // lookup below always has a number. The empty text columns are placeholders filled in
            // later by this loop.
            comando = $@"select OPP.CONTATO,
                            PIE.ITEM_ESTOQUE as itemEstoque,
                            PIE.ITEM_ESTOQUE_PUB as itemEtoquePub,
                            PIE.DES_ITEM_ESTOQUE as desItemEstoque,
                            OPP.DTA_INCLUSAO as data,
                            OPP.QUANTIDADE,
                            '' as tipo,
                            '' as desTipo,
                            coalesce(OPP.NRO_SOLICITACAO,1) as nroSolicitacao,
                            OPP.NRO_OS as nroOS,
                            '' as classeSubClasse,
                            '' as classeEspecial
                       from OFI_PECA_PENDENTE OPP
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA
                                                    and OA.REVENDA = OPP.REVENDA
                                                    and OA.CONTATO = OPP.CONTATO
                                                    and OA.ORIGEM = 'O')
                      inner join PEC_ITEM_ESTOQUE PIE  on (PIE.EMPRESA = OPP.EMPRESA
                                                       and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                      where OPP.TIPO_PROVIDENCIA != '9'
                        and OPP.EMPRESA = {Filtros.empresa}
                        and OPP.REVENDA = {Filtros.revenda}
                        and OPP.DTA_INCLUSAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                        and OPP.NRO_OS > 0
                      order by OPP.ITEM_ESTOQUE, OPP.DTA_INCLUSAO desc";

            // ObterLista maps the rows into model objects. The array keeps the SQL order by item
            // and date, which the classification cache relies on.
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoOSPendentes[] osPendentes = Conexao.GetInstance().ObterLista<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoOSPendentes>(comando).ToArray();

            foreach (ToySRAtendimentoImediatoModel.SRAtendimentoImediatoOSPendentes osPendente in osPendentes)
            {
                // Tipo 1 skips this lookup, so in that mode tipo and desTipo keep the values
                // loaded from the list query.
                if (tipo != 1)
                {
                    // Finds the solicitation for this contact and number, with its service type
                    // and description. Left joins keep the solicitation even without a matching
                    // type or work order.
                    comando = $@"select OS.TIPO_SERVICO, 
                                OTS.DES_TIPO_SERVICO, 
                                coalesce(OOS.NRO_OS, 0) as NRO_OS
                           from OFI_SOLICITACAO OS 
                          left join OFI_TIPO_SERVICO OTS on (OTS.EMPRESA = OS.EMPRESA
                                                          and OTS.REVENDA = OS.REVENDA
                                                          and OTS.TIPO_SERVICO  = OS.TIPO_SERVICO)
                          left outer join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OS.EMPRESA
                                                                and OOS.REVENDA = OS.REVENDA
                                                                and OOS.CONTATO = OS.CONTATO)
                          where OS.EMPRESA = {Filtros.empresa}
                            and OS.REVENDA = {Filtros.revenda}
                            and OS.CONTATO = {osPendente.contato}
                            and OS.NRO_SOLICITACAO = {osPendente.nroSolicitacao}";

                    ds = Conexao.GetInstance().GetData(comando);

                    // Only the first returned row is used. When nothing matches, the fields stay
                    // as loaded. DBNull values turn into empty text through ToString.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        osPendente.tipo = ds.Tables[0].Rows[0]["TIPO_SERVICO"].ToString();
                        osPendente.desTipo = ds.Tables[0].Rows[0]["DES_TIPO_SERVICO"].ToString();
                    }
                }

                // Same cached classification as the attended passes, except that the date is read
                // from the typed model. data.Value requires DTA_INCLUSAO to be non-null; a null
                // would throw here.
                itemEstoqueAux = osPendente.itemEstoque;
                if (itemEstoqueAux != itemEtoqueAux)
                {
                    itemEtoqueAux = itemEstoqueAux;
                    classificaoICCSCCAux = toyDemandaModulo.RetornaClasseSubClasseClasseEspecialDoAnoSemana(itemEtoqueAux, (osPendente.data.Value.Year * 100) + semanaModulo.RetornaSemanaPorData(osPendente.data.Value), PeriodoSemanas, fornecedorFabrica);
                }
                // Every pending row gets its class and subclass for all tipo values, because the
                // pending-pieces PDF prints them in its ICC and SCC columns.
                osPendente.classeEspecial = classificaoICCSCCAux.classeEspecial;
                osPendente.classeSubClasse = classificaoICCSCCAux.classeSubClasse;

                // Pending rows raise quantidadePendente of the matching pair, or add a new pair
                // with 0 attended and 1 pending.
                if (tipo != 2)
                {
                    int index = totalClasse.FindIndex(x => x.classeEspecial == classificaoICCSCCAux.classeEspecial && x.classeSubClasse == classificaoICCSCCAux.classeSubClasse);
                    if (index >= 0)
                    {
                        totalClasse[index].quantidadePendente += 1;
                    }
                    else
                    {
                        registro = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr();
                        registro.quantidadeAtendida = 0;
                        registro.quantidadePendente = 1;
                        registro.classeEspecial = classificaoICCSCCAux.classeEspecial;
                        registro.classeSubClasse = classificaoICCSCCAux.classeSubClasse;
                        totalClasse.Add(registro);
                    }
                }
            }


            // Lists counter-sale pending rows under the same conditions as the second pending
            // count in CarregaItensRequisitados. nroOrcamento falls back to the contact number
            // when the left join finds no quote, so every row has a grouping number.
            comando = $@"select OPP.CONTATO,
                            PIE.ITEM_ESTOQUE as itemEstoque,
                            PIE.ITEM_ESTOQUE_PUB as itemEtoquePub,
                            PIE.DES_ITEM_ESTOQUE as desItemEstoque,
                            OPP.DTA_INCLUSAO as data,
                            OPP.QUANTIDADE,
                            '' as classeSubClasse,
                            '' as classeEspecial,
                            coalesce(OOR.NRO_ORCAMENTO,OPP.CONTATO) as nroOrcamento
                       from OFI_PECA_PENDENTE OPP
                      inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OPP.EMPRESA 
                                                   and OA.REVENDA = OPP.REVENDA 
                                                   and OA.CONTATO = OPP.CONTATO 
                                                   and OA.ORIGEM =  'P')
                      inner join PEC_ITEM_ESTOQUE PIE  on (PIE.EMPRESA = OPP.EMPRESA
                                                       and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                       left join OFI_ORCAMENTO OOR on (OOR.EMPRESA = OPP.EMPRESA
                                                   and OOR.REVENDA = OPP.REVENDA
                                                   and OOR.CONTATO = OPP.CONTATO)
                      where OPP.TIPO_PROVIDENCIA != '9'
                        and coalesce(OPP.DEMANDA_CRIADA, 'N') = 'N'
                        and OPP.EMPRESA = {Filtros.empresa}
                        and OPP.REVENDA = {Filtros.revenda}
                        and OPP.DTA_INCLUSAO  between {CNPUtils.DataPSql(Filtros.dataInicio, BancoDados)}
                                                  and {CNPUtils.DataPSql(Filtros.dataFim, BancoDados)}
                        and (exists(select count(PIP.ITEM_ESTOQUE) 
                                      from PEC_ITEM_PEDIDO PIP 
                                     where OPP.EMPRESA = PIP.EMPRESA
                                       and OPP.REVENDA = PIP.REVENDA
                                       and OPP.PEDIDO = PIP.PEDIDO
                                       and PIP.SITUACAO NOT IN (3,9 )
                                    having count(*) > 0) 
                                 or OPP.PEDIDO is null)
                      order by OPP.ITEM_ESTOQUE, OPP.DTA_INCLUSAO desc";

            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoBalcaoPendentes[] balcaoPendentes = Conexao.GetInstance().ObterLista<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoBalcaoPendentes>(comando).ToArray();

            // No service-type lookup applies to counter sales. Otherwise the steps match the OS
            // loop: cached classification, fields filled, and pending counts added unless tipo is
            // 2.
            foreach (ToySRAtendimentoImediatoModel.SRAtendimentoImediatoBalcaoPendentes balcaoPendente in balcaoPendentes)
            {
                itemEstoqueAux = balcaoPendente.itemEstoque;
                if (itemEstoqueAux != itemEtoqueAux)
                {
                    itemEtoqueAux = itemEstoqueAux;
                    classificaoICCSCCAux = toyDemandaModulo.RetornaClasseSubClasseClasseEspecialDoAnoSemana(itemEtoqueAux, (balcaoPendente.data.Value.Year * 100) + semanaModulo.RetornaSemanaPorData(balcaoPendente.data.Value), PeriodoSemanas, fornecedorFabrica);
                }
                balcaoPendente.classeEspecial = classificaoICCSCCAux.classeEspecial;
                balcaoPendente.classeSubClasse = classificaoICCSCCAux.classeSubClasse;
                if (tipo != 2)
                {
                    int index = totalClasse.FindIndex(x => x.classeEspecial == classificaoICCSCCAux.classeEspecial && x.classeSubClasse == classificaoICCSCCAux.classeSubClasse);
                    if (index >= 0)
                    {
                        totalClasse[index].quantidadePendente += 1;
                    }
                    else
                    {
                        registro = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr();
                        registro.quantidadeAtendida = 0;
                        registro.quantidadePendente = 1;
                        registro.classeEspecial = classificaoICCSCCAux.classeEspecial;
                        registro.classeSubClasse = classificaoICCSCCAux.classeSubClasse;
                        totalClasse.Add(registro);
                    }
                }
            }

            retorno.osPendentes = new List<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoOSPendentes>();
            // LINQ OrderBy is stable, so rows that share an OS number keep their SQL order by item
            // and date. The pending PDF relies on this ordering to print each OS number only once.
            retorno.osPendentes = osPendentes.OrderBy(x => x.nroOs).Select(x => x).ToList<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoOSPendentes>();

            retorno.balcaoPendentes = new List<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoBalcaoPendentes>();
            // Sorting by nroOrcamento groups counter-sale rows by quote or contact for the same
            // blank-repeat display in the PDF.
            retorno.balcaoPendentes = balcaoPendentes.OrderBy(x => x.nroOrcamento).Select(x => x).ToList<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoBalcaoPendentes>();


            // Only tipo 2 skips this step. In that case classeSubClasseRequisitados and
            // classeRequisitados are not assigned here.
            if (tipo != 2)
            {
                // Sorts the pairs by classeSubClasse and then by classeEspecial, so the detailed
                // rows come out grouped under each subclass in the PDF.
                totalClasse = totalClasse.OrderBy(x => x.classeSubClasse).ThenBy(x => x.classeEspecial).Select(x => x).ToList<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoTr>();
                retorno.classeSubClasseRequisitados = new List<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna>();
                foreach (var classe in totalClasse)
                {
                    ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna aux = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna();
                    // The label joins classeSubClasse and classeEspecial with a hyphen, for
                    // example "Itens A-X".
                    aux.texto = "Itens " + classe.classeSubClasse + "-" + classe.classeEspecial;
                    aux.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
                    aux.atendidas.quantidade = classe.quantidadeAtendida;
                    aux.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
                    aux.pendentes.quantidade = classe.quantidadePendente;
                    aux.total = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
                    aux.total.quantidade = aux.atendidas.quantidade + aux.pendentes.quantidade;
                    // Total percent is fixed at 100 here. Attended is its rounded share and
                    // pending is the remainder, so 3 attended and 1 pending give 75 and 25, and 0
                    // attended with 2 pending give 0 and 100. The summary PDF later overwrites
                    // total.percentual.
                    aux.total.percentual = 100;

                    aux.atendidas.percentual = aux.atendidas.quantidade > 0 ? Math.Round((((double)aux.atendidas.quantidade / aux.total.quantidade) * 100), 2) : 0;
                    aux.pendentes.percentual = Math.Round(aux.total.percentual - aux.atendidas.percentual, 2);

                    retorno.classeSubClasseRequisitados.Add(aux);
                }

                // Sums the pairs per classeSubClasse. The pairs (A,X: 3 attended, 1 pending),
                // (A,Y: 2, 0) and (B,X: 0, 4) give A with 5 and 1, which prints 83.33% and 16.67%,
                // and B with 0 and 4, which prints 0% and 100%.
                var subClasses = totalClasse
                  .GroupBy(x => x.classeSubClasse)
                  .Select(y => new
                  {
                      classeSubClasse = y.Key,
                      quantidadeAtendida = y.Sum(s => s.quantidadeAtendida),
                      quantidadePendente = y.Sum(s => s.quantidadePendente)
                  })
                .OrderBy(x => x.classeSubClasse).Select(x => x).ToList();

                retorno.classeRequisitados = new List<ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna>();
                foreach (var subClasse in subClasses)
                {
                    ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna aux = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoColuna();
                    aux.texto = "Itens " + subClasse.classeSubClasse;
                    aux.atendidas = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
                    aux.atendidas.quantidade = subClasse.quantidadeAtendida;
                    aux.pendentes = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
                    aux.pendentes.quantidade = subClasse.quantidadePendente;
                    aux.total = new ToySRAtendimentoImediatoModel.SRAtendimentoImediatoItem();
                    aux.total.quantidade = aux.atendidas.quantidade + aux.pendentes.quantidade;
                    aux.total.percentual = 100;

                    aux.atendidas.percentual = aux.atendidas.quantidade > 0 ? Math.Round((((double)aux.atendidas.quantidade / aux.total.quantidade) * 100), 2) : 0;
                    aux.pendentes.percentual = Math.Round(aux.total.percentual - aux.atendidas.percentual, 2);

                    retorno.classeRequisitados.Add(aux);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Fetches the company data for the filtered company and dealer and bundles it with the
        /// client counts and the filter dates. The result goes to the page event object. The
        /// pending report passes 0 and 0 because it has no client figures.
        /// </summary>
        private ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosCabecalho CarregaCabecalho(int clientesCadastrados = 0, int clientesAtivos = 0)
        {
            var dadosRevenda = this._dadosRevenda.Get(Filtros.empresa, Filtros.revenda);
            return new ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosCabecalho()
            {
                Concessionaria = dadosRevenda.Concessionaria,
                RazaoSocial = dadosRevenda.RazaoSocial,
                clientesCadastrados = clientesCadastrados,
                clientesAtivos = clientesAtivos,
                dataInicio = Filtros.dataInicio,
                dataFim = Filtros.dataFim
            };
        }

        /// <summary>
        /// Sets PeriodoSemanas, loads a fresh CarregaDados result and renders it, so calling this
        /// directly gives the same summary PDF that GeraRelatorios attaches.
        /// </summary>
        public byte[] GeraRelatorioPdf(PeriodoSemanas periodoSemanas)
        {
            PeriodoSemanas = periodoSemanas;
            ToySRAtendimentoImediatoModel.SRAtendimentoImediato reportInfo = CarregaDados();
            return this.GeraRelatorioPdf(reportInfo);
        }

        /// <summary>
        /// Renders the summary into an in-memory PDF. It prints three count rows, then the class
        /// rows and the class/subclass rows, separated by horizontal lines and headed by group
        /// captions.
        /// </summary>
        private byte[] GeraRelatorioPdf(ToySRAtendimentoImediatoModel.SRAtendimentoImediato reportInfo)
        {
            ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosCabecalho reportCabecalho = this.CarregaCabecalho(reportInfo.clientesCadastrados, reportInfo.clientesAtivos);
            using (var msReport = new MemoryStream())
            {
                // A4 page with 15-point side margins, a 90-point top margin and a 40-point bottom
                // margin. The pending report uses an 80-point top margin.
                using (var document = new Document(PageSize.A4, 15f, 15f, 90f, 40f))
                {
                    try
                    {
                        SRAtendimentoRelatorioITextEvents Eventos = new SRAtendimentoRelatorioITextEvents(reportCabecalho);

                        // The page event object receives the header data built by
                        // CarregaCabecalho. It is attached before Open so that it is in place for
                        // the first page.
                        iTextSharp.text.pdf.PdfWriter.GetInstance(document, msReport).PageEvent = Eventos;
                        document.Open();
                        // Ten equal columns across a locked width of 565 points, 56.5 points each.
                        // Every data row fills exactly ten columns: a title spanning 3, six
                        // figures of 1 each, and the blank cell.
                        var table = new PdfPTable(10)
                        {
                            HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                            TotalWidth = 565f,
                            LockedWidth = true,
                        };

                        var peqFont = new iTextSharp.text.Font
                        {
                            Size = 7,
                        };
                        var medioFont = new iTextSharp.text.Font
                        {
                            Size = 8
                        };
                        // A shared borderless filler cell, 15 points high, that closes each row in
                        // the tenth column.
                        PdfPCell cellBranco = new PdfPCell(new Paragraph());
                        cellBranco.Border = 0;
                        cellBranco.FixedHeight = 15f;

                        // The column title is right-padded to 24 characters inside a three-column
                        // cell.
                        PdfPCell cellTitulo = new PdfPCell(new Paragraph(reportInfo.ordemServico.texto.PadRight(24), peqFont))
                        {
                            Border = 0,
                            Colspan = 3,
                            FixedHeight = 15f,
                        };

                        PdfPCell cellTotal = new PdfPCell(new Paragraph(reportInfo.ordemServico.total.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        // The total percentage is printed as the fixed text "100,00%" rather than
                        // from total.percentual, so it reads 100,00% even when the computed total
                        // percent is 0.
                        PdfPCell cellPercentualTotal = new PdfPCell(new Paragraph("100,00%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        PdfPCell cellAtendidas = new PdfPCell(new Paragraph(reportInfo.ordemServico.atendidas.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        // Percentages are printed with double.ToString() in the current culture
                        // and left-padded to six characters. For example, 75 appears as "    75%",
                        // and 83.33 appears with a point or a comma depending on the culture.
                        PdfPCell cellPercentualAtendidas = new PdfPCell(new Paragraph(((double)reportInfo.ordemServico.atendidas.percentual).ToString().PadLeft(6) + "%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        PdfPCell cellPendentes = new PdfPCell(new Paragraph(reportInfo.ordemServico.pendentes.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        PdfPCell cellPercentualPendentes = new PdfPCell(new Paragraph(((double)reportInfo.ordemServico.pendentes.percentual).ToString().PadLeft(6) + "%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        // Cells must be added in this order. The table fills columns left to right
                        // and wraps to a new row once ten columns are used.
                        table.AddCell(cellTitulo);
                        table.AddCell(cellTotal);
                        table.AddCell(cellPercentualTotal);
                        table.AddCell(cellAtendidas);
                        table.AddCell(cellPercentualAtendidas);
                        table.AddCell(cellPendentes);
                        table.AddCell(cellPercentualPendentes);
                        table.AddCell(cellBranco);

                        cellTitulo = new PdfPCell(new Paragraph(reportInfo.balcao.texto.PadRight(24), peqFont))
                        {
                            Border = 0,
                            Colspan = 3,
                            FixedHeight = 15f,
                        };

                        cellTotal = new PdfPCell(new Paragraph(reportInfo.balcao.total.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPercentualTotal = new PdfPCell(new Paragraph("100,00%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellAtendidas = new PdfPCell(new Paragraph(reportInfo.balcao.atendidas.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPercentualAtendidas = new PdfPCell(new Paragraph(((double)reportInfo.balcao.atendidas.percentual).ToString().PadLeft(6) + "%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPendentes = new PdfPCell(new Paragraph(reportInfo.balcao.pendentes.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPercentualPendentes = new PdfPCell(new Paragraph(((double)reportInfo.balcao.pendentes.percentual).ToString().PadLeft(6) + "%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        table.AddCell(cellTitulo);
                        table.AddCell(cellTotal);
                        table.AddCell(cellPercentualTotal);
                        table.AddCell(cellAtendidas);
                        table.AddCell(cellPercentualAtendidas);
                        table.AddCell(cellPendentes);
                        table.AddCell(cellPercentualPendentes);
                        table.AddCell(cellBranco);

                        cellTitulo = new PdfPCell(new Paragraph(reportInfo.requisitados.texto.PadRight(24), peqFont))
                        {
                            Border = 0,
                            Colspan = 3,
                            FixedHeight = 15f,
                        };

                        cellTotal = new PdfPCell(new Paragraph(reportInfo.requisitados.total.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPercentualTotal = new PdfPCell(new Paragraph("100,00%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellAtendidas = new PdfPCell(new Paragraph(reportInfo.requisitados.atendidas.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPercentualAtendidas = new PdfPCell(new Paragraph(((double)reportInfo.requisitados.atendidas.percentual).ToString().PadLeft(6) + "%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPendentes = new PdfPCell(new Paragraph(reportInfo.requisitados.pendentes.quantidade.ToString().PadLeft(9), peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        cellPercentualPendentes = new PdfPCell(new Paragraph(((double)reportInfo.requisitados.pendentes.percentual).ToString().PadLeft(6) + "%", peqFont))
                        {
                            Border = 0,
                            Colspan = 1,
                            FixedHeight = 15f,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                        };

                        table.AddCell(cellTitulo);
                        table.AddCell(cellTotal);
                        table.AddCell(cellPercentualTotal);
                        table.AddCell(cellAtendidas);
                        table.AddCell(cellPercentualAtendidas);
                        table.AddCell(cellPendentes);
                        table.AddCell(cellPercentualPendentes);
                        table.AddCell(cellBranco);


                        // A full-width black rule spanning all ten columns. It is reused after
                        // each section.
                        var cellLinha = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100F, BaseColor.BLACK, Element.ALIGN_TOP, 6))))
                        {
                            Border = 0,
                            Colspan = 10,
                        };

                        table.AddCell(cellLinha);

                        var cellLegendaGrupo = new PdfPCell(new Paragraph("Classe dos Itens Requisitados", medioFont))
                        {
                            Border = 0,
                            Colspan = 10,
                            FixedHeight = 15f
                        };

                        table.AddCell(cellLegendaGrupo);


                        // Each class row's total percentage is overwritten here with its share of
                        // all requested items, changing the data object itself. A class totalling
                        // 20 out of 80 requested items shows 25.
                        foreach (var classe in reportInfo.classeRequisitados)
                        {
                            classe.total.percentual = classe.total.quantidade > 0 ? Math.Round((((double)classe.total.quantidade / reportInfo.requisitados.total.quantidade) * 100), 2) : 0;

                            cellTitulo = new PdfPCell(new Paragraph(classe.texto.PadRight(24), peqFont))
                            {
                                Border = 0,
                                Colspan = 3,
                                FixedHeight = 15f,
                            };

                            cellTotal = new PdfPCell(new Paragraph(classe.total.quantidade.ToString().PadLeft(9), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPercentualTotal = new PdfPCell(new Paragraph(((double)classe.total.percentual).ToString().PadLeft(6) + "%", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellAtendidas = new PdfPCell(new Paragraph(classe.atendidas.quantidade.ToString().PadLeft(9), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPercentualAtendidas = new PdfPCell(new Paragraph(((double)classe.atendidas.percentual).ToString().PadLeft(6) + "%", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPendentes = new PdfPCell(new Paragraph(classe.pendentes.quantidade.ToString().PadLeft(9), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPercentualPendentes = new PdfPCell(new Paragraph(((double)classe.pendentes.percentual).ToString().PadLeft(6) + "%", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            table.AddCell(cellTitulo);
                            table.AddCell(cellTotal);
                            table.AddCell(cellPercentualTotal);
                            table.AddCell(cellAtendidas);
                            table.AddCell(cellPercentualAtendidas);
                            table.AddCell(cellPendentes);
                            table.AddCell(cellPercentualPendentes);
                            table.AddCell(cellBranco);

                        }

                        table.AddCell(cellLinha);

                        cellLegendaGrupo = new PdfPCell(new Paragraph("Classe/Subclasse dos Itens Requisitados", medioFont))
                        {
                            Border = 0,
                            Colspan = 10,
                            FixedHeight = 15f
                        };

                        table.AddCell(cellLegendaGrupo);

                        // The class/subclass rows get the same share-of-all-requested-items
                        // percentage as the class rows above, using the same denominator.
                        foreach (var classe in reportInfo.classeSubClasseRequisitados)
                        {
                            classe.total.percentual = classe.total.quantidade > 0 ? Math.Round((((double)classe.total.quantidade / reportInfo.requisitados.total.quantidade) * 100), 2) : 0;

                            cellTitulo = new PdfPCell(new Paragraph(classe.texto.PadRight(24), peqFont))
                            {
                                Border = 0,
                                Colspan = 3,
                                FixedHeight = 15f,
                            };

                            cellTotal = new PdfPCell(new Paragraph(classe.total.quantidade.ToString().PadLeft(9), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPercentualTotal = new PdfPCell(new Paragraph(((double)classe.total.percentual).ToString().PadLeft(6) + "%", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellAtendidas = new PdfPCell(new Paragraph(classe.atendidas.quantidade.ToString().PadLeft(9), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPercentualAtendidas = new PdfPCell(new Paragraph(((double)classe.atendidas.percentual).ToString().PadLeft(6) + "%", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPendentes = new PdfPCell(new Paragraph(classe.pendentes.quantidade.ToString().PadLeft(9), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            cellPercentualPendentes = new PdfPCell(new Paragraph(((double)classe.pendentes.percentual).ToString().PadLeft(6) + "%", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            table.AddCell(cellTitulo);
                            table.AddCell(cellTotal);
                            table.AddCell(cellPercentualTotal);
                            table.AddCell(cellAtendidas);
                            table.AddCell(cellPercentualAtendidas);
                            table.AddCell(cellPendentes);
                            table.AddCell(cellPercentualPendentes);
                            table.AddCell(cellBranco);
                        }

                        table.AddCell(cellLinha);

                        // The whole table is added at once. iTextSharp splits it across pages as
                        // needed.
                        document.Add(table);

                        // Close finishes writing the PDF into msReport, so ToArray must come after
                        // it. MemoryStream.ToArray still works if the writer has closed the
                        // stream.
                        document.Close();

                        return msReport.ToArray();
                    }
                    catch (System.Exception ex)
                    {
                        // Callers receive a plain System.Exception that carries only the original
                        // message. The original exception type and stack trace are not attached.
                        throw new System.Exception(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sets PeriodoSemanas and runs CarregaItens(2), which fills service types and classes on
        /// every pending row but skips the class totals that this report does not print.
        /// </summary>
        public byte[] GeraRelatorioPecasPendentesPDF(PeriodoSemanas periodoSemanas)
        {
            PeriodoSemanas = periodoSemanas;
            // Each OS pending row here triggers its own service-type query, so the number of
            // queries grows with the number of pending rows.
            ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes reportInfo = CarregaItens(2);
            return this.GeraRelatorioPecasPendentesPDF(reportInfo);
        }

        /// <summary>
        /// Renders two tables, one per section: table holds the OS pending block and table2 the
        /// counter-sales block. Both share the same nine relative column widths so their columns
        /// line up.
        /// </summary>
        private byte[] GeraRelatorioPecasPendentesPDF(ToySRAtendimentoImediatoModel.SRAtendimentoImediatoPendentes reportInfo)
        {
            // Zeros are passed because the pending report shows no client counts. The header still
            // carries company data and the filter dates.
            ToySRAtendimentoImediatoModel.SRAtendimentoRelatoriosCabecalho reportCabecalho = this.CarregaCabecalho(0, 0);
            using (var msReport = new MemoryStream())
            {
                using (var document = new Document(PageSize.A4, 15f, 15f, 80f, 40f))
                {
                    try
                    {
                        SRAtendimentoRelatorioPecasPendentesITextEvents Eventos = new SRAtendimentoRelatorioPecasPendentesITextEvents(reportCabecalho);

                        iTextSharp.text.pdf.PdfWriter.GetInstance(document, msReport).PageEvent = Eventos;
                        document.Open();

                        var table = new PdfPTable(9)
                        {
                            HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                            TotalWidth = 565f,
                            LockedWidth = true,
                        };

                        // The widths are relative and sum to 290, scaled to 565 points. The 70
                        // column for the product description gets about 136.4 points, QTD gets
                        // about 39.0, and each 13 column about 25.3.
                        table.SetWidths(new float[] { 25f, 14f, 60f, 25f, 50f, 70f, 20f, 13f, 13f });

                        var table2 = new PdfPTable(9)
                        {
                            HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                            TotalWidth = 565f,
                            LockedWidth = true,
                        };

                        table2.SetWidths(new float[] { 25f, 14f, 60f, 25f, 50f, 70f, 20f, 13f, 13f });

                        var peqFont = new iTextSharp.text.Font
                        {
                            Size = 7,
                        };
                        var medioFont = new iTextSharp.text.Font
                        {
                            Size = 8
                        };
                        // The blank cell serves as a column filler: in table2 it takes the third
                        // column of the header row and the second and third columns of each data
                        // row.
                        PdfPCell cellBranco = new PdfPCell(new Paragraph());
                        cellBranco.Border = 0;
                        cellBranco.FixedHeight = 15f;

                        // Header captions for the OS block, one per column in the order the data
                        // cells are added below.
                        var OS = new PdfPCell(new Paragraph("OS", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var TP = new PdfPCell(new Paragraph("TP", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var Descricao = new PdfPCell(new Paragraph("Descrição", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var DTreq = new PdfPCell(new Paragraph("DT/Req", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var Produto = new PdfPCell(new Paragraph("Produto", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var DescricaoProduto = new PdfPCell(new Paragraph("Descrição", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        // QTD is right-aligned to sit over the right-aligned quantities below it.
                        var QTD = new PdfPCell(new Paragraph("QTD", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            FixedHeight = 15f,
                        };

                        // The ICC caption heads the classeSubClasse column and SCC heads the
                        // classeEspecial column in the rows below.
                        var ICC = new PdfPCell(new Paragraph("ICC", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var SCC = new PdfPCell(new Paragraph("SCC", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };

                        table.AddCell(OS);
                        table.AddCell(TP);
                        table.AddCell(Descricao);
                        table.AddCell(DTreq);
                        table.AddCell(Produto);
                        table.AddCell(DescricaoProduto);
                        table.AddCell(QTD);
                        table.AddCell(ICC);
                        table.AddCell(SCC);

                        var cellLinha = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100F, BaseColor.BLACK, Element.ALIGN_TOP, 6))))
                        {
                            Border = 0,
                            Colspan = 9,
                        };

                        table.AddCell(cellLinha);

                        var cellGrupo = new PdfPCell(new Paragraph("O.S. Pendentes", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 9,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        table.AddCell(cellGrupo);

                        // Groups the rows by contato. The query is deferred and is only evaluated
                        // at the Count() calls after the loop. Count gives the number of distinct
                        // contacts, so five rows for two contacts print 2.
                        var TotalOsPendentes = reportInfo.osPendentes.GroupBy(totalOsPendente => totalOsPendente.contato)
                                             .Select(totalOsPendente => new
                                             {
                                                 Key = totalOsPendente.Key,
                                                 Total = totalOsPendente.Count()
                                             });

                        // Holds the last OS number printed. It starts at 0, and the pending query
                        // requires NRO_OS above 0, so the first row always shows its number.
                        int nroOS = 0;
                        foreach (var osPendente in reportInfo.osPendentes)
                        {
                            // Nulls are replaced with empty text because the padding, Length and
                            // Substring calls below would throw on null.
                            if (osPendente.tipo == null)
                            {
                                osPendente.tipo = "";
                            }

                            if (osPendente.desTipo == null)
                            {
                                osPendente.desTipo = "";
                            }

                            if (osPendente.itemEtoquePub == null)
                            {
                                osPendente.itemEtoquePub = "";
                            }

                            if (osPendente.desItemEstoque == null)
                            {
                                osPendente.desItemEstoque = "";
                            }

                            if (osPendente.classeSubClasse == null)
                            {
                                osPendente.classeSubClasse = "";
                            }

                            if (osPendente.classeEspecial == null)
                            {
                                osPendente.classeEspecial = "";
                            }

                            // Repeated OS numbers print as seven spaces, matching the PadRight(7)
                            // width. Because the list is sorted by nroOs, each OS number appears
                            // once above its item rows.
                            var cellOS = new PdfPCell(new Paragraph(osPendente.nroOs != nroOS ? osPendente.nroOs.ToString().PadRight(7) : "       ", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellTP = new PdfPCell(new Paragraph(osPendente.tipo.PadRight(3), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            // The service description is padded or cut to exactly 21 characters.
                            // Text shorter than 21 is padded, and longer text keeps its first 21
                            // characters.
                            var cellDescricao = new PdfPCell(new Paragraph(osPendente.desTipo.Length < 21 ? osPendente.desTipo.PadRight(21) : osPendente.desTipo.Substring(0, 21), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            // The date is printed as day/month/year. A null date prints ten
                            // spaces, the same width as a formatted date.
                            var cellDTreq = new PdfPCell(new Paragraph(osPendente.data != null ? ((DateTime)osPendente.data).ToString("dd/MM/yyyy") : "          ", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            // The product code is fixed at 25 characters here and at 26 in the
                            // counter-sales block. The descriptions are fixed at 39 in both
                            // blocks.
                            var cellProduto = new PdfPCell(new Paragraph(osPendente.itemEtoquePub.Length < 25 ? osPendente.itemEtoquePub.PadRight(25) : osPendente.itemEtoquePub.Substring(0, 25), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellDescricaoProduto = new PdfPCell(new Paragraph(osPendente.desItemEstoque.Length < 39 ? osPendente.desItemEstoque.PadRight(39) : osPendente.desItemEstoque.Substring(0, 39), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellQTD = new PdfPCell(new Paragraph(osPendente.quantidade.ToString().PadLeft(8), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            var cellICC = new PdfPCell(new Paragraph(osPendente.classeSubClasse.PadRight(3), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellSCC = new PdfPCell(new Paragraph(osPendente.classeEspecial.PadRight(3), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            table.AddCell(cellOS);
                            table.AddCell(cellTP);
                            table.AddCell(cellDescricao);
                            table.AddCell(cellDTreq);
                            table.AddCell(cellProduto);
                            table.AddCell(cellDescricaoProduto);
                            table.AddCell(cellQTD);
                            table.AddCell(cellICC);
                            table.AddCell(cellSCC);

                            // Remembers the number just printed so that the following rows of the
                            // same OS print blanks.
                            if (osPendente.nroOs != nroOS)
                            {
                                nroOS = osPendente.nroOs;
                            }
                        }

                        // The total counts distinct contacts, not printed rows or OS numbers.
                        var cellTotal = new PdfPCell(new Paragraph($"Total De O.S. Pendentes = {TotalOsPendentes.Count()}", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 9,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        table.AddCell(cellTotal);

                        // A fresh rule is built with the same settings to open table2.
                        cellLinha = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100F, BaseColor.BLACK, Element.ALIGN_TOP, 6))))
                        {
                            Border = 0,
                            Colspan = 9,
                        };
                        table2.AddCell(cellLinha);

                        var CONTATO = new PdfPCell(new Paragraph("Orçamento/Contato", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 2,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var DTreqbalcao = new PdfPCell(new Paragraph("DT/Req", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var Produtobalcao = new PdfPCell(new Paragraph("Produto", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var DescricaoProdutobalcao = new PdfPCell(new Paragraph("Descrição", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var QTDbalcao = new PdfPCell(new Paragraph("QTD", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            FixedHeight = 15f,
                        };
                        var ICCbalcao = new PdfPCell(new Paragraph("ICC", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        var SCCbalcao = new PdfPCell(new Paragraph("SCC", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 1,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        // The header row is laid out as a caption over columns 1 and 2, the blank
                        // cell in column 3, and then six captions. This adds up to nine columns,
                        // so DT/Req lines up with the data rows, which put the number in column 1
                        // and blanks in columns 2 and 3.
                        table2.AddCell(CONTATO);
                        table2.AddCell(cellBranco);
                        table2.AddCell(DTreqbalcao);
                        table2.AddCell(Produtobalcao);
                        table2.AddCell(DescricaoProdutobalcao);
                        table2.AddCell(QTDbalcao);
                        table2.AddCell(ICCbalcao);
                        table2.AddCell(SCCbalcao);
                        table2.AddCell(cellLinha);

                        var cellGrupo1 = new PdfPCell(new Paragraph("Vendas Balcão Pendentes", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 9,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        table2.AddCell(cellGrupo1);

                        // Deferred like the OS grouping, this counts distinct contato values
                        // rather than quote numbers, even though rows are displayed by
                        // nroOrcamento.
                        var TotalbalcaoPendentes = reportInfo.balcaoPendentes.GroupBy(totalbalcaoPendente => totalbalcaoPendente.contato)
                                             .Select(totalbalcaoPendente => new
                                             {
                                                 Key = totalbalcaoPendente.Key,
                                                 Total = totalbalcaoPendente.Count()
                                             });

                        // Holds the last quote or contact number printed. Rows that repeat it get
                        // seven spaces in the first column.
                        int nroOrcamentoNr = 0;
                        foreach (var balcaoPendente in reportInfo.balcaoPendentes)
                        {

                            if (balcaoPendente.itemEtoquePub == null)
                            {
                                balcaoPendente.itemEtoquePub = "";
                            }

                            if (balcaoPendente.desItemEstoque == null)
                            {
                                balcaoPendente.desItemEstoque = "";
                            }

                            if (balcaoPendente.classeSubClasse == null)
                            {
                                balcaoPendente.classeSubClasse = "";
                            }

                            if (balcaoPendente.classeEspecial == null)
                            {
                                balcaoPendente.classeEspecial = "";
                            }

                            // Because the list was sorted by nroOrcamento in CarregaItens, rows
                            // with the same number are adjacent and only the first one shows it.
                            var cellCONTATO = new PdfPCell(new Paragraph(balcaoPendente.nroOrcamento != nroOrcamentoNr ? balcaoPendente.nroOrcamento.ToString().PadRight(7) : "       ", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellDTreq = new PdfPCell(new Paragraph(balcaoPendente.data != null ? ((DateTime)balcaoPendente.data).ToString("dd/MM/yyyy") : "          ", peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            // The product code is fixed at 26 characters here, one more than in
                            // the OS block.
                            var cellProduto = new PdfPCell(new Paragraph(balcaoPendente.itemEtoquePub.Length < 26 ? balcaoPendente.itemEtoquePub.PadRight(26) : balcaoPendente.itemEtoquePub.Substring(0, 26), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellDescricaoProduto = new PdfPCell(new Paragraph(balcaoPendente.desItemEstoque.Length < 39 ? balcaoPendente.desItemEstoque.PadRight(39) : balcaoPendente.desItemEstoque.Substring(0, 39), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellQTD = new PdfPCell(new Paragraph(balcaoPendente.quantidade.ToString().PadLeft(8), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                                HorizontalAlignment = PdfPCell.ALIGN_RIGHT,
                            };

                            var cellICC = new PdfPCell(new Paragraph(balcaoPendente.classeSubClasse.PadRight(3), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            var cellSCC = new PdfPCell(new Paragraph(balcaoPendente.classeEspecial.PadRight(3), peqFont))
                            {
                                Border = 0,
                                Colspan = 1,
                                FixedHeight = 15f,
                            };

                            // Each row is the number cell, two blank cells, and six data cells,
                            // nine columns in total, so every row fills one full table row.
                            table2.AddCell(cellCONTATO);
                            table2.AddCell(cellBranco);
                            table2.AddCell(cellBranco);
                            table2.AddCell(cellDTreq);
                            table2.AddCell(cellProduto);
                            table2.AddCell(cellDescricaoProduto);
                            table2.AddCell(cellQTD);
                            table2.AddCell(cellICC);
                            table2.AddCell(cellSCC);

                            if (balcaoPendente.nroOrcamento != nroOrcamentoNr)
                            {
                                nroOrcamentoNr = balcaoPendente.nroOrcamento;
                            }
                        }

                        var cellTotal1 = new PdfPCell(new Paragraph($"Total De Vendas Balcão Pendentes = {TotalbalcaoPendentes.Count()}", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 9,
                            Border = 0,
                            FixedHeight = 15f,
                        };
                        table2.AddCell(cellTotal1);

                        // The grand total adds the two distinct-contact counts. Two OS contacts
                        // and three counter-sale contacts print 5.
                        var cellTotal2 = new PdfPCell(new Paragraph($"Total Pendentes = {TotalOsPendentes.Count() + TotalbalcaoPendentes.Count()}", medioFont))
                        {
                            Rowspan = 1,
                            Colspan = 9,
                            Border = 0,
                            FixedHeight = 15f,
                        };

                        table2.AddCell(cellTotal2);

                        cellLinha = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100F, BaseColor.BLACK, Element.ALIGN_TOP, 6))))
                        {
                            Border = 0,
                            Colspan = 9,
                        };

                        table2.AddCell(cellLinha);

                        // table must be added before table2 so the OS block comes first. Close
                        // then completes the PDF in the stream before the bytes are read.
                        document.Add(table);
                        document.Add(table2);
                        document.Close();

                        return msReport.ToArray();
                    }
                    catch (System.Exception ex)
                    {
                        // As in the summary PDF, any failure during layout reaches the caller as a
                        // plain System.Exception carrying only the message.
                        throw new System.Exception(ex.Message);
                    }
                }
            }
        }
    }
}
