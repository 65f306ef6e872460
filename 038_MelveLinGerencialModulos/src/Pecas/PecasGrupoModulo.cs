/*
 * Builds a parts sales and profitability report grouped by part group and brand, and offers
 * several group pickers for selection screens. ConsultaPecasGrupo first loads the user's saved
 * filter options. It then runs one SQL query over invoiced movement items, covering the month
 * before the start date through the end date. Each returned row is folded into an in-memory
 * DataTable keyed by group and brand, with its amounts split into end-date, period and
 * prior-period buckets. Entry transactions are treated as returns with a negative sign; running
 * sums feed sub-total and total rows, profit figures are derived per row, the helper rows are
 * deleted and the table is mapped to models. The remaining methods each configure and execute a
 * SelRegistro over PEC_GRUPO with different keys, separators, filters and single or multiple
 * choice.
 */
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Gerencial;
using MelveLin.Utils.Model;

namespace MelveLin.Gerencial.Modulos.Pecas
{
    /// <summary>
    /// Holds the group report query and the group pickers; the Selecionados it inherits from
    /// BuscaSelRegistro is what the first SelecionaGrupos overload preselects.
    /// </summary>
    public class PecasGrupoModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Route key under which GerDefault stores and finds this report's saved filter options, so
        /// changing it detaches the report from defaults already saved under the old key.
        /// </summary>
        public const string rota = "ConsultaGerencial/Pecas/Grupo";

        public int Empresa { get; set; }


