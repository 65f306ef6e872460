/*
 * Assembles a management snapshot of one stock item for one Empresa/Revenda pair.
 * RetornaAbaConsultaGerencialPecas first resolves a 24-week period and the factory parts supplier,
 * failing with status 412 if either is missing, then hands both to GetToyGerencialPecas. That
 * method fills a single ToyGerencialPecasModel from a sequence of independent queries:
 * classification and ideal stock, lost sales, stock position, customer backorders, a derived order
 * suggestion, twelve monthly demand figures and weekly demand history. The Empresa, Revenda and
 * ItemEstoque properties are the only shared state and are interpolated into every query, so they
 * must be set before either method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Keeps the company, branch and item key that scope every lookup; one instance serves one
    /// item.
    /// </summary>
    public class ToyGerencialPecasModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Only stores the three keys; no query runs until RetornaAbaConsultaGerencialPecas or
        /// GetToyGerencialPecas is called.
        /// </summary>
        public ToyGerencialPecasModulo(int empresa, int revenda, int itemEstoque)
        {
            Empresa = empresa;
            Revenda = revenda;
            ItemEstoque = itemEstoque;
        }

        /// <summary>
        /// Builds the full model for ItemEstoque. periodoSemanas bounds the weekly totals, and
        /// fornecedorFabrica feeds the classification and index lookups. The three lists are
        /// created up front so the monthly and weekly sections can append to them.
        /// </summary>
        public ToyGerencialPecasModel GetToyGerencialPecas(PeriodoSemanas periodoSemanas, int fornecedorFabrica)
        {
            var item = new ToyGerencialPecasModel()
            {
                ListaTituloColunaDemandaMensal = new List<string>(),
                ListaDemandaMensal = new List<DTO.Models.Fabrica.Selrozo.DemandaMensal>(),
                ListaDemandaSemana = new List<DemandaSemanal>()
            };

            ToyDemandaSemanaModulo toyDemandaSemanaModulo = new ToyDemandaSemanaModulo(Empresa, Revenda, "", 0, false);
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // bd is passed to CNPUtils.DataPSql to render date literals, and is compared with
            // "ORACLE" to choose between dialect-specific SQL fragments further down.
            var bd = MelveLin.Utils.Conexao.BancoDados();

            //Busca classificação do item
            ItemClasseEstoqueIdealMediaMensal ClasseEstoqueIdealMediaMensal = toyDemandaSemanaModulo.RetornaClassificacaoItem(ItemEstoque, periodoSemanas, fornecedorFabrica);
            // Any message other than the empty string aborts the whole build before later queries
            // run.
            if (ClasseEstoqueIdealMediaMensal.msgErro != "") { throw new ArgumentException(ClasseEstoqueIdealMediaMensal.msgErro); }

            item.Icc = ClasseEstoqueIdealMediaMensal.classeSubClasse;
            // A blank or null special class becomes two spaces, the same placeholder the weekly
            // query's coalesce uses for CLASSE_ESPECIAL. This must run before the index lookup,
            // which receives item.Scc.
            item.Scc = string.IsNullOrWhiteSpace(ClasseEstoqueIdealMediaMensal.classeEspecial) ? "  " : ClasseEstoqueIdealMediaMensal.classeEspecial;
            item.Mip = (decimal)ClasseEstoqueIdealMediaMensal.estoqueIdeal;
            item.DemandaMediaMensal24Semanas = (decimal)ClasseEstoqueIdealMediaMensal.mediaMensal;
            item.DemandaPrevistaAcessorios = (decimal)ClasseEstoqueIdealMediaMensal.demandaPrevistaAcessorios;

            item.Indice = (decimal)toyDemandaSemanaModulo.RetornaIndiceEstoqueIdeal(ItemEstoque, fornecedorFabrica, ClasseEstoqueIdealMediaMensal.classeSubClasse, item.Scc);

            //Inicio Venda perdida
            var dataIni = funcoesGerais.DataHoraBD().PrimeiroDia().AddMonths(-11).Date;
            // The lost-sales window starts at PrimeiroDia of the database date moved back eleven
            // months. It ends at UltimoDia of the date one month back. Both ends are cut to the
            // date part, so with the between clause the last day is included whole.
            var dataFim = funcoesGerais.DataHoraBD().AddMonths(-1).UltimoDia().Date;
            var sql = $"select SUM(COALESCE(PVP.QUANTIDADE,0)) as qtdeVendaPerdida," +

                            $"       SUM(COALESCE(PVP.FREQUENCIA_PERDIDA_TOY,0)) as freqVendaPerdida" +

                            $"  from PEC_VENDA_PERDIDA PVP" +

                            $" where PVP.EMPRESA = {Empresa}" +

                            $"   and PVP.REVENDA = {Revenda}" +

                            $"   and PVP.DTA_VENDA_PERDIDA between {CNPUtils.DataPSql(dataIni, bd)}" +

                            $"                                 and {CNPUtils.DataPSql(dataFim, bd)}" +

                            $"   and PVP.ITEM_ESTOQUE = {ItemEstoque}";

            // The aggregate query returns a row even when no lost sales match, but the SUMs are
            // then null. ToString gives an empty string, TryParse fails, and both fields fall back
            // to 0.
            var retorno = MelveLin.Utils.Conexao.GetInstance().GetData(sql);
            if (retorno.Tables[0].Rows.Count > 0)
            {
                // Quantity is read as decimal but frequency as int. A frequency value that
                // int.TryParse cannot read is stored as 0.
                item.VendaPerdida = decimal.TryParse(retorno.Tables[0].Rows[0]["qtdeVendaPerdida"].ToString(), out decimal vp) ? vp : 0;
                item.FrequenciaPerdida = int.TryParse(retorno.Tables[0].Rows[0]["freqVendaPerdida"].ToString(), out int fvp) ? fvp : 0;
            }
            //Fim Venda Perdida

            sql = $"select PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub," +
                    $"       PIE.DES_ITEM_ESTOQUE as DesItemEstoque," +
                    $"       PIE.QTD_EMBALAGEM as Embalagem," +
                        $"       PIE.UNIDADE_MEDIDA as UnidadeMedida," +
                        $"       coalesce(PIE.LOTE_COMPRA, 0) as LoteCompra," +
                        $"       (coalesce(PIR.QTD_PEDIDA, 0) -" +
                        $"        coalesce((select SUM(PIP.QTDE_PEDIDA - PIP.QTDE_BAIXADA) AS pdtdemanda" +
                        $"                    from PEC_PEDIDO PP" +
                        $"                   inner join PEC_ITEM_PEDIDO PIP on (PP.EMPRESA = PIP.EMPRESA" +
                        $"                                                  and PP.REVENDA = PIP.REVENDA" +
                        $"                                                  and PP.PEDIDO  = PIP.PEDIDO)" +
                        $"                   where PIP.EMPRESA = PIR.EMPRESA" +
                        $"                     and PIP.REVENDA = PIR.REVENDA" +
                        $"                     and PIP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE" +
                        $"                     and PP.TIPO_PEDIDO_SELROZO = 'F'" +
                        $"                     and PP.SITUACAO != 9" +
                        $"                     and PIP.SITUACAO NOT IN (3,9)), 0)) as pendente," +

                        $"           (PIR.QTD_CONTABIL -" +
                        $"           (PIR.QTD_NEGOCIACAO +" +
                        $"            PIR.QTD_BOUTIQUE +" +
                        $"            PIR.QTD_RES_OFICINA +" +
                        $"            PIR.QTD_ALOCADA +" +
                        $"            PIR.QTD_ORCADA +" +
                        $"            PIR.QTD_LITIGIO +" +
                        $"            PIR.QTD_TERCEIROS +" +
                        $"            PIR.QTD_CONFERENCIA +" +
                        $"            PIR.QTD_COMPROMETIDA)) as Disponivel," +
                        $"            {(bd == "ORACLE" ? "" : "dbo.")}CUSTO_REPOS(PIR.EMPRESA, PIR.REVENDA, PIR.ITEM_ESTOQUE) as CustoReposicao" +
                        $"       from PEC_ITEM_REVENDA PIR inner" +
                        $"       join PEC_ITEM_ESTOQUE PIE on (PIR.EMPRESA = PIE.EMPRESA" +
                        $"                                 and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)" +
                        $"      where PIR.EMPRESA = {Empresa}" +
                        $"        and PIR.REVENDA = {Revenda}" +
                        $"        and PIR.ITEM_ESTOQUE = {ItemEstoque}";

            // Fills description, packaging, purchase lot, available, pending and replacement cost.
            // Pendente is QTD_PEDIDA minus the open balance of type 'F' orders, counting orders
            // not in situation 9 and items not in 3 or 9. Disponivel is QTD_CONTABIL minus the
            // nine reserved quantities. On SQL Server, CUSTO_REPOS is called with the dbo. prefix;
            // on Oracle it is called without one. If the item has no PEC_ITEM_REVENDA row, these
            // fields keep their defaults.
            retorno = MelveLin.Utils.Conexao.GetInstance().GetData(sql);
            if (retorno.Tables[0].Rows.Count > 0)
            {
                item.ItemEstoquePub = retorno.Tables[0].Rows[0]["ItemEstoquePub"].ToString();
                item.DesItemEstoque = retorno.Tables[0].Rows[0]["DesItemEstoque"].ToString();
                item.UnidadeMedida = retorno.Tables[0].Rows[0]["UnidadeMedida"].ToString();
                item.Embalagem = decimal.TryParse(retorno.Tables[0].Rows[0]["Embalagem"].ToString(), out decimal embalagem) ? embalagem : 0;
                item.LoteCompra = decimal.TryParse(retorno.Tables[0].Rows[0]["LoteCompra"].ToString(), out decimal loteCompra) ? loteCompra : 0;
                item.Disponivel = decimal.TryParse(retorno.Tables[0].Rows[0]["Disponivel"].ToString(), out decimal disponivel) ? disponivel : 0;
                item.Pendente = decimal.TryParse(retorno.Tables[0].Rows[0]["Pendente"].ToString(), out decimal pendente) ? pendente : 0;
                item.CustoReposicao = decimal.TryParse(retorno.Tables[0].Rows[0]["CustoReposicao"].ToString(), out decimal custoReposicao) ? custoReposicao : 0;
            }

            sql = $"select SUM(coalesce(OPP.QUANTIDADE, 0)) as BoCliente" +

                        $"       from OFI_PECA_PENDENTE OPP" +

                        $"      where OPP.EMPRESA            = {Empresa}" +

                        $"        and OPP.REVENDA            = {Revenda}" +

                        $"        and OPP.ITEM_ESTOQUE       = {ItemEstoque}" +

                        $"        and OPP.STATUS_PROVIDENCIA = '0'" +

                        $"        and OPP.PROVIDENCIA        = 'V'" +

                        $"        and OPP.TIPO_PROVIDENCIA   = '1'" +

                        $"        and COALESCE(OPP.DEMANDA_CRIADA,'N') = 'N'";

            // Totals customer backorders for this item. Only rows with status '0', providência
            // 'V', type '1' and DEMANDA_CRIADA not 'S' count; null DEMANDA_CRIADA counts as 'N'.
            // An empty match gives a null sum and so 0.
            retorno = MelveLin.Utils.Conexao.GetInstance().GetData(sql);
            if (retorno.Tables[0].Rows.Count > 0)
            {
                item.BoCliente = decimal.TryParse(retorno.Tables[0].Rows[0]["BoCliente"].ToString(), out decimal boCliente) ? boCliente : 0;
            }

            // Example: Mip 10, Disponivel 4, Pendente 3, BoCliente 2 gives 5. With Disponivel 12
            // the result is -3, which the next line clamps to 0, so the suggestion is never
            // negative.
            item.SugestaoPedido = Math.Round((item.Mip - item.Disponivel - item.Pendente + item.BoCliente), 2);
            if (item.SugestaoPedido < 0) { item.SugestaoPedido = 0; }

            // Stored as display text, not a boolean.
            item.Incorporado = toyDemandaSemanaModulo.ItemIncorporado(ItemEstoque) ? "Sim" : "Não";

            //Inicio Demanda mensal
            var dataBaseDemanda = funcoesGerais.DataHoraBD().AddMonths(-1).UltimoDia().Date;
            // The title list gets this leading label plus twelve month abbreviations, 13 entries
            // in all. Month titles therefore sit one position after their Mes1..Mes12 values.
            item.ListaTituloColunaDemandaMensal.Add("Demandas");
            // Rows are fixed by the switch below: 0 total quantity, 1 total frequency, 2 workshop
            // quantity, 3 workshop frequency. Columns are months, oldest first. Unfilled cells
            // stay 0.
            var matArq = new decimal[4,12];
            for (int imes = 0; imes <= 11; imes++)
            {
                // Month offset is -(11 - imes). imes 0 gives eleven months before dataBaseDemanda,
                // and imes 11 gives its own month. The loop therefore covers the twelve months
                // ending with the previous month, each from its PrimeiroDia to its UltimoDia.
                dataIni = dataBaseDemanda.AddMonths(-(11 - imes)).PrimeiroDia().Date;
                dataFim = dataIni.UltimoDia().Date;
                item.ListaTituloColunaDemandaMensal.Add(CNPUtils.MesAbreviado(dataIni.Month.ToString()));

                // Demand merges two sources through union all. One is TOY_NOTAS_SISDIA sales,
                // where a positive ORDEM_SERV marks workshop use. The other is finalized outgoing
                // invoices whose transaction type updates demand, where attendance origin 'O'
                // marks workshop use. Each branch is a coalesced aggregate, so the outer sum
                // always has numbers and the direct decimal.Parse reads values.
                sql = "select sum(qtdeDemanda) as qtdeDemanda, "
                      + " sum(freqDemanda) as freqDemanda, "
                      + " sum(qtdeDemandaOficina) as qtdeDemandaOficina, "
                      + " sum(freqDemandaOficina) as freqDemandaOficina "
                      + " from (select coalesce(SUM(TNS.QTDE), 0) as qtdeDemanda, "
                      + " coalesce(count(1),0) as freqDemanda, "
                      + " coalesce(SUM(case when TNS.ORDEM_SERV > 0 THEN TNS.QTDE END), 0) as qtdeDemandaOficina, "
                      + " coalesce(count(case when TNS.ORDEM_SERV > 0 THEN 1 END),0) as freqDemandaOficina "
                      + " from TOY_NOTAS_SISDIA TNS "
                      + $" where TNS.EMPRESA = {Empresa}"
                      + $" and TNS.REVENDA = {Revenda}"
                      + " and TNS.Data_Hora between "
                      + CNPUtils.DataPSql(dataIni, bd)
                      + " and "
                      + CNPUtils.DataPSql(dataFim, bd)
                      + " and TNS.VENDA_COMPRA = 'V'"
                      + $" and TNS.ITEM_ESTOQUE = {ItemEstoque}"
                      + " union all "
                      + " select coalesce(SUM(FMI.QUANTIDADE), 0) as qtdeDemanda, "
                      + " coalesce(count(1),0) as freqDemanda, "
                      + " coalesce(sum(CASE when OA.ORIGEM = 'O' then FMI.QUANTIDADE END),0) as qtdeDemandaOficina, "
                      + " coalesce(count(CASE when OA.ORIGEM = 'O' then 1 END),0) as freqDemandaOficina "
                      + " from FAT_MOVIMENTO_CAPA FMC "
                      + " inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA "
                      + " and FMI.REVENDA = FMC.REVENDA "
                      + " and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL "
                      + " and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL "
                      + " and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO "
                      + " and FMI.CONTADOR = FMC.CONTADOR) "
                      + " inner join FAT_TIPO_TRANSACAO FTT on(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) "
                      + " left join OFI_ATENDIMENTO OA on (FMC.EMPRESA = OA.EMPRESA "
                      + " and FMC.REVENDA = OA.REVENDA "
                      + " and FMC.CONTATO = OA.CONTATO) "
                      + $" where FMC.EMPRESA = {Empresa}"
                      + $" and FMC.REVENDA = {Revenda}"
                      + " and FMC.DTA_ENTRADA_SAIDA between "
                      + CNPUtils.DataPSql(dataIni, bd)
                      + " and "
                      + CNPUtils.DataPSql(dataFim, bd)
                      + " and FMC.STATUS = 'F' and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO in ('N','I') and FTT.ATUALIZA_DEMANDA = 'S'"
                      + $" and FMI.ITEM_ESTOQUE = {ItemEstoque}) A";

                retorno = MelveLin.Utils.Conexao.GetInstance().GetData(sql);
                if (retorno.Tables[0].Rows.Count > 0)
                {
                    matArq[0, imes] = decimal.Parse(retorno.Tables[0].Rows[0]["qtdeDemanda"].ToString());
                    matArq[1, imes] = decimal.Parse(retorno.Tables[0].Rows[0]["freqDemanda"].ToString());
                    matArq[2, imes] = decimal.Parse(retorno.Tables[0].Rows[0]["qtdeDemandaOficina"].ToString());
                    matArq[3, imes] = decimal.Parse(retorno.Tables[0].Rows[0]["freqDemandaOficina"].ToString());
                }
            }

            // Turns each matrix row into one DemandaMensal line. The default case is unreachable
            // because cont only runs 0 to 3.
            for (int cont = 0; cont <= 3; cont++)
            {
                string tit;
                switch (cont)
                {
                    case 0: tit = "Demanda Total"; break;
                    case 1: tit = "Frequencia Total"; break;
                    case 2: tit = "Demanda Oficina"; break;
                    case 3: tit = "Frequencia Oficina"; break;
                    default: tit = ""; break;
                }
                var demanda = new MelveLin.DTO.Models.Fabrica.Selrozo.DemandaMensal()
                {
                    TituloDemanda = tit,
                    Mes1 = matArq[cont, 0],
                    Mes2 = matArq[cont, 1],
                    Mes3 = matArq[cont, 2],
                    Mes4 = matArq[cont, 3],
                    Mes5 = matArq[cont, 4],
                    Mes6 = matArq[cont, 5],
                    Mes7 = matArq[cont, 6],
                    Mes8 = matArq[cont, 7],
                    Mes9 = matArq[cont, 8],
                    Mes10 = matArq[cont, 9],
                    Mes11 = matArq[cont, 10],
                    Mes12 = matArq[cont, 11]
                };
                item.ListaDemandaMensal.Add(demanda);

            }




            //Fim Demanda Mensal

            //Inicio Demanda 24 semanas
            sql = $"select SUM(TDS.DEMANDA) as qtdeDemanda," +
                $"            SUM(TDS.FREQUENCIA) as frequencia" +
                    $"       from TOY_DEMANDA_SEMANA TDS" +
                    $"      where TDS.EMPRESA       = {Empresa}" +
                    $"        and TDS.REVENDA       = {Revenda}" +
                    $"        and TDS.ANO_SEMANA   >= {periodoSemanas.semanaIni}" +
                    $"        and TDS.ANO_SEMANA   <= {periodoSemanas.semanaFim}" +
                    $"        and TDS.ITEM_ESTOQUE  = {ItemEstoque}";

            // Sums weekly demand and frequency for ANO_SEMANA between semanaIni and semanaFim
            // inclusive. No matching weeks yields null sums, which become 0.
            retorno = MelveLin.Utils.Conexao.GetInstance().GetData(sql);
            if (retorno.Tables[0].Rows.Count > 0)
            {
                item.DemandaTotalPorICC24Semanas = decimal.TryParse(retorno.Tables[0].Rows[0]["qtdeDemanda"].ToString(), out decimal demandaTotalPorICC24Semanas) ? demandaTotalPorICC24Semanas : 0;
                item.FrequenciaTotalPorICC24Semanas = decimal.TryParse(retorno.Tables[0].Rows[0]["frequencia"].ToString(), out decimal frequenciaTotalPorICC24Semanas) ? frequenciaTotalPorICC24Semanas : 0;
            }

            // Lists the 24 most recent weeks, newest first. Unlike the totals above, this list is
            // not bounded by periodoSemanas. SQL Server applies TOP 24 inside the ordered
            // subquery. Oracle filters ROWNUM outside it, because ROWNUM is assigned before ORDER
            // BY at the same level; filtering inside would take arbitrary rows.
            sql = $"select * " +
                        $"       from (select {(bd == "ORACLE" ? "" : " TOP 24 ")} TDS.ANO_SEMANA as Semana, " +
                        $"                    TDS.DEMANDA as Demanda, " +
                        $"                    TDS.FREQUENCIA as Frequencia, " +
                        $"                    TDS.FREQUENCIA_PERDIDA as FrequenciaPerdida, " +
                        $"                    TDS.CLASSE_SUBCLASSE as Icc, " +
                        $"                    coalesce(TDS.CLASSE_ESPECIAL,'  ') as Scc, " +
                        $"                    TDS.ESTOQUE_SEGURANCA as Ssd, " +
                        $"                    TDS.MEDIA_MENSAL as MediaMensal, " +
                        $"                    TDS.INCORPORADO as Incorporado " +
                        $"               from TOY_DEMANDA_SEMANA TDS " +
                        $"              where TDS.EMPRESA = {Empresa}" +
                        $"                and TDS.REVENDA = {Revenda}" +
                        $"                and TDS.ITEM_ESTOQUE = {ItemEstoque}" +
                        $"              order by TDS.ANO_SEMANA desc) A" +
                        $"              {(bd == "ORACLE" ? " where ROWNUM <= 24 " : "")}";
            // Replaces the empty list created at the start with whatever ObterLista maps into
            // DemandaSemanal.
            item.ListaDemandaSemana = MelveLin.Utils.Conexao.GetInstance().ObterLista<DemandaSemanal>(sql);

            //Fim Demanda 24 Semanas
            return item;
        }
        /// <summary>
        /// Entry point for the consultation tab. It checks both preconditions before any item query
        /// runs, so a failure here performs no item lookups.
        /// </summary>
        public ToyGerencialPecasModel RetornaAbaConsultaGerencialPecas()
        {
            //Buscar periodo de 24 semanas para demanda do item
            PeriodoSemanas periodoSemanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(Empresa, Revenda, 24);
            // The period is requested for 24 weeks of this company and branch. An error flag is
            // reported as a 412 with the module's own message.
            if (periodoSemanas.temErro)
            {
                throw new BeltaroException(periodoSemanas.msgErro, statusCode: 412);
            }
            //Fim Buscar periodo de 24 semanas para demanda do item

            int fornecedorFabrica = new ToyParametroModulo(Empresa, Revenda).RetornaFornecedorPecasFabrica();
            // A supplier code of 0 is treated as not configured and stops the request before
            // GetToyGerencialPecas is called.
            if (fornecedorFabrica == 0) { throw new BeltaroException("Fornecedor de Peças (Fabrica) não encontrado.", statusCode: 412); }
            return GetToyGerencialPecas(periodoSemanas, fornecedorFabrica);
        }

    }
}