        /// <summary>
        /// Returns one model per group and brand row, plus the returns row when entries were pooled
        /// into group 998. When mock is true and nothing was found, a single empty model is
        /// returned instead of an empty list.
        /// </summary>
        public List<PecasGrupoModel> ConsultaPecasGrupo(GerencialConsultaModel filtroGer, bool mock = false)
        {
            GeralUtils fc = new GeralUtils();

            int empresa; int revenda;

            // Fills empresa and revenda from the branch code; both are used again for the
            // parameter lookup and for every profitability cost call in the loop.
            fc.DesmontaEmpRev(filtroGer.codigoFilial, out empresa, out revenda);

            DateTime dataInicial = filtroGer.dataInicio;
            DateTime dataFinal = filtroGer.dataFim;
            string EmpRev = filtroGer.empresaRevenda;

            // An empty company/revenda string means no company or revenda condition is added to
            // the WHERE clause below.
            bool empresaRevendaNull = EmpRev == "";

            // Options are looked up per branch, route and user. When nothing is stored, a new
            // FiltrosPecasGrupo supplies its own default values, so none of the reads below go
            // through null.
            FiltrosPecasGrupo def = new GerDefault().ObterDefault<FiltrosPecasGrupo>(filtroGer.codigoFilial, rota, filtroGer.codigoUsuario, 0);
            if (def == null)
            {
                def = new FiltrosPecasGrupo();
            }

            // Every query and loop option is copied out here once; the rest of the method reads
            // these locals only and never goes back to the settings object.
            bool selNaoSubtrairFranquiaDescontos = def.naoSubtrairValorFranquiaDosItens;
            bool considerarFretePorContaDestinatario = def.considerarFretePorContaDestinatario;
            bool considerarFretePorContaEmitente = def.considerarFretePorContaEmitente;
            int selConsiderarRevenda = def.considerarRevenda;
            string selTelaTransVenda = def.transacoesDevolucaoVenda;
            bool ignorarVendasInternas = def.ignorarVendasInternas;

            string departamentos = def.departamentos;
            bool considerarICMSImpostosCustoEncargos = def.considerarICMSImpostos;
            bool considerarValorIpiImpostosCustoEncargos = def.considerarValorIpiImpostos;
            bool considerarIPI_ICMS_ST = def.considerarIPI_ICMS_ST_ValorVenda;
            int optionTotalizarDevolucoes = def.totalizarDevolucoes;
            int opcoesDeCusto = def.opcoesDeCusto;

            // The returned name picks the SQL dialect: "ORACLE" adds a cast on GRUPO, "DB2" gets a
            // LATERAL join for the description, and any other value gets the correlated subquery
            // form.
            string Banco = Conexao.BancoDados();

            string sql;

            // Working table that collects one row per group and brand. Later Select filters, Find
            // calls and the final mapping all address it by these column names, so a rename has to
            // be carried through every one of them.
            DataTable rec = new DataTable("PECAS_VENDAS_GRUPO");

            rec.Columns.Add("GRUPO", typeof(int));
            rec.Columns.Add("DES_GRUPO", typeof(string));
            // Sort text kept apart from the shown description, so special rows can be pushed to
            // the end: "ZZZZZZ0" for the sub-total, "ZZZZZZ1" for pooled returns and "ZZZZZZ2" for
            // the total.
            rec.Columns.Add("DES_GRUPO_ORD", typeof(string));
            rec.Columns.Add("VENDA_DIA", typeof(float));
            rec.Columns.Add("CUSTO_DIA", typeof(float));
            rec.Columns.Add("CUSTO_REPOSICAO_DIA", typeof(float));
            rec.Columns.Add("IMPOSTOS_DIA", typeof(float));
            rec.Columns.Add("VENDA_MES", typeof(float));
            rec.Columns.Add("CUSTO_MES", typeof(float));
            rec.Columns.Add("CUSTO_REPOSICAO_MES", typeof(float));
            rec.Columns.Add("IMPOSTOS_MES", typeof(float));
            rec.Columns.Add("VENDA_MA", typeof(float));
            rec.Columns.Add("CUSTO_MA", typeof(float));
            rec.Columns.Add("IMPOSTOS_MA", typeof(float));
            rec.Columns.Add("RENTABILIDADE_MES", typeof(float));
            rec.Columns.Add("RENTABILIDADE_MES_PER", typeof(float));
            rec.Columns.Add("RENTABILIDADE_MES_ANT", typeof(float));
            rec.Columns.Add("RENTABILIDADE_MES_ANT_PER", typeof(float));
            rec.Columns.Add("FRETE_DIA", typeof(float));
            rec.Columns.Add("FRETE_MES", typeof(float));
            rec.Columns.Add("FRETE_MA", typeof(float));
            rec.Columns.Add("FRETE_PF_DIA", typeof(float));
            rec.Columns.Add("FRETE_PF_MES", typeof(float));
            rec.Columns.Add("FRETE_PF_MA", typeof(float));
            rec.Columns.Add("MARCA", typeof(string));
            rec.Columns.Add("DESPESA_RENT_DIA", typeof(float));
            rec.Columns.Add("DESPESA_RENT_MES", typeof(float));
            rec.Columns.Add("DESPESA_RENT_MA", typeof(float));
            rec.Columns.Add("RENTAB_MES", typeof(float));
            rec.Columns.Add("RENTAB_MES_PER", typeof(float));
            rec.Columns.Add("RENTAB_MA", typeof(float));
            rec.Columns.Add("RENTAB_MA_PER", typeof(float));
            // Line category label: "1 - VENDAS" for group rows, "2 - DEVOLUÇÕES" for pooled
            // returns, and "SUB-TOTAL" or "TOTAL" for the summary rows.
            rec.Columns.Add("_ORDEMLINHA", typeof(string));
            rec.Columns.Add("VALOR_VENDA", typeof(float));

            rec.Columns.Add("VAL_DEVERIA", typeof(float));

            rec.Columns.Add("PRECO_PUBLICO", typeof(float));
            rec.Columns.Add("RENTABILIDADE_MES_CR", typeof(float));
            rec.Columns.Add("RENTABILIDADE_MES_CR_PER", typeof(float));
            rec.Columns.Add("CUSTO_FIN", typeof(float));

            // Sign applied to cost, tax, expense and sale amounts: +1 for sales and -1 for entry
            // (return) rows. The loop resets it on every row.
            int sinal = 1;

            // The first column of the first returned row is read directly, so a parameter row must
            // exist for this company and revenda. Its text is placed as-is inside an IN list
            // further down.
            string transVendasPecas = new FuncoesGerais().BuscaParametros(new[] { "TRANSACOES_VENDA_PECAS" }, "EIS_PARAMETRO", new[] { "EMPRESA = " + empresa + " and REVENDA = " + revenda}).Tables[0].Rows[0][0].ToString();

            sql = " select ";

            // Only Oracle gets the cast to number(3); the other databases select GRUPO unchanged.
            if (Banco == "ORACLE")
                sql += " cast(PIE.GRUPO as number(3)) GRUPO, ";
            else
                sql += " PIE.GRUPO,    ";


            string desconto;

            // With the franchise flag set, the franchise part is taken off the discount before the
            // discount is subtracted from the item total. Example: total 1000, discount 100,
            // franchise 30 gives 1000 - 70 = 930; without the flag it gives 900.
            if (selNaoSubtrairFranquiaDescontos)
                desconto = " sum(coalesce(fmi.val_desconto,0) - coalesce(fmi.val_desconto_franquia,0)) ";
            else
                desconto = " sum(Coalesce(fmi.val_desconto,0)) ";

            string frete;

            // Freight is summed only when at least one freight-responsibility option is on;
            // otherwise the literal 0 makes VAL_FRETE zero, so freight then adds nothing to the
            // sale value in the loop.
            if (considerarFretePorContaDestinatario || considerarFretePorContaEmitente)
                frete = " FMI.VAL_FRETE";
            else
                frete = " 0";

            // Both branches return the same grouped measures; they differ in how the group
            // description is fetched and in which extra tax columns are selected.
            if (Banco != "DB2")
            {
                // The description comes from a correlated subquery on PEC_GRUPO by group and
                // brand, wrapped in max so it can sit in a grouped select. Only invoice headers
                // with STATUS 'F' are read.
                sql += "   FMC.DTA_ENTRADA_SAIDA,         TT.TIPO,           PIE.MARCA,         max((SELECT DES_GRUPO FROM PEC_GRUPO                    WHERE PIE.GRUPO = GRUPO                            AND   PIE.MARCA = MARCA)) DES_GRUPO,          sum(FMI.VAL_FRETE_PF) VAL_FRETE_PF,         (sum(FMI.VAL_TOTAL_REAL_ITEM) - " + desconto + ") VALOR_VENDA,         sum(" + frete + ") VAL_FRETE,         sum(FMI.VAL_CUSTO_MEDIO) CUSTO,         sum(FMI.VAL_CUSTO_REPOSICAO) CUSTO_REPOSICAO,         sum(FMI.VAL_ICMS) VAL_ICMS,         sum(FMI.VAL_PIS)  VAL_PIS,         sum(FMI.VAL_COFINS) VAL_COFINS,         sum(FMI.VAL_DESPESA_RENTABILIDADE) VAL_DESPESA_RENTABILIDADE, sum(FMI.VAL_DEVERIA) VAL_DEVERIA         ,PIE.ITEM_ESTOQUE, FMC.DEPARTAMENTO, Sum(PIE.PRECO_PUBLICO_ATUAL) PRECO_PUBLICO,         sum(FMI.VAL_ICMS_RETIDO) VAL_ICMS_RETIDO,         sum(FMI.VAL_IPI) VAL_IPI  from FAT_MOVIMENTO_ITEM FMI,       FAT_MOVIMENTO_CAPA FMC,        PEC_ITEM_ESTOQUE PIE,        FAT_TIPO_TRANSACAO TT  where FMC.EMPRESA = FMI.EMPRESA    and FMC.REVENDA = FMI.REVENDA    and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL    and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL    and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO    and FMC.CONTADOR = FMI.CONTADOR    and FMI.EMPRESA = PIE.EMPRESA    and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE    and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO    and FMC.STATUS = 'F'";
            }
            else
            {
                // On DB2 the description comes from a LATERAL derived table joined per item, and
                // max picks one value per group key.
                sql += "   FMC.DTA_ENTRADA_SAIDA,         TT.TIPO,           PIE.MARCA,         max(PGR.DESCRICAO) DES_GRUPO,          sum(FMI.VAL_FRETE_PF) VAL_FRETE_PF,         (sum(FMI.VAL_TOTAL_REAL_ITEM) -  " + desconto + ") VALOR_VENDA,         sum(FMI.VAL_FRETE) VAL_FRETE,         sum(FMI.VAL_CUSTO_MEDIO) CUSTO,         sum(FMI.VAL_CUSTO_REPOSICAO) CUSTO_REPOSICAO,         sum(FMI.VAL_ICMS) VAL_ICMS,         sum(FMI.VAL_PIS)  VAL_PIS,         sum(FMI.VAL_COFINS) VAL_COFINS,         sum(FMI.VAL_DESPESA_RENTABILIDADE) VAL_DESPESA_RENTABILIDADE, sum(FMI.VAL_DEVERIA) VAL_DEVERIA          ,PIE.ITEM_ESTOQUE, FMC.DEPARTAMENTO, Sum(PIE.PRECO_PUBLICO_ATUAL) PRECO_PUBLICO  from FAT_MOVIMENTO_ITEM FMI,       FAT_MOVIMENTO_CAPA FMC,        PEC_ITEM_ESTOQUE PIE,        FAT_TIPO_TRANSACAO TT,  LATERAL (SELECT DES_GRUPO AS DESCRICAO                FROM PEC_GRUPO             WHERE PIE.GRUPO = GRUPO                            AND   PIE.MARCA = MARCA) AS PGR where FMC.EMPRESA = FMI.EMPRESA    and FMC.REVENDA = FMI.REVENDA    and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL    and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL    and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO    and FMC.CONTADOR = FMI.CONTADOR    and FMI.EMPRESA = PIE.EMPRESA    and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE    and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO    and FMC.STATUS = 'F'";
            }

            if (EmpRev != "" && !empresaRevendaNull)
            {
                // A nonzero considerarRevenda filters on the origin company and revenda columns of
                // the invoice header instead of its own company and revenda.
                if (selConsiderarRevenda != 0)
                    sql += "   and ( " + GeralUtils.SQLEmpresaRevenda(EmpRev, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                else
                    sql += " and (" + GeralUtils.SQLEmpresaRevenda(EmpRev, "FMC.EMPRESA", "FMC.REVENDA", 2) + ")";
            }

            // When the parameter holds more than one character, every entry row still passes,
            // while output rows pass only if their transaction code is in the configured sales
            // list.
            if (transVendasPecas.Length > 1)
            {
                sql += " and ((TT.TIPO = 'E') or (TT.TIPO_TRANSACAO in (" + transVendasPecas + "))) ";
            }

            // Items that have an industrialization type are left out of the report.
            sql += " and PIE.TIPO_INDUSTRIALIZACAO is null";

            // Without configured return transactions, returns are entries of subtype 'D'. With
            // them, the listed transaction codes replace that rule. In both cases, skipping
            // internal sales keeps only output subtype 'N'; otherwise subtype 'I' is allowed too.
            if (selTelaTransVenda.Length < 1)
            {
                if (ignorarVendasInternas)
                {
                    sql += "   and ((TT.TIPO = 'S'    and  TT.SUBTIPO_TRANSACAO = 'N')        or        (TT.TIPO = 'E'         and TT.SUBTIPO_TRANSACAO = 'D')) ";
                }
                else
                {
                    sql += "   and ((TT.TIPO = 'S'    and  TT.SUBTIPO_TRANSACAO in ('N','I'))        or        (TT.TIPO = 'E'         and TT.SUBTIPO_TRANSACAO = 'D')) ";
                }
            }
            else if (ignorarVendasInternas)
            {
                sql += "   and ((TT.TIPO = 'S'    and  TT.SUBTIPO_TRANSACAO = 'N')         or         (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(selTelaTransVenda) + ")))";
            }
            else
            {
                sql += "   and ((TT.TIPO = 'S'    and  TT.SUBTIPO_TRANSACAO in ('N','I'))         or         (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(selTelaTransVenda) + ")))";
            }

            // Department codes are normalized by ListaDepartamentos before they are put into the
            // IN list.
            if (!string.IsNullOrEmpty(departamentos))
            {
                sql += " and FMC.DEPARTAMENTO in (" + ListaDepartamentos(departamentos) + ")";
            }

            // The date range starts one month before the start date, so prior-period rows come
            // back in the same result set. Grouping per item, department, date and transaction
            // type keeps each item separate, so its cost percentage can be looked up; ORDER BY 1
            // sorts by group.
            sql += " and   DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicial.AddMonths(-1), Banco) + " and " + CNPUtils.DataPSql(dataFinal, Banco) + " group by PIE.GRUPO, PIE.MARCA, FMC.DTA_ENTRADA_SAIDA, TT.TIPO , PIE.ITEM_ESTOQUE, FMC.DEPARTAMENTO ORDER  BY 1";

            // Runs the assembled statement and takes the first result table; all later work is
            // done in memory on it.
            DataTable tbAux = Conexao.GetInstance().GetData(sql).Tables[0];

            // Report-wide running sums, one per measure and bucket (Dia, Mes, MA). They are
            // updated beside the per-row columns and later fill the sub-total and total rows.
            double varCustoDia = 0;
            double varCustoReposicaoDia = 0;
            double varImpostoDia = 0;

            double varCustoMes = 0;
            double varCustoReposicaoMes = 0;
            double varImpostoMes = 0;

            double varCustoMA = 0;
            double varImpostoMA = 0;

            double varVendaBrutaDia = 0;
            double varVendaBrutaMes = 0;
            double varVendaBrutaMA = 0;

            double varFreteDia = 0;
            double varFreteMes = 0;
            double varFreteMA = 0;

            double varFretePFDia = 0;
            double varFretePFMes = 0;
            double varFretePFMA = 0;

            double varDespesaRentabilidadeDia = 0;
            double varDespesaRentabilidadeMes = 0;
            double varDespesaRentabilidadeMA = 0;

            // Shared working row: it points at the matched or new table row for the current item,
            // and after the loop it is reused for the summary rows.
            DataRow dr = null;

            // One Rentabilidade instance serves every cost-percentage lookup in the loop.
            Rentabilidade rentabilidade = new Rentabilidade();

            foreach (DataRow item in tbAux.Rows)
            {
                DateTime dataSaida = item["DTA_ENTRADA_SAIDA"].ToString().ToDateTime();

                int grupo = item["GRUPO"].ToString().ToInt();

                string marcaItemGrupo = item["MARCA"].ToString();

                double valorVenda = item["VALOR_VENDA"].ToString().ToFloat();
                // The ST ICMS and IPI amounts are added to the sale value only when the option
                // says they belong to it.
                if (considerarIPI_ICMS_ST)
                {
                    valorVenda += item["VAL_ICMS_RETIDO"].ToString().ToFloat() + item["VAL_IPI"].ToString().ToFloat();
                }

                double valDeveria = item["VAL_DEVERIA"].ToString().ToFloat();

                double precoPublico = item["PRECO_PUBLICO"].ToString().ToFloat();
                // Freight is folded into the sale value here. VAL_FRETE is also tracked on its
                // own, so the RENTAB figures subtract it back out later.
                valorVenda += item["VAL_FRETE"].ToString().ToFloat();

                double valorFrete = item["VAL_FRETE"].ToString().ToFloat();
                double valorFretePF = item["VAL_FRETE_PF"].ToString().ToFloat();
                // Taxes counted against the sale always include PIS and COFINS; ICMS and IPI are
                // added per option. Example: PIS 10, COFINS 45, ICMS 120 with the ICMS option on
                // gives 175.
                double custoSelecionado = item["VAL_PIS"].ToString().ToFloat();
                custoSelecionado += item["VAL_COFINS"].ToString().ToFloat();
                double despesaRentabilidade = item["VAL_DESPESA_RENTABILIDADE"].ToString().ToFloat();
                double custoReposicao = item["CUSTO_REPOSICAO"].ToString().ToFloat();
                if (considerarICMSImpostosCustoEncargos)
                {
                    custoSelecionado += item["VAL_ICMS"].ToString().ToFloat();
                }

                if (considerarValorIpiImpostosCustoEncargos)
                {
                    custoSelecionado += item["VAL_IPI"].ToString().ToFloat();
                }

                sinal = 1;

               
                // Entry rows are returns: the brand becomes "DEV", the sign turns negative and
                // both freight values are negated right here, so the bucket code below adds
                // freight without multiplying it by the sign again.
                if (item["TIPO"].ToString() == "E")
                {
                    marcaItemGrupo = "DEV";

                    // Option 0 pools every return into group 998. Any other value keeps the item's
                    // own group, so each group gets a separate "DEV" row beside its sales row.
                    if (optionTotalizarDevolucoes == 0)
                    {
                        grupo = 998;
                    }
                    else
                    {
                        grupo = item["GRUPO"].ToString().ToInt();
                    }

                    sinal = -1;

                    valorFrete *= -1;
                    valorFretePF *= -1;
                }

                // Looks up the existing table row for this group and brand. A match is accumulated
                // into; otherwise a new row is built and added.
                var filter = rec.Select("GRUPO = " + grupo + " AND MARCA = '" + marcaItemGrupo + "'");

                if (filter.Length != 0)
                {
                    dr = filter[0];
                }
                else
                {
                    dr = null;
                }

                if (dr != null)
                {
                    // End-date bucket. The test is exact DateTime equality, so a time part on
                    // either value stops a match. Such rows also fall into the period bucket
                    // below.
                    if (dataSaida == dataFinal)
                    {
                        // These three columns are summed without the sign, unlike the bucketed
                        // sale and cost columns.
                        dr["VALOR_VENDA"] = dr["VALOR_VENDA"].ToString().ToFloat() + valorVenda;
                        dr["PRECO_PUBLICO"] = dr["PRECO_PUBLICO"].ToString().ToFloat() + precoPublico;
                        dr["VAL_DEVERIA"] = dr["VAL_DEVERIA"].ToString().ToFloat() + valDeveria;

                        dr["VENDA_DIA"] = dr["VENDA_DIA"].ToString().ToFloat() + valorVenda * sinal;

                        dr["FRETE_DIA"] = dr["FRETE_DIA"].ToString().ToFloat() + valorFrete;
                        dr["FRETE_PF_DIA"] = dr["FRETE_PF_DIA"].ToString().ToFloat() + valorFretePF;
                        string Chave;

                        // Month key for the cost lookup: the year zero-padded to four digits
                        // followed by the month zero-padded to two.
                        Chave = dataSaida.Year.ToString().PadLeft(4, '0') + dataSaida.Month.ToString().PadLeft(2, '0');

                        double CustoRentabilidade = 0;
                        // Only cost option 1 asks Rentabilidade for a cost percentage per item,
                        // department and month; any other option leaves the plain average cost.
                        if (opcoesDeCusto == 1)
                        {
                            CustoRentabilidade = rentabilidade.CalculaCustoRentabilidades(item["ITEM_ESTOQUE"].ToString().ToInt(), item["DEPARTAMENTO"].ToString().ToInt(), Chave, empresa, revenda);
                        }

                        // Turns a positive percentage into a multiplier, for example 12.5 becomes
                        // 1.125. A zero or negative result stays 0, which the next test reads as
                        // "use plain cost".
                        if (CustoRentabilidade > 0)
                        {
                            CustoRentabilidade = CustoRentabilidade / 100 + 1;
                        }

                        if (CustoRentabilidade > 0)
                        {
                            dr["CUSTO_DIA"] = dr["CUSTO_DIA"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                        }
                        else
                        {
                            dr["CUSTO_DIA"] = dr["CUSTO_DIA"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal;
                        }

                        dr["CUSTO_REPOSICAO_DIA"] = dr["CUSTO_REPOSICAO_DIA"].ToString().ToFloat() + item["CUSTO_REPOSICAO"].ToString().ToFloat() * sinal;
                        dr["IMPOSTOS_DIA"] = dr["IMPOSTOS_DIA"].ToString().ToFloat() + custoSelecionado * sinal;

                        dr["DESPESA_RENT_DIA"] = dr["DESPESA_RENT_DIA"].ToString().ToFloat() + despesaRentabilidade * sinal;

                        varFreteDia += valorFrete;
                        varFretePFDia += valorFretePF;

                        // && binds tighter than ||, so this reads (option 0 and not group 998) or
                        // option 1. With pooled returns, the 998 row stays out of the running sums
                        // and is subtracted when the total row is built.
                        if (optionTotalizarDevolucoes == 0 && grupo != 998 || optionTotalizarDevolucoes == 1)
                        {
                            varVendaBrutaDia += valorVenda * sinal;

                            if (CustoRentabilidade > 0)
                            {
                                varCustoDia += item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                            }
                            else
                            {
                                varCustoDia += item["CUSTO"].ToString().ToFloat() * sinal;
                            }

                            varImpostoDia += custoSelecionado * sinal;
                            varDespesaRentabilidadeDia += despesaRentabilidade * sinal;
                            varCustoReposicaoDia += custoReposicao * sinal;
                        }
                    }

                    // Period bucket: inclusive on both ends. Any fetched row outside it goes to
                    // the prior-period (MA) bucket, which in practice means the extra month
                    // fetched before the start date.
                    if (dataSaida >= dataInicial && dataSaida <= dataFinal)
                    {
                        dr["VENDA_MES"] = dr["VENDA_MES"].ToString().ToFloat() + valorVenda * sinal;
                        dr["FRETE_MES"] = dr["FRETE_MES"].ToString().ToFloat() + valorFrete;
                        dr["FRETE_PF_MES"] = dr["FRETE_PF_MES"].ToString().ToFloat() + valorFretePF;

                        string Chave;

                        Chave = dataSaida.Year.ToString().PadLeft(4, '0') + dataSaida.Month.ToString().PadLeft(2, '0');

                        double CustoRentabilidade = 0;
                        if (opcoesDeCusto == 1)
                        {
                            CustoRentabilidade = rentabilidade.CalculaCustoRentabilidades(item["ITEM_ESTOQUE"].ToString().ToInt(), item["DEPARTAMENTO"].ToString().ToInt(), Chave, empresa, revenda);
                        }

                        if (CustoRentabilidade > 0)
                        {
                            CustoRentabilidade = CustoRentabilidade / 100 + 1;
                        }

                        if (CustoRentabilidade > 0)
                        {
                            dr["CUSTO_MES"] = dr["CUSTO_MES"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                        }
                        else
                        {
                            dr["CUSTO_MES"] = dr["CUSTO_MES"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal;
                        }

                        dr["CUSTO_REPOSICAO_MES"] = dr["CUSTO_REPOSICAO_MES"].ToString().ToFloat() + item["CUSTO_REPOSICAO"].ToString().ToFloat() * sinal;
                        dr["IMPOSTOS_MES"] = dr["IMPOSTOS_MES"].ToString().ToFloat() + custoSelecionado * sinal;

                        dr["DESPESA_RENT_MES"] = dr["DESPESA_RENT_MES"].ToString().ToFloat() + despesaRentabilidade * sinal;

                        varFreteMes += valorFrete;
                        varFretePFMes += valorFretePF;

                        if (optionTotalizarDevolucoes == 0 && grupo != 998 || optionTotalizarDevolucoes == 1)
                        {
                            varVendaBrutaMes += valorVenda * sinal;

                            if (CustoRentabilidade > 0)
                            {
                                varCustoMes += item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                            }
                            else
                            {
                                varCustoMes += item["CUSTO"].ToString().ToFloat() * sinal;
                            }

                            varImpostoMes += custoSelecionado * sinal;

                            varDespesaRentabilidadeMes += despesaRentabilidade * sinal;
                            varCustoReposicaoMes += custoReposicao * sinal;
                        }
                    }
                    else
                    {
                        // Prior-period bucket: it has no replacement-cost column, so replacement
                        // cost is only kept for the day and period.
                        dr["VENDA_MA"] = dr["VENDA_MA"].ToString().ToFloat() + valorVenda * sinal;
                        dr["FRETE_MA"] = dr["FRETE_MA"].ToString().ToFloat() + valorFrete;
                        dr["FRETE_PF_MA"] = dr["FRETE_PF_MA"].ToString().ToFloat() + valorFretePF;

                        string Chave;

                        Chave = dataSaida.Year.ToString().PadLeft(4, '0') + dataSaida.Month.ToString().PadLeft(2, '0');

                        double CustoRentabilidade = 0;
                        if (opcoesDeCusto == 1)
                        {
                            CustoRentabilidade = rentabilidade.CalculaCustoRentabilidades(item["ITEM_ESTOQUE"].ToString().ToInt(), item["DEPARTAMENTO"].ToString().ToInt(), Chave, empresa, revenda);
                        }

                        if (CustoRentabilidade > 0)
                        {
                            CustoRentabilidade = CustoRentabilidade / 100 + 1;
                        }

                        if (CustoRentabilidade > 0)
                        {
                            dr["CUSTO_MA"] = dr["CUSTO_MA"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                        }
                        else
                        {
                            dr["CUSTO_MA"] = dr["CUSTO_MA"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal;
                        }

                        dr["IMPOSTOS_MA"] = dr["IMPOSTOS_MA"].ToString().ToFloat() + custoSelecionado * sinal;

                        dr["DESPESA_RENT_MA"] = dr["DESPESA_RENT_MA"].ToString().ToFloat() + despesaRentabilidade * sinal;

                        varFreteMA += valorFrete;
                        varFretePFMA += valorFretePF;

                        if (optionTotalizarDevolucoes == 0 && grupo != 998 || optionTotalizarDevolucoes == 1)
                        {
                            varVendaBrutaMA += valorVenda * sinal;

                            if (CustoRentabilidade > 0)
                            {
                                varCustoMA += item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                            }
                            else
                            {
                                varCustoMA += item["CUSTO"].ToString().ToFloat() * sinal;
                            }

                            varImpostoMA += custoSelecionado * sinal;

                            varDespesaRentabilidadeMA += despesaRentabilidade * sinal;
                        }
                    }

                    // Cleared so the next iteration starts without a stale row reference.
                    dr = null;
                }
                else
                {
                    // First sighting of this group and brand: a new row is built, seeded from this
                    // item and added only after every bucket is set.
                    dr = rec.NewRow();
                    dr["GRUPO"] = grupo;
                    dr["MARCA"] = marcaItemGrupo;

                    // Pooled returns get fixed labels and the "ZZZZZZ1" sort text, which places
                    // them after the ordinary groups.
                    if (grupo == 998)
                    {
                        dr["_ORDEMLINHA"] = "2 - DEVOLUÇÕES";
                        dr["DES_GRUPO"] = "DEVOLUÇÕES";
                        dr["DES_GRUPO_ORD"] = "ZZZZZZ1";
                    }
                    else
                    {
                        dr["_ORDEMLINHA"] = "1 - VENDAS";
                        // Returns kept in their own group reuse the group description with " DEV "
                        // added to the shown text and "ZZZ " added to the sort text, so they sort
                        // right after that group's sales row.
                        if (marcaItemGrupo != "DEV")
                        {
                            dr["DES_GRUPO"] = item["DES_GRUPO"].ToString();
                            dr["DES_GRUPO_ORD"] = item["DES_GRUPO"].ToString();
                        }
                        else
                        {
                            dr["DES_GRUPO"] = item["DES_GRUPO"].ToString() + " DEV ";
                            dr["DES_GRUPO_ORD"] = item["DES_GRUPO"].ToString() + "ZZZ ";
                        }
                    }

                    // The unsigned columns are set from this item whatever its date, so they are
                    // not limited to one bucket.
                    dr["VALOR_VENDA"] = valorVenda;
                    dr["PRECO_PUBLICO"] = precoPublico;
                    dr["VAL_DEVERIA"] = valDeveria;

                    if (dataSaida == dataFinal)
                    {
                        // New-row day values are set directly from this item and multiplied by the
                        // sign.
                        dr["VENDA_DIA"] = valorVenda * sinal;
                        dr["FRETE_DIA"] = valorFrete * sinal;
                        dr["FRETE_PF_DIA"] = valorFretePF * sinal;

                        string Chave;

                        Chave = dataSaida.Year.ToString().PadLeft(4, '0') + dataSaida.Month.ToString().PadLeft(2, '0');

                        double CustoRentabilidade = 0;
                        if (opcoesDeCusto == 1)
                        {
                            CustoRentabilidade = rentabilidade.CalculaCustoRentabilidades(item["ITEM_ESTOQUE"].ToString().ToInt(), item["DEPARTAMENTO"].ToString().ToInt(), Chave, empresa, revenda);
                        }

                        if (CustoRentabilidade > 0)
                        {
                            CustoRentabilidade = CustoRentabilidade / 100 + 1;
                        }

                        if (CustoRentabilidade > 0)
                        {
                            dr["CUSTO_DIA"] = dr["CUSTO_DIA"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                        }
                        else
                        {
                            dr["CUSTO_DIA"] = item["CUSTO"].ToString().ToFloat() * sinal;
                        }

                        dr["CUSTO_REPOSICAO_DIA"] = item["CUSTO_REPOSICAO"].ToString().ToFloat() * sinal;

                        dr["IMPOSTOS_DIA"] = custoSelecionado * sinal;
                        dr["DESPESA_RENT_DIA"] = despesaRentabilidade * sinal;

                        varFreteDia = (varFreteDia + valorFrete) * sinal;
                        varFretePFDia = (varFretePFDia + valorFretePF) * sinal;

                        if (optionTotalizarDevolucoes == 0 && grupo != 998 || optionTotalizarDevolucoes == 1)
                        {
                            varVendaBrutaDia += valorVenda * sinal;

                            if (CustoRentabilidade > 0)
                            {
                                varCustoDia += item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                            }
                            else
                            {
                                varCustoDia += item["CUSTO"].ToString().ToFloat() * sinal;
                            }
                            varImpostoDia += custoSelecionado * sinal;
                            varDespesaRentabilidadeDia += despesaRentabilidade * sinal;
                        }
                    }

                    // Same inclusive period test as for existing rows; rows outside it start the
                    // row's prior-period values.
                    if (dataSaida >= dataInicial && dataSaida <= dataFinal)
                    {
                        dr["VENDA_MES"] = valorVenda * sinal;
                        dr["FRETE_MES"] = valorFrete * sinal;
                        dr["FRETE_PF_MES"] = valorFretePF * sinal;

                        string Chave;

                        Chave = dataSaida.Year.ToString().PadLeft(4, '0') + dataSaida.Month.ToString().PadLeft(2, '0');

                        double CustoRentabilidade = 0;
                        if (opcoesDeCusto == 1)
                        {
                            CustoRentabilidade = rentabilidade.CalculaCustoRentabilidades(item["ITEM_ESTOQUE"].ToString().ToInt(), item["DEPARTAMENTO"].ToString().ToInt(), Chave, empresa, revenda);
                        }

                        if (CustoRentabilidade > 0)
                        {
                            CustoRentabilidade = CustoRentabilidade / 100 + 1;
                        }

                        if (CustoRentabilidade > 0)
                        {
                            dr["CUSTO_MES"] = dr["CUSTO_MES"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;                        }
                        else
                        {
                            dr["CUSTO_MES"] = item["CUSTO"].ToString().ToFloat() * sinal;
                        }

                        dr["CUSTO_REPOSICAO_MES"] = item["CUSTO_REPOSICAO"].ToString().ToFloat() * sinal;

                        dr["IMPOSTOS_MES"] = custoSelecionado * sinal;

                        dr["DESPESA_RENT_MES"] = despesaRentabilidade * sinal;

                        varFreteMes = (varFreteMes + valorFrete) * sinal;
                        varFretePFMes = (varFretePFMes + valorFretePF) * sinal;

                        if (optionTotalizarDevolucoes == 0 && grupo != 998 || optionTotalizarDevolucoes == 1)
                        {
                            varVendaBrutaMes += valorVenda * sinal;

                            if (CustoRentabilidade > 0)
                            {
                                varCustoMes += item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                            }
                            else
                            {
                                varCustoMes += item["CUSTO"].ToString().ToFloat() * sinal;
                            }

                            // On first sighting, the period replacement cost sum is taken from the
                            // row column, not from the custoReposicao local; both hold the same
                            // value.
                            varCustoReposicaoMes += item["CUSTO_REPOSICAO"].ToString().ToFloat() * sinal;
                            varImpostoMes += custoSelecionado * sinal;

                            varDespesaRentabilidadeMes += despesaRentabilidade * sinal;
                        }
                    }
                    else
                    {
                        dr["VENDA_MA"] = valorVenda * sinal;
                        dr["FRETE_MA"] = valorFrete * sinal;
                        dr["FRETE_PF_MA"] = valorFretePF * sinal;

                        double CustoRentabilidade = 0;

                        string Chave;

                        Chave = dataSaida.Year.ToString().PadLeft(4, '0') + dataSaida.Month.ToString().PadLeft(2, '0');

                        if (opcoesDeCusto == 1)
                        {
                            CustoRentabilidade = rentabilidade.CalculaCustoRentabilidades(item["ITEM_ESTOQUE"].ToString().ToInt(), item["DEPARTAMENTO"].ToString().ToInt(), Chave, empresa, revenda);
                        }

                        if (CustoRentabilidade > 0)
                        {
                            CustoRentabilidade = CustoRentabilidade / 100 + 1;
                        }

                        if (CustoRentabilidade > 0)
                        {
                            dr["CUSTO_MA"] = dr["CUSTO_MA"].ToString().ToFloat() + item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                        }
                        else
                        {
                            dr["CUSTO_MA"] = item["CUSTO"].ToString().ToFloat() * sinal;
                        }

                        dr["IMPOSTOS_MA"] = custoSelecionado * sinal;

                        dr["DESPESA_RENT_MA"] = despesaRentabilidade * sinal;

                        varFreteMA = (varFreteMA + valorFrete) * sinal;
                        varFretePFMA = (varFretePFMA + valorFretePF) * sinal;

                        if (optionTotalizarDevolucoes == 0 && grupo != 998 || optionTotalizarDevolucoes == 1)
                        {
                            varVendaBrutaMA += valorVenda * sinal;

                            if (CustoRentabilidade > 0)
                            {
                                varCustoMA += item["CUSTO"].ToString().ToFloat() * sinal * CustoRentabilidade;
                            }
                            else
                            {
                                varCustoMA += item["CUSTO"].ToString().ToFloat() * sinal;
                            }

                            varImpostoMA += custoSelecionado * sinal;
                            varDespesaRentabilidadeMA += despesaRentabilidade * sinal;
                        }
                    }

                    // The row joins the table only now, so later items with the same group and
                    // brand find it through Select.
                    rec.Rows.Add(dr);
                }
            }

            // Sub-total row, group 997, built from the running sums of every counted row. It is
            // kept only while the profit figures are derived and is deleted before mapping.
            dr = rec.NewRow();
            dr["_ORDEMLINHA"] = "SUB-TOTAL";
            dr["GRUPO"] = 997;
            dr["DES_GRUPO"] = "SUB-TOTAL";
            dr["DES_GRUPO_ORD"] = "ZZZZZZ0";
            dr["VENDA_DIA"] = varVendaBrutaDia;
            dr["CUSTO_DIA"] = varCustoDia;
            dr["CUSTO_REPOSICAO_DIA"] = varCustoReposicaoDia;
            dr["FRETE_DIA"] = varFreteDia;
            dr["FRETE_PF_DIA"] = varFretePFDia;
            dr["IMPOSTOS_DIA"] = varImpostoDia;
            dr["VENDA_MES"] = varVendaBrutaMes;
            dr["CUSTO_MES"] = varCustoMes;
            dr["CUSTO_REPOSICAO_MES"] = varCustoReposicaoMes;
            dr["FRETE_MES"] = varFreteMes;
            dr["FRETE_PF_MES"] = varFretePFMes;
            dr["IMPOSTOS_MES"] = varImpostoMes;
            dr["VENDA_MA"] = varVendaBrutaMA;
            dr["CUSTO_MA"] = varCustoMA;
            dr["FRETE_MA"] = varFreteMA;
            dr["FRETE_PF_MA"] = varFretePFMA;
            dr["IMPOSTOS_MA"] = varImpostoMA;
            dr["DESPESA_RENT_DIA"] = varDespesaRentabilidadeDia;
            dr["DESPESA_RENT_MES"] = varDespesaRentabilidadeMes;
            dr["DESPESA_RENT_MA"] = varDespesaRentabilidadeMA;
            rec.Rows.Add(dr);

            // Return amounts taken from the pooled returns row; they stay 0 when that row is
            // absent, and the total then equals the sub-total.
            double varVendaBrutaDiaDev = 0;
            double varVendaBrutaMesDev = 0;
            double varVendaBrutaMADev = 0;

            double varCustoDiaDev = 0;
            double varCustoReposicaoDiaDev = 0;
            double varCustoMesDev = 0;

            double varCustoReposicaoMesDev = 0;

            double varCustoMADev = 0;


            double varFreteDiaDev = 0;
            double varFreteMesDev = 0;
            double varFreteMADev = 0;

            double varFretePFDiaDev = 0;
            double varFretePFMesDev = 0;
            double varFretePFMADev = 0;

            double varImpostoDiaDev = 0;
            double varImpostoMesDev = 0;
            double varImpostoMADev = 0;

            double varDespesaRentabilidadeDiaDev = 0;
            double varDespesaRentabilidadeMesDev = 0;
            double varDespesaRentabilidadeMADev = 0;

            // Row 998 exists only when returns were pooled (option 0) and at least one entry row
            // came back.
            dr = Find(rec.Rows, "GRUPO", "998");
            if (dr != null)
            {
                varVendaBrutaDiaDev = dr["VENDA_DIA"].ToString().ToFloat() * sinal;
                varVendaBrutaMesDev = dr["VENDA_MES"].ToString().ToFloat() * sinal;
                varVendaBrutaMADev = dr["VENDA_MA"].ToString().ToFloat() * sinal;

                varCustoDiaDev = dr["CUSTO_DIA"].ToString().ToFloat() * sinal;
                varCustoReposicaoDiaDev = dr["CUSTO_REPOSICAO_DIA"].ToString().ToFloat() * sinal;
                varCustoMesDev = dr["CUSTO_MES"].ToString().ToFloat() * sinal;
                varCustoReposicaoMesDev = dr["CUSTO_REPOSICAO_MES"].ToString().ToFloat() * sinal;
                varCustoMADev = dr["CUSTO_MA"].ToString().ToFloat() * sinal;

                varFreteDiaDev = dr["FRETE_DIA"].ToString().ToFloat() * sinal;
                varFreteMesDev = dr["FRETE_MES"].ToString().ToFloat() * sinal;
                varFreteMADev = dr["FRETE_MA"].ToString().ToFloat() * sinal;

                varFretePFDiaDev = dr["FRETE_PF_DIA"].ToString().ToFloat() * sinal;
                varFretePFMesDev = dr["FRETE_PF_MES"].ToString().ToFloat() * sinal;
                varFretePFMADev = dr["FRETE_PF_MA"].ToString().ToFloat() * sinal;

                varImpostoDiaDev = dr["IMPOSTOS_DIA"].ToString().ToFloat() * sinal;
                varImpostoMesDev = dr["IMPOSTOS_MES"].ToString().ToFloat() * sinal;
                varImpostoMADev = dr["IMPOSTOS_MA"].ToString().ToFloat() * sinal;

                varDespesaRentabilidadeDiaDev = dr["DESPESA_RENT_DIA"].ToString().ToFloat() * sinal;
                varDespesaRentabilidadeMesDev = dr["DESPESA_RENT_MES"].ToString().ToFloat() * sinal;
                varDespesaRentabilidadeMADev = dr["DESPESA_RENT_MA"].ToString().ToFloat() * sinal;
            }

            // Total row, group 99999: each sum is the sub-total minus the matching return amount
            // read above. Like the sub-total, it is deleted before mapping.
            dr = rec.NewRow();
            dr["_ORDEMLINHA"] = "TOTAL";
            dr["GRUPO"] = 99999;
            dr["DES_GRUPO"] = "TOTAL";
            dr["DES_GRUPO_ORD"] = "ZZZZZZ2";
            dr["VENDA_DIA"] = varVendaBrutaDia - varVendaBrutaDiaDev;
            dr["VENDA_MES"] = varVendaBrutaMes - varVendaBrutaMesDev;
            dr["VENDA_MA"] = varVendaBrutaMA - varVendaBrutaMADev;

            dr["FRETE_DIA"] = varFreteDia - varFreteDiaDev;
            dr["FRETE_MES"] = varFreteMes - varFreteMesDev;
            dr["FRETE_MA"] = varFreteMA - varFreteMADev;

            dr["FRETE_PF_DIA"] = varFretePFDia - varFretePFDiaDev;
            dr["FRETE_PF_MES"] = varFretePFMes - varFretePFMesDev;
            dr["FRETE_PF_MA"] = varFretePFMA - varFretePFMADev;

            dr["CUSTO_DIA"] = varCustoDia - varCustoDiaDev;
            dr["CUSTO_REPOSICAO_DIA"] = varCustoReposicaoDia - varCustoReposicaoDiaDev;
            dr["IMPOSTOS_DIA"] = varImpostoDia - varImpostoDiaDev;

            dr["CUSTO_MES"] = varCustoMes - varCustoMesDev;
            dr["CUSTO_REPOSICAO_MES"] = varCustoReposicaoMes - varCustoReposicaoMesDev;
            dr["IMPOSTOS_MES"] = varImpostoMes - varImpostoMesDev;

            dr["CUSTO_MA"] = varCustoMA - varCustoMADev;
            dr["IMPOSTOS_MA"] = varImpostoMA - varImpostoMADev;

            dr["DESPESA_RENT_DIA"] = varDespesaRentabilidadeDia - varDespesaRentabilidadeDiaDev;
            dr["DESPESA_RENT_MES"] = varDespesaRentabilidadeMes - varDespesaRentabilidadeMesDev;
            dr["DESPESA_RENT_MA"] = varDespesaRentabilidadeMA - varDespesaRentabilidadeMADev;
            rec.Rows.Add(dr);

            // Derives profit figures for every row that counts under the returns option, including
            // the sub-total and total rows. The pooled returns row is skipped here and handled
            // separately below.
            foreach (DataRow item in rec.Rows)
            {
                if (optionTotalizarDevolucoes == 0 && item["GRUPO"].ToString().ToInt() != 998 || optionTotalizarDevolucoes == 1)
                {
                    // Profit is sale minus taxes, cost and PF freight. Example: sale 1000, taxes
                    // 100, cost 600, PF freight 50 gives 250. The CR variant uses replacement
                    // cost, and RENTAB subtracts freight and profitability expense instead of PF
                    // freight.
                    item["RENTABILIDADE_MES"] = item["VENDA_MES"].ToString().ToFloat() - item["IMPOSTOS_MES"].ToString().ToFloat() - item["CUSTO_MES"].ToString().ToFloat() - item["FRETE_PF_MES"].ToString().ToFloat();
                    item["RENTABILIDADE_MES_CR"] = item["VENDA_MES"].ToString().ToFloat() - item["IMPOSTOS_MES"].ToString().ToFloat() - item["CUSTO_REPOSICAO_MES"].ToString().ToFloat() - item["FRETE_PF_MES"].ToString().ToFloat();
                    item["RENTAB_MES"] = item["VENDA_MES"].ToString().ToFloat() - item["FRETE_MES"].ToString().ToFloat() - item["CUSTO_MES"].ToString().ToFloat() - item["IMPOSTOS_MES"].ToString().ToFloat() - item["DESPESA_RENT_MES"].ToString().ToFloat();
                    // The 0.001 threshold makes zero or negative sales leave the percentages at 0,
                    // which also avoids dividing by zero. Percent example: (1 - (100 + 600 + 50) /
                    // 1000) * 100 = 25.
                    if (item["VENDA_MES"].ToString().ToFloat() > 0.001)
                    {
                        item["RENTABILIDADE_MES_PER"] = (1 - (item["IMPOSTOS_MES"].ToString().ToFloat() + item["CUSTO_MES"].ToString().ToFloat() + item["FRETE_PF_MES"].ToString().ToFloat()) / item["VENDA_MES"].ToString().ToFloat()) * 100;
                        item["RENTABILIDADE_MES_CR_PER"] = (1 - (item["IMPOSTOS_MES"].ToString().ToFloat() + item["CUSTO_REPOSICAO_MES"].ToString().ToFloat() + item["FRETE_PF_MES"].ToString().ToFloat()) / item["VENDA_MES"].ToString().ToFloat()) * 100;
                        // RENTAB percent divides by sale minus freight. Example: sale 1000,
                        // freight 100, cost 600, taxes 100, expense 50 gives (1 - 750 / 900) * 100
                        // ≈ 16.67.
                        item["RENTAB_MES_PER"] = (1 - (item["CUSTO_MES"].ToString().ToFloat() + item["IMPOSTOS_MES"].ToString().ToFloat() + item["DESPESA_RENT_MES"].ToString().ToFloat()) / (item["VENDA_MES"].ToString().ToFloat() - item["FRETE_MES"].ToString().ToFloat())) * 100;
                    }
                    else
                    {
                        item["RENTABILIDADE_MES_PER"] = 0;
                        item["RENTABILIDADE_MES_CR_PER"] = 0;
                        item["RENTAB_MES_PER"] = 0;
                    }

                    // Same formulas for the prior period; there is no replacement-cost profit for
                    // it.
                    item["RENTABILIDADE_MES_ANT"] = item["VENDA_MA"].ToString().ToFloat() - item["IMPOSTOS_MA"].ToString().ToFloat() - item["CUSTO_MA"].ToString().ToFloat() - item["FRETE_PF_MA"].ToString().ToFloat();
                    item["RENTAB_MA"] = item["VENDA_MA"].ToString().ToFloat() - item["FRETE_MA"].ToString().ToFloat() - item["IMPOSTOS_MA"].ToString().ToFloat() - item["CUSTO_MA"].ToString().ToFloat() - item["DESPESA_RENT_MA"].ToString().ToFloat();
                    if (item["VENDA_MA"].ToString().ToFloat() > 0.001)
                    {
                        item["RENTABILIDADE_MES_ANT_PER"] = (1 - (item["IMPOSTOS_MA"].ToString().ToFloat() + item["CUSTO_MA"].ToString().ToFloat() + item["FRETE_PF_MA"].ToString().ToFloat()) / item["VENDA_MA"].ToString().ToFloat()) * 100;
                        item["RENTAB_MA_PER"] = (1 - (item["CUSTO_MA"].ToString().ToFloat() + item["IMPOSTOS_MA"].ToString().ToFloat() + item["DESPESA_RENT_MA"].ToString().ToFloat()) / (item["VENDA_MA"].ToString().ToFloat() - item["FRETE_MA"].ToString().ToFloat())) * 100;
                    }
                    else
                    {
                        item["RENTABILIDADE_MES_ANT_PER"] = 0;
                        item["RENTAB_MA_PER"] = 0;
                    }
                }
            }

            // The pooled returns row gets the same profit amounts, but its percentages are
            // multiplied by -1. Example: sale -200, taxes -20, cost -150, PF freight 0 gives (1 -
            // 170 / 200) * 100 * -1 = -15.
            dr = Find(rec.Rows, "GRUPO", "998");
            if (dr != null)
            {
                dr["RENTABILIDADE_MES"] = dr["VENDA_MES"].ToString().ToFloat() - dr["IMPOSTOS_MES"].ToString().ToFloat() - dr["CUSTO_MES"].ToString().ToFloat() - dr["FRETE_PF_MES"].ToString().ToFloat();
                dr["RENTABILIDADE_MES_CR"] = dr["VENDA_MES"].ToString().ToFloat() - dr["IMPOSTOS_MES"].ToString().ToFloat() - dr["CUSTO_REPOSICAO_MES"].ToString().ToFloat() - dr["FRETE_PF_MES"].ToString().ToFloat();
                dr["RENTABILIDADE_MES_ANT"] = dr["VENDA_MA"].ToString().ToFloat() - dr["IMPOSTOS_MA"].ToString().ToFloat() - dr["CUSTO_MA"].ToString().ToFloat() - dr["FRETE_PF_MA"].ToString().ToFloat();
                dr["RENTAB_MES"] = dr["VENDA_MES"].ToString().ToFloat() - dr["FRETE_MES"].ToString().ToFloat() - dr["CUSTO_MES"].ToString().ToFloat() - dr["IMPOSTOS_MES"].ToString().ToFloat() - dr["DESPESA_RENT_MES"].ToString().ToFloat();
                dr["RENTAB_MA"] = dr["VENDA_MA"].ToString().ToFloat() - dr["FRETE_MA"].ToString().ToFloat() - dr["IMPOSTOS_MA"].ToString().ToFloat() - dr["CUSTO_MA"].ToString().ToFloat() - dr["DESPESA_RENT_MA"].ToString().ToFloat();
                // Uses a 0.000001 tolerance instead of the 0.001 threshold above, because this
                // row's sale values are negative and a "greater than" test would always zero them.
                if (dr["VENDA_MES"].ToString().ToFloat().IsEqual(0, 0.000001f))
                {
                    dr["RENTABILIDADE_MES_PER"] = 0;
                    dr["RENTABILIDADE_MES_CR_PER"] = 0;
                }
                else
                {
                    dr["RENTABILIDADE_MES_PER"] = (1 - (dr["IMPOSTOS_MES"].ToString().ToFloat() + dr["CUSTO_MES"].ToString().ToFloat() + dr["FRETE_PF_MES"].ToString().ToFloat()) / dr["VENDA_MES"].ToString().ToFloat()) * 100 * -1;
                    dr["RENTABILIDADE_MES_CR_PER"] = (1 - (dr["IMPOSTOS_MES"].ToString().ToFloat() + dr["CUSTO_REPOSICAO_MES"].ToString().ToFloat() + dr["FRETE_PF_MES"].ToString().ToFloat()) / dr["VENDA_MES"].ToString().ToFloat()) * 100 * -1;
                }

                // RENTAB percentages divide by sale minus freight, so that difference is checked
                // on its own before dividing.
                if ((dr["VENDA_MES"].ToString().ToFloat() - dr["FRETE_MES"].ToString().ToFloat()).IsEqual(0, 0.000001f))
                {
                    dr["RENTAB_MES_PER"] = 0;
                }
                else
                {
                    dr["RENTAB_MES_PER"] = (1 - (dr["CUSTO_MES"].ToString().ToFloat() + dr["IMPOSTOS_MES"].ToString().ToFloat() + dr["DESPESA_RENT_MES"].ToString().ToFloat()) / (dr["VENDA_MES"].ToString().ToFloat() - dr["FRETE_MES"].ToString().ToFloat())) * 100 * -1;
                }

                if (dr["VENDA_MA"].ToString().ToFloat().IsEqual(0, 0.000001f))
                {
                    dr["RENTABILIDADE_MES_ANT_PER"] = 0;
                }
                else
                {
                    dr["RENTABILIDADE_MES_ANT_PER"] = (1 - (dr["IMPOSTOS_MA"].ToString().ToFloat() + dr["CUSTO_MA"].ToString().ToFloat() + dr["FRETE_PF_MA"].ToString().ToFloat()) / dr["VENDA_MA"].ToString().ToFloat()) * 100 * -1;
                }

                if ((dr["VENDA_MA"].ToString().ToFloat() - dr["FRETE_MA"].ToString().ToFloat()).IsEqual(0, 0.000001f))
                {
                    dr["RENTAB_MA_PER"] = 0;
                }
                else
                {
                    dr["RENTAB_MA_PER"] = (1 - (dr["CUSTO_MA"].ToString().ToFloat() + dr["IMPOSTOS_MA"].ToString().ToFloat() + dr["DESPESA_RENT_MA"].ToString().ToFloat()) / (dr["VENDA_MA"].ToString().ToFloat() - dr["FRETE_MA"].ToString().ToFloat())) * 100 * -1;
                }
            }

            // The summary rows served only as inputs to the profit step and are deleted here,
            // before mapping.
            dr = Find(rec.Rows, "GRUPO", "99999");
            if (dr != null)
                dr.Delete();

            dr = Find(rec.Rows, "GRUPO", "997");
            if (dr != null)
                dr.Delete();

            // Converts the remaining table rows into PecasGrupoModel objects.
            List<PecasGrupoModel> rows = new DataTableMapper<PecasGrupoModel>().DataTableToClass(rec);

            // In mock mode, an empty result still returns one blank model.
            if (mock && rows.Count == 0)
                rows.Add(new PecasGrupoModel());

            return rows;
        }
        /// <summary>
        /// Multi-choice picker over groups of companies above 0, keyed by brand and group joined
        /// with "-", with records separated by three spaces. sqlDistingueMarca is placed in front
        /// of MARCA in the select and defaults to DISTINCT. Preselection comes from the filter's
        /// Selecionados.
        /// </summary>
        public static SelRegistro SelecionaGrupos(PecasGrupoModulo pFiltro, string sqlDistingueMarca = "DISTINCT")
        {
            SelRegistro SelRegistro = new SelRegistro();

            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCampoChave = "Marca;Grupo";
            SelRegistro.fSeparadorCampo = "-";
            SelRegistro.fSeparadorRegistro = "   ";
            SelRegistro.fCommandText = $" select \n                                    {sqlDistingueMarca} MARCA, \n                                    GRUPO, \n                                    DES_GRUPO \n                                from PEC_GRUPO  \n                                where EMPRESA > 0 order by MARCA, GRUPO";
            SelRegistro.Colunas = new[] { "Marca", "Grupo", "Desc.Grupo" };
            SelRegistro.fCampoDescricao = "Desc.Grupo";
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = true;

            SelRegistro.fSelecionados = pFiltro.Selecionados;

            SelRegistro.execute();

            return SelRegistro;
        }

        /// <summary>
        /// Multi- or single-choice picker keyed by group number only, with "." and "," as
        /// separators. It lists every PEC_GRUPO row ordered by description and preselects from the
        /// given Selecionados.
        /// </summary>
        public static SelRegistro SelecionaGrupos(BuscaSelRegistro parametros, bool multiplaEscolha = true)
        {
            SelRegistro SelRegistro = new SelRegistro();

            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCampoChave = "Grupo";
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fCommandText = @"  SELECT
	                                    GRUPO,
	                                    DES_GRUPO
                                    FROM
	                                    PEC_GRUPO
                                    ORDER BY
	                                    DES_GRUPO";
            SelRegistro.Colunas = new[] { "Grupo", "Descrição" };
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = multiplaEscolha;

            SelRegistro.fSelecionados = parametros.Selecionados;

            SelRegistro.execute();

            return SelRegistro;
        }
        /// <summary>
        /// Normalizes a comma list of department codes: it trims spaces and single quotes, skips
        /// empty parts and reparses each part as an invariant integer. Example: "'03', 12 ,''"
        /// becomes "3,12". A part that is not an integer makes int.Parse throw.
        /// </summary>
        private static string ListaDepartamentos(string departamentos)
        {
            List<string> codigos = new List<string>();
            foreach (string parte in departamentos.Split(','))
            {
                string valor = parte.Trim().Trim('\'').Trim();
                if (valor.Length > 0)
                    codigos.Add(int.Parse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }

            return string.Join(",", codigos);
        }

        /// <summary>
        /// Linear scan that returns the first row whose column, as text, equals valor, or null when
        /// none matches. Integer columns compare by their invariant digits, so "998" finds group
        /// 998.
        /// </summary>
        private DataRow Find(DataRowCollection dataSet, string campo, string valor)
        {
            foreach (DataRow item in dataSet)
            {
                if (item[campo]?.ToString() == valor)
                {
                    return item;
                }
            }

            return null;
        }
        /// <summary>
        /// Single-choice picker restricted to one company, keyed by brand and group as text, with
        /// the description column shown as the display text.
        /// </summary>
        public SelRegistro SelRegistroGrupoPecas(int Empresa)
        {
            string Comando = $@"SELECT MARCA as Marca,
                            GRUPO as Grupo,
                            DES_GRUPO as DesGrupo 
                            FROM PEC_GRUPO 
                            WHERE EMPRESA = {Empresa}
                            ORDER BY 
                            Marca,
                            Grupo,
                            DesGrupo";

            SelRegistro SelRegistro = new SelRegistro()
            {
                fCampoChave = "Marca;Grupo",
                fCaption = "Grupo de Peças",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = true,
                Colunas = new[] { "Marca", "Grupo", "DesGrupo" },
                fCommandText = Comando,
                fMultiplaEscolha = false,
                fIndice = 0,
                fCampoDescricao = "DesGrupo"
            };
            SelRegistro.execute();

            return SelRegistro;
        }

        /// <summary>
        /// Multi-choice picker with nothing preselected. The condition 0 &lt;= Empresa is the same
        /// for every row: all groups come back when Empresa is zero or more, and none when it is
        /// negative.
        /// </summary>
        public SelRegistro SelecionaGrupoImpressao(SelRegistroGrupoImpressao request)
        {
            SelRegistro SelRegistro = new SelRegistro();

            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCampoChave = "Marca;Grupo";
            SelRegistro.fSeparadorCampo = "-";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fCommandText = $"SELECT GRUPO, MARCA, DES_GRUPO from PEC_GRUPO where 0 <= {request.Empresa}";
            SelRegistro.Colunas = new string[] { "Grupo", "Marca", "Descrição" };
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = true;

            SelRegistro.fSelecionados = "";

            SelRegistro.execute();

            return SelRegistro;
        }

        /// <summary>
        /// Multi-choice picker over every company's groups, keyed by brand and group as text, with
        /// "-" and three spaces as separators.
        /// </summary>
        public SelRegistro SelRegistroGrupoPecas(BuscaSelRegistro pFiltro)
        {
        
            string Comando = @"SELECT MARCA as Marca,
                                     GRUPO as Grupo,
                                     DES_GRUPO as DesGrupo 
                                FROM PEC_GRUPO 
                            ORDER BY Marca,
                                     Grupo,
                                     DesGrupo";

            SelRegistro SelRegistro = new SelRegistro()
            {
                fCampoChave = "Marca;Grupo",
                fCaption = "Grupo de Peças",
                fSeparadorCampo = "-",
                fSeparadorRegistro = "   ",
                fChaveTipoString = true,
                Colunas = new[] { "Marca", "Grupo", "Descrição" },
                fCommandText = Comando,
                fMultiplaEscolha = true,
                fIndice = 0,
                fCampoDescricao = "DesGrupo"
            };
            SelRegistro.execute();

            return SelRegistro;
        }

        /// <summary>
        /// Lists the groups of one brand that are available to the chosen companies and revendas.
        /// Groups are joined to GER_REVENDA by brand and company and must have a REN_PARAMETRO row
        /// for that revenda.
        /// </summary>
        public SelRegistro SelecionaGrupoEmpRevMarca(SelRegistroGrupoEmpRevMarcaRequest pFiltro)
        {
            // DISTINCT folds the repeats that the joins produce when several matching revendas
            // share the same brand and group.
            string Comando = $@"SELECT DISTINCT PG.GRUPO Grupo, 
                                              PG.DES_GRUPO DesGrupo
                                FROM PEC_GRUPO PG
                          INNER JOIN GER_REVENDA GR ON (GR.MARCA = PG.MARCA
                                                        AND GR.EMPRESA = PG.EMPRESA)
                          INNER JOIN REN_PARAMETRO RP ON (RP.EMPRESA = GR.EMPRESA 
                                                          AND RP.REVENDA = GR.REVENDA) ";

            // The helper turns the company/revenda selection into a WHERE fragment plus its
            // parameter set, which is passed on to SelRegistro as Parameters.
            SqlEmpresaRevendaResult result =
                CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevenda, "GR.EMPRESA", "GR.REVENDA");

            Comando += $" WHERE {result.Command} ";
            // The brand is bound as the named parameter :Marca and added to the same parameter
            // set, so the fragment and this condition travel together.
            Comando += $"   AND  GR.MARCA = :Marca";
            result.Parameter.TryAdd("Marca", pFiltro.Marca);

            Comando += @" ORDER BY PG.GRUPO, 
                                 PG.DES_GRUPO ";

            // Multi-choice, keyed by group number as text, with preselection taken from the
            // request.
            SelRegistro SelRegistro = new SelRegistro()
            {
                fCampoChave = "Grupo",
                fCaption = "Grupo de Peças",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = true,
                Colunas = new[] { "Grupo", "DesGrupo" },
                fCommandText = Comando,
                Parameters = result.Parameter,
                fMultiplaEscolha = true,
                fIndice = 0,
                fCampoDescricao = "DesGrupo",
                fSelecionados = pFiltro.Selecionados
            };
            SelRegistro.execute();

            return SelRegistro;
        }
    }
}
