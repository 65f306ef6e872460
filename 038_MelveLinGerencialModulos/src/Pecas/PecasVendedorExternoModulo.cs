/*
 * Builds and runs two SQL queries over parts invoices credited to external sellers in a date
 * range. One query reads sales and the other reads returns; each return is tied back to the sale
 * it reverses. The filter options come from defaults saved per user and route.
 * MontaSqlVendedorExterno turns those options into query clauses. The two public readers turn the
 * result rows into either one line per invoice or running totals per seller with goals and a
 * closing total line. Returns are negated or subtracted, never merged into sale rows. Other
 * members read and save the filter defaults and run a department selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Modulos.Faturamento;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Geral;
using MelveLin.Utils.Geral;
using MelveLin.Utils;

namespace MelveLin.Gerencial.Modulos.Pecas
{
    /// <summary>
    /// Keeps no state between calls. Each public reader loads its filters, builds both queries
    /// through MontaSqlVendedorExterno, and shapes the rows that ObterLista returns.
    /// </summary>
    public class PecasVendedorExternoModulo
    {
        public PecasVendedorExternoModulo()
        {
        }

        #region MÉTODOS PRIVADOS

            /// <summary>
            /// Returns one SQL text whose rows are grouped per seller, date, note number, client
            /// and department. With devolucoes true it reads return entries and joins the original
            /// sale header as FMCORI. A codigoVendedor above zero limits the rows to that seller
            /// and also orders them by date and note number.
            /// </summary>
            private string MontaSqlVendedorExterno(bool devolucoes, GerencialConsultaModel consultaGerencial, FiltrosPecasVendedorExterno filtroPecasVendedor, int codigoVendedor)
            {
                // As devoluções aparecem na venda
                string selNota = (devolucoes ? "FMCORI" : "FMC");
                // The database name is used twice: the Oracle-only cost expression is gated on it,
                // and CNPUtils.DataPSql takes it to format the date literals.
                string bancoDados = Conexao.BancoDados();
                string frete = "";
                string customizaCustoRent = "";

                // A missing filter is replaced by a default object so that every flag read below
                // has a value.
                if (filtroPecasVendedor == null)
                {
                    filtroPecasVendedor = new FiltrosPecasVendedorExterno();
                }

                // With the flag set, every item's freight counts. Otherwise an item's freight
                // counts only when the highest FRETE_POR_CONTA in FAT_DADO_ADICIONAL for the
                // note's company, dealer and contact is 'E', and is zero in every other case.
                if (filtroPecasVendedor.considerarFretePorContaDestinatario)
                {
                    frete = " FMI.VAL_FRETE ";
                }
                else
                {
                    frete = @" CASE WHEN  (SELECT MAX(FRETE_POR_CONTA) FROM FAT_DADO_ADICIONAL WHERE EMPRESA = FMC.EMPRESA 
                   AND REVENDA = FMC.REVENDA AND CONTATO = FMC.CONTATO) = 'E' THEN FMI.VAL_FRETE ELSE 0 END ";
                }
                // Verifica de utilizará o custo do item para montar a soma do custo rent
                customizaCustoRent = bancoDados == "ORACLE" && filtroPecasVendedor.opcoesDeCusto == 1 ? @" coalesce( (sum(FMI.VAL_CUSTO_MEDIO * case  
                   when (select LOTE_ECONOMICO from PEC_ITEM_ESTOQUE 
                         where EMPRESA = FMI.EMPRESA AND ITEM_ESTOQUE = FMI.ITEM_ESTOQUE) is null
                   then (select coalesce(1 + (PERCENTUAL / 100), 1) 
                        from GER_CUSTO_RENTABILIDADE where EMPRESA = FMI.EMPRESA 
                            AND REVENDA = FMI.REVENDA AND DEPARTAMENTO = FMC.DEPARTAMENTO 
                            AND cast(ANO_MES as char(6)) = TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'RRRRMM')) 
                   else coalesce((select 1 + (PERCENTUAL / 100) 
                        from GER_CUSTO_RENTABILIDADE_LOTE where EMPRESA = FMI.EMPRESA 
                            AND REVENDA = FMI.REVENDA AND DEPARTAMENTO = FMC.DEPARTAMENTO 
                            AND cast(ANO_MES as char(6)) = TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'RRRRMM') 
                            AND LOTE_ECONOMICO in (select LOTE_ECONOMICO 
                                from PEC_ITEM_ESTOQUE where EMPRESA = FMI.EMPRESA 
                                    AND ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)), 
                   (select coalesce(1 + (PERCENTUAL / 100), 1) 
                        from GER_CUSTO_RENTABILIDADE where EMPRESA = FMI.EMPRESA  
                            AND REVENDA = FMI.REVENDA AND DEPARTAMENTO = FMC.DEPARTAMENTO 
                            AND cast(ANO_MES as char(6)) = TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'RRRRMM'))) 
                   end)), SUM(FMI.VAL_CUSTO_MEDIO)) CUSTO_RENT, " : "        SUM(FMI.VAL_CUSTO_MEDIO) CUSTO_RENT, ";

                // VALOR_VENDA is the item total minus discount plus the chosen freight. For
                // example, 1000 - 50 + 30 = 980. The column aliases match the property names read
                // later from ConsultaPecasVendidasPorVendedorExternoModel. Tables are joined with
                // commas, so every join condition lives in the WHERE text below.
                string sql =
                $@" select VEN.VENDEDOR, VEN.NOME NOME_VENDEDOR, 
                    {selNota}.DTA_ENTRADA_SAIDA, {selNota}.NUMERO_NOTA_FISCAL, CLI.NOME NOME_CLIENTE, 
                    SUM(FMI.VAL_FRETE_PF) VAL_FRETE_PF, 
                    (SUM(FMI.VAL_TOTAL_REAL_ITEM) - SUM(FMI.VAL_DESCONTO) + coalesce(SUM( {frete} ),0)) VALOR_VENDA, 
                    SUM({frete}) VAL_FRETE, SUM(FMI.VAL_CUSTO_MEDIO) CUSTO, 
                    {customizaCustoRent} 
                    SUM(FMI.VAL_ICMS) VAL_ICMS, SUM(FMI.VAL_PIS)  VAL_PIS, 
                    SUM(FMI.VAL_COFINS) VAL_COFINS, FMC.DEPARTAMENTO, 
                    SUM(FMI.VAL_ICMS_RETIDO) VAL_ICMS_RETIDO, SUM(FMI.VAL_IPI) VAL_IPI 
                FROM FAT_MOVIMENTO_ITEM FMI, FAT_MOVIMENTO_CAPA FMC, FAT_CLIENTE CLI, 
                    FAT_CLIENTE_VENDEDOR FCV, FAT_TIPO_TRANSACAO TT, FAT_VENDEDOR VEN";

                // FMCORI is added to the FROM list only for returns. Its join conditions are added
                // in the devolucoes branch below.
                if (devolucoes)
                {
                    sql += ", FAT_MOVIMENTO_CAPA FMCORI ";
                }

                sql += @" WHERE FMC.EMPRESA = FMI.EMPRESA AND FMC.REVENDA = FMI.REVENDA 
                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                    AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                    AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                    AND FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                    AND FMC.CONTADOR = FMI.CONTADOR ";

                // Zero or a negative code leaves every external seller in the query. The code is
                // inserted as an integer without quotes.
                if (codigoVendedor > 0)
                {
                    sql += $" AND VEN.VENDEDOR = {codigoVendedor} ";
                }

                if (devolucoes)
                {
                    // Returns are entry transactions ('E') of subtype 'D' that point to an
                    // original operation. The client, and through it the seller, is taken from
                    // that original sale.
                    sql += @" AND FMC.EMPRESA = FMCORI.EMPRESA AND FMC.REVENDA = FMCORI.REVENDA 
                        AND FMC.FATOPERACAO_ORIGINAL = FMCORI.FATOPERACAO 
                        AND FMCORI.CLIENTE = CLI.CLIENTE AND FMCORI.CLIENTE = FCV.CLIENTE 
                        AND TT.TIPO = 'E' AND TT.SUBTIPO_TRANSACAO = 'D' 
                        AND FMC.FATOPERACAO_ORIGINAL IS NOT NULL ";
                }
                else
                {
                    // For sales, the client comes from the invoice header itself, and only
                    // transaction type 'S' is read.
                    sql += @" AND FMC.CLIENTE = CLI.CLIENTE AND FMC.CLIENTE = FCV.CLIENTE AND TT.TIPO = 'S' ";
                }

                // The seller is reached through the client-seller link FCV, not through the
                // invoice. Only headers with STATUS 'F' and sellers marked EXTERNO = 'S' are kept.
                sql += @" AND FCV.EMPRESA = VEN.EMPRESA AND FCV.REVENDA = VEN.REVENDA AND FCV.VENDEDOR = VEN.VENDEDOR 
                    AND FMC.STATUS = 'F' AND VEN.EXTERNO = 'S' ";
                // BETWEEN makes both range ends inclusive. For returns the range applies to the
                // return's date, not to the original sale's date.
                sql += " AND FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(consultaGerencial.dataInicio, bancoDados) + " AND " + CNPUtils.DataPSql(consultaGerencial.dataFim, bancoDados);

                // Verifica se considerará o vendedor externo da capa ou da nota
                if (filtroPecasVendedor.considerarVendExternoNota)
                {
                    // This also requires the seller to be listed on the invoice in
                    // FAT_NOTAS_VENDEDOR. The keys come from selNota, so for returns the original
                    // sale must carry the seller.
                    sql += $@" AND EXISTS (select FNV.VENDEDOR FROM FAT_NOTAS_VENDEDOR FNV WHERE FNV.EMPRESA = FCV.EMPRESA 
                        AND FNV.REVENDA = FCV.REVENDA 
                        AND FNV.NUMERO_NOTA_FISCAL = {selNota}.NUMERO_NOTA_FISCAL 
                        AND FNV.SERIE_NOTA_FISCAL = {selNota}.SERIE_NOTA_FISCAL 
                        AND FNV.TIPO_TRANSACAO = {selNota}.TIPO_TRANSACAO 
                        AND FNV.CONTADOR = {selNota}.CONTADOR 
                        AND FNV.VENDEDOR = FCV.VENDEDOR) ";
                }

                // Desconsiderar Vendas Internas
                if (filtroPecasVendedor.ignorarVendasInternas)
                {
                    // For returns, the original sale's transaction must not have subtype 'I'. For
                    // sales, only subtype 'N' is kept.
                    if (devolucoes)
                    {
                        sql += @" AND NOT EXISTS (select FTT.TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO FTT 
                            WHERE FTT.TIPO_TRANSACAO = FMCORI.TIPO_TRANSACAO AND FTT.SUBTIPO_TRANSACAO ='I') ";
                    }
                    else
                    {
                        sql += @" AND TT.SUBTIPO_TRANSACAO = 'N' ";
                    }

                }
                else if (!devolucoes)
                {
                    // Without the flag, sales accept subtypes 'N' and 'I'. Returns get no subtype
                    // rule beyond 'D'.
                    sql += @" AND TT.SUBTIPO_TRANSACAO IN ( 'N', 'I' ) ";
                }

                // An empty company/dealer list adds no company or dealer filter at all.
                if (consultaGerencial.empresaRevenda.Length > 0)
                {
                    // Verifica se apenas as empresas revenda selecionadas serão consideradas na montagem da venda
                    if (filtroPecasVendedor.considerarApenasCliEmpRev)
                    {
                        // This limits the client-seller link to the chosen companies and dealers,
                        // on top of the invoice filter below.
                        sql += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaGerencial.empresaRevenda, "FCV.EMPRESA", "FCV.REVENDA", 2) + ") ";
                    }

                    if (filtroPecasVendedor.considerarRevenda != 0)
                    {
                        // A nonzero considerarRevenda filters on the invoice's origin company and
                        // dealer instead of the issuing ones.
                        sql += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaGerencial.empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ") ";
                    }
                    else
                    {
                        sql += " AND ( " + GeralUtils.SQLEmpresaRevenda(consultaGerencial.empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA", 2) + ") ";
                    }
                }

                if (!devolucoes)
                {
                    // Only sales read the TRANSACOES_VENDA_PECAS parameter. It is looked up for
                    // the company and dealer unpacked from codigoFilial, taking the first column
                    // of the first row. A non-empty value is placed into the IN list as it is.
                    int empresa, revenda;
                    new GeralUtils().DesmontaEmpRev(consultaGerencial.codigoFilial, out empresa, out revenda);
                    string transacoes = new FuncoesGerais().BuscaParametros(new string[] { "TRANSACOES_VENDA_PECAS" }, "EIS_PARAMETRO", new string[] { "EMPRESA = " + empresa.ToString() + " and REVENDA = " + revenda.ToString() }).Tables[0].Rows[0][0].ToString();

                    if (transacoes.Length > 0)
                    {
                        sql += " AND TT.TIPO_TRANSACAO in (" + transacoes + ") ";
                    }

                }

                // Verifica se foi passado algum departamento e se considerará o departamento na consulta SQL
                if (filtroPecasVendedor.departamentos != null && filtroPecasVendedor.departamentos.Length > 0)
                {
                    // Splits on commas, trims spaces and single quotes, and keeps only parts that
                    // parse as integers. For example, "'10', 20, x" becomes "10,20".
                    string departamentos = string.Join(",", filtroPecasVendedor.departamentos.Split(',').Select(d => d.Trim().Trim('\'')).Where(d => int.TryParse(d, out _)));
                    // When no valid code remains, IN (NULL) matches no row, so the department
                    // filter then returns nothing.
                    sql += " AND FMC.DEPARTAMENTO in (" + (departamentos.Length > 0 ? departamentos : "NULL") + ") ";
                }
                
                // The ORDER BY on VEN.VENDEDOR is needed by GetPecasVendedorExterno, which starts
                // a new seller total each time the seller code changes.
                sql += " group by VEN.VENDEDOR, VEN.NOME, " + selNota + ".DTA_ENTRADA_SAIDA, ";

                if (!devolucoes)
                {
                    // TT.TIPO is grouped only for sales. The query already fixes it at 'S' there,
                    // so it does not split rows.
                    sql += " TT.TIPO, ";
                }

                sql += " " + selNota + ".NUMERO_NOTA_FISCAL, CLI.NOME, FMC.DEPARTAMENTO order by VEN.VENDEDOR ";

                if (codigoVendedor > 0)
                {
                    sql += $", {selNota}.DTA_ENTRADA_SAIDA, {selNota}.NUMERO_NOTA_FISCAL ";
                }

                // Strips the CRLF line breaks left by the verbatim strings so the query is one
                // line. The leading spaces stay and keep tokens apart.
                sql = sql.Replace("\r\n", "");

                return sql;
            }

            // Como o componente do C# não possui um ROUND com precisão correta, criamos esse método tbm precisão
            private double ArredondaCentavos(double valor)
            {
                double sinal = valor > 0 ? 0.5d : -0.5d;
                return (int)(valor * 100 + sinal) / 100d;
            }
        #endregion

        #region MÉTODOS PÚBLICOS

        #region OBTEM

        /// <summary>
        /// Loads the saved filters keyed by consultaGerencial.empresaRevenda. It returns one line
        /// per query row: all sale rows first, then all return rows.
        /// </summary>
        public List<PecasVendedorExternoAnaliticoModel> GetPecasVendedorExternoAnalitico(GerencialConsultaModel consultaGerencial, int codigoVendedor, string rota)
        {
            FiltrosPecasVendedorExterno filtroPecasVendedor = new GerDefault().ObterDefault<FiltrosPecasVendedorExterno>(consultaGerencial.empresaRevenda, rota, consultaGerencial.codigoUsuario, 0);
            if (filtroPecasVendedor == null)
            {
                filtroPecasVendedor = new FiltrosPecasVendedorExterno();
            }
            string sqlVendas = MontaSqlVendedorExterno(false, consultaGerencial, filtroPecasVendedor, codigoVendedor);
            string sqlDevolucao = MontaSqlVendedorExterno(true, consultaGerencial, filtroPecasVendedor, codigoVendedor);
            List<ConsultaPecasVendidasPorVendedorExternoModel> vendas = Conexao.GetInstance().ObterLista<ConsultaPecasVendidasPorVendedorExternoModel>(sqlVendas, true);
            List<ConsultaPecasVendidasPorVendedorExternoModel> devolvidos = Conexao.GetInstance().ObterLista<ConsultaPecasVendidasPorVendedorExternoModel>(sqlDevolucao, true);
            List<PecasVendedorExternoAnaliticoModel> retorno = new List<PecasVendedorExternoAnaliticoModel>();

            foreach(ConsultaPecasVendidasPorVendedorExternoModel venda in vendas)
            {
                PecasVendedorExternoAnaliticoModel itemAdd = new PecasVendedorExternoAnaliticoModel();
                itemAdd.nomeCliente = venda.NOME_CLIENTE;
                itemAdd.numeroNotaFiscal = venda.NUMERO_NOTA_FISCAL;
                itemAdd.dataEntradaSaida= venda.DTA_ENTRADA_SAIDA;
                // With the flag, retained ICMS and IPI are added to the sale. For example, 980 +
                // 20 + 50 = 1050.
                double vendasAcumulada = filtroPecasVendedor.considerarIpiIcmsStValorVenda ? venda.VALOR_VENDA + venda.VAL_ICMS_RETIDO + venda.VAL_IPI : venda.VALOR_VENDA;
                // PIS and COFINS always count as taxes. ICMS and IPI count only when their flags
                // are set.
                double impostoTemp = venda.VAL_PIS + venda.VAL_COFINS;
                if (filtroPecasVendedor.considerarIcmsImpostos)
                {
                    impostoTemp += venda.VAL_ICMS;
                }
                if (filtroPecasVendedor.considerarValorIpiImpostos)
                {
                    impostoTemp += venda.VAL_IPI;
                }
                // Margin before cost is the sale minus taxes and VAL_FRETE_PF. The cost is rounded
                // before it is subtracted. For example, 1000 - (92.5 + 10) - 600 = 297.5, which is
                // 29.75%.
                double rentTemp = vendasAcumulada - (impostoTemp + venda.VAL_FRETE_PF);
                itemAdd.valorVenda = ArredondaCentavos(vendasAcumulada);
                itemAdd.custo = ArredondaCentavos(filtroPecasVendedor.opcoesDeCusto == 1 ? venda.CUSTO_RENT : venda.CUSTO);
                itemAdd.rentabilidade = ArredondaCentavos(rentTemp - itemAdd.custo);
                // A zero or negative sale leaves rentabilidadePer at its default and avoids
                // dividing by zero.
                if (vendasAcumulada > .001)
                {
                    itemAdd.rentabilidadePer = ArredondaCentavos(itemAdd.rentabilidade / vendasAcumulada * 100);
                }
                itemAdd.valorFrete = venda.VAL_FRETE;
                itemAdd.valorFretePF = venda.VAL_FRETE_PF;
                itemAdd.valorPIS = venda.VAL_PIS;
                itemAdd.valorCofins = venda.VAL_COFINS;
                itemAdd.valorICMS = venda.VAL_ICMS;
                retorno.Add(itemAdd);
            }

            foreach (ConsultaPecasVendidasPorVendedorExternoModel devolucao in devolvidos)
            {
                PecasVendedorExternoAnaliticoModel itemAdd = new PecasVendedorExternoAnaliticoModel();
                itemAdd.nomeCliente = devolucao.NOME_CLIENTE;
                itemAdd.numeroNotaFiscal = devolucao.NUMERO_NOTA_FISCAL;
                itemAdd.dataEntradaSaida = devolucao.DTA_ENTRADA_SAIDA;
                double vendasAcumulada = filtroPecasVendedor.considerarIpiIcmsStValorVenda ? devolucao.VALOR_VENDA + devolucao.VAL_ICMS_RETIDO + devolucao.VAL_IPI : devolucao.VALOR_VENDA;
                double impostoTemp = CalculaImposto(devolucao, filtroPecasVendedor);
                // Return lines carry negated amounts. Their margin and percentage are set to zero
                // rather than computed.
                itemAdd.valorVenda = -ArredondaCentavos(vendasAcumulada);
                itemAdd.custo = -ArredondaCentavos(filtroPecasVendedor.opcoesDeCusto == 1 ? devolucao.CUSTO_RENT : devolucao.CUSTO);
                itemAdd.rentabilidade = 0;
                itemAdd.rentabilidadePer = 0;
                itemAdd.valorFrete = -devolucao.VAL_FRETE;
                itemAdd.valorFretePF = -devolucao.VAL_FRETE_PF;
                itemAdd.valorPIS = -devolucao.VAL_PIS;
                itemAdd.valorCofins = -devolucao.VAL_COFINS;
                itemAdd.valorICMS = -devolucao.VAL_ICMS;
                retorno.Add(itemAdd);
            }

            return retorno;
        }

        /// <summary>
        /// Returns only the sales SQL text, for all sellers, with filters keyed by codigoFilial. A
        /// null filter is replaced inside MontaSqlVendedorExterno.
        /// </summary>
        public string TestaSqlVendas(GerencialConsultaModel consultaGerencial, string rota)
        {
            FiltrosPecasVendedorExterno filtroPecasVendedor = new GerDefault().ObterDefault<FiltrosPecasVendedorExterno>(consultaGerencial.codigoFilial, rota, consultaGerencial.codigoUsuario, 0);
            return MontaSqlVendedorExterno(false, consultaGerencial, filtroPecasVendedor, 0);
        }


        /// <summary>
        /// Same as TestaSqlVendas, but builds the returns query.
        /// </summary>
        public string TestaSqlDevolucoes(GerencialConsultaModel consultaGerencial, string rota)
        {
            FiltrosPecasVendedorExterno filtroPecasVendedor = new GerDefault().ObterDefault<FiltrosPecasVendedorExterno>(consultaGerencial.codigoFilial, rota, consultaGerencial.codigoUsuario, 0);
            return MontaSqlVendedorExterno(true, consultaGerencial, filtroPecasVendedor, 0);
        }

        /// <summary>
        /// Sums sale rows per seller, adds each seller's goals, then subtracts the returns per
        /// seller. The grand total is appended last.
        /// </summary>
        public List<PecasVendedorExternoModel> GetPecasVendedorExterno(GerencialConsultaModel consultaGerencial, string rota)
        {
            FiltrosPecasVendedorExterno filtroPecasVendedor = new GerDefault().ObterDefault<FiltrosPecasVendedorExterno>(consultaGerencial.codigoFilial, rota, consultaGerencial.codigoUsuario, 0);
            if (filtroPecasVendedor == null)
            {
                filtroPecasVendedor = new FiltrosPecasVendedorExterno();
            }
            string sqlVendas = MontaSqlVendedorExterno(false, consultaGerencial, filtroPecasVendedor, 0);
            string sqlDevolucao = MontaSqlVendedorExterno(true, consultaGerencial, filtroPecasVendedor, 0);
            List<ConsultaPecasVendidasPorVendedorExternoModel> vendas = Conexao.GetInstance().ObterLista<ConsultaPecasVendidasPorVendedorExternoModel>(sqlVendas, true);
            List<ConsultaPecasVendidasPorVendedorExternoModel> devolvidos = Conexao.GetInstance().ObterLista<ConsultaPecasVendidasPorVendedorExternoModel>(sqlDevolucao, true);
            List<PecasVendedorExternoModel> retorno = new List<PecasVendedorExternoModel>();
            // vendaTemp accumulates the current seller, and resumoTemp accumulates every row. The
            // -1 in codVendedorTemp means no seller has started yet. For example, rows for sellers
            // 5, 5 and 7 give two entries.
            PecasVendedorExternoModel vendaTemp = new PecasVendedorExternoModel();
            PecasVendedorExternoModel resumoTemp = new PecasVendedorExternoModel();
            int codVendedorTemp = -1;

            foreach (var venda in vendas)
            {
                if (venda.VENDEDOR != codVendedorTemp)
                {
                    // When the code changes, the finished seller is stored. The first row only
                    // starts the accumulator, so no empty entry is added.
                    if (codVendedorTemp >= 0)
                    {
                        retorno.Add(vendaTemp);
                    }
                    vendaTemp = new PecasVendedorExternoModel();
                    vendaTemp.nomeVendedor = venda.NOME_VENDEDOR;
                    vendaTemp.vendedor = venda.VENDEDOR;
                    codVendedorTemp = venda.VENDEDOR;
                }

                vendaTemp = AcumulaVenda(vendaTemp, venda, filtroPecasVendedor);

                resumoTemp = AcumulaVenda(resumoTemp, venda, filtroPecasVendedor);
            }

            // Runs only when at least one sale row was read. It stores the last seller, then
            // fetches the goals.
            if (codVendedorTemp >= 0)
            {
                retorno.Add(vendaTemp);
                resumoTemp.difVal = 0;
                double valObjetivoVendedor = 0, valObjetivoPeca = 0, lucratividadeObjetivoVendedor = 0;
                var objetivosVendedor = new FatObjetivoVendedor();
                int empCli, revCli;
                new GeralUtils().DesmontaEmpRev(consultaGerencial.codigoFilial, out empCli, out revCli);
                foreach (var item in retorno)
                {
                    // The same three variables are reused for every seller and are filled
                    // again on each call.
                    objetivosVendedor.BuscaObjetivosVendedor(item.vendedor, consultaGerencial.dataInicio, consultaGerencial.dataFim, out valObjetivoVendedor, out valObjetivoPeca, out lucratividadeObjetivoVendedor, empCli, revCli, consultaGerencial.empresaRevenda);
                    // The total adds the unrounded part goals, while each seller keeps rounded
                    // ones. difVal is computed here from sales before returns are subtracted. For
                    // example, sales 5000 against a goal of 4000 gives 1000.
                    resumoTemp.valObjetivo += valObjetivoPeca;
                    resumoTemp.lucObjetivo += lucratividadeObjetivoVendedor;
                    item.valObjetivo = ArredondaCentavos(valObjetivoPeca);
                    item.lucObjetivo = ArredondaCentavos(lucratividadeObjetivoVendedor);
                    item.difVal = ArredondaCentavos(item.vendas - item.valObjetivo);
                    resumoTemp.difVal += item.difVal;
                }
            }
            foreach (ConsultaPecasVendidasPorVendedorExternoModel itemDevolvido in devolvidos)
            {
                // Each return row is summed into a fresh model so that the same filter rules
                // apply. It is then subtracted from its seller's entry, found by seller code, and
                // from the total.
                vendaTemp = new PecasVendedorExternoModel();
                vendaTemp = AcumulaVenda(vendaTemp, itemDevolvido, filtroPecasVendedor);
                retorno.Find(item => item.vendedor == itemDevolvido.VENDEDOR).vendas -= vendaTemp.vendas;
                retorno.Find(item => item.vendedor == itemDevolvido.VENDEDOR).custo -= vendaTemp.custo;
                retorno.Find(item => item.vendedor == itemDevolvido.VENDEDOR).impostos -= vendaTemp.impostos;
                retorno.Find(item => item.vendedor == itemDevolvido.VENDEDOR).frete -= vendaTemp.frete;
                retorno.Find(item => item.vendedor == itemDevolvido.VENDEDOR).rentabilidade -= vendaTemp.rentabilidade;

                resumoTemp.vendas -= vendaTemp.vendas;
                resumoTemp.custo -= vendaTemp.custo;
                resumoTemp.impostos -= vendaTemp.impostos;
                resumoTemp.frete -= vendaTemp.frete;
                resumoTemp.rentabilidade -= vendaTemp.rentabilidade;
            }

            // Aplica arredondamento de centavos no retorno
            foreach (PecasVendedorExternoModel item in retorno)
            {
                // The percentage uses the net, unrounded sales and margin. The fields are rounded
                // only after it.
                if (item.vendas > .001)
                {
                    item.rentabilidadePer = ArredondaCentavos(item.rentabilidade / item.vendas * 100);
                }
                item.custo = ArredondaCentavos(item.custo);
                item.impostos = ArredondaCentavos(item.impostos);
                item.frete = ArredondaCentavos(item.frete);
                item.rentabilidade = ArredondaCentavos(item.rentabilidade);
                item.vendas = ArredondaCentavos(item.vendas);
            }

            // The total's goal and difference fields are not rounded here.
            resumoTemp.custo = ArredondaCentavos(resumoTemp.custo);
            resumoTemp.impostos = ArredondaCentavos(resumoTemp.impostos);
            resumoTemp.frete = ArredondaCentavos(resumoTemp.frete);
            resumoTemp.rentabilidade = ArredondaCentavos(resumoTemp.rentabilidade);

            if (resumoTemp.vendas > .001)
            {
                resumoTemp.rentabilidadePer = ArredondaCentavos(resumoTemp.rentabilidade / resumoTemp.vendas * 100);
            }
            
            // Total sales are rounded only after the total percentage has used the unrounded
            // value.
            resumoTemp.vendas = ArredondaCentavos(resumoTemp.vendas);

            // Insere resumo das Rentabilidades
            resumoTemp.nomeVendedor = "Total (" +  retorno.Count + " vendedores)";
            // The seller count is taken before the total is added, so the total line is always the
            // last element.
            retorno.Add(resumoTemp);
            return retorno;
        }

        /// <summary>
        /// Sums PIS and COFINS, plus ICMS and IPI when their flags are set. For example, 16.5 + 76
        /// + 180 = 272.5 with ICMS included.
        /// </summary>
        private double CalculaImposto(ConsultaPecasVendidasPorVendedorExternoModel itemVendido, FiltrosPecasVendedorExterno filtroPecasVendedor)
        {
            double impostoTemp = itemVendido.VAL_PIS + itemVendido.VAL_COFINS;
            if (filtroPecasVendedor.considerarIcmsImpostos)
            {
                impostoTemp += itemVendido.VAL_ICMS;
            }
            if (filtroPecasVendedor.considerarValorIpiImpostos)
            {
                impostoTemp += itemVendido.VAL_IPI;
            }
            return impostoTemp;
        }

        /// <summary>
        /// Adds one row into the given model and returns that same instance. The frete field sums
        /// both freight columns, but the margin subtracts only VAL_FRETE_PF, since VALOR_VENDA
        /// already holds the other freight.
        /// </summary>
        private PecasVendedorExternoModel AcumulaVenda(PecasVendedorExternoModel totalPecasVendidaVendedor, ConsultaPecasVendidasPorVendedorExternoModel itemVendido, FiltrosPecasVendedorExterno filtroPecasVendedor)
        {
            if (filtroPecasVendedor == null)
            {
                filtroPecasVendedor = new FiltrosPecasVendedorExterno();
            }
            double vendasAcumulada = filtroPecasVendedor.considerarIpiIcmsStValorVenda ? itemVendido.VALOR_VENDA + itemVendido.VAL_ICMS_RETIDO + itemVendido.VAL_IPI : itemVendido.VALOR_VENDA;
            totalPecasVendidaVendedor.vendas += vendasAcumulada;
            double impostoTemp = CalculaImposto(itemVendido, filtroPecasVendedor);
            double rentTemp = vendasAcumulada - (impostoTemp + itemVendido.VAL_FRETE_PF);
            if (filtroPecasVendedor.opcoesDeCusto == 1)
            {
                totalPecasVendidaVendedor.custo += itemVendido.CUSTO_RENT;
                rentTemp -= itemVendido.CUSTO_RENT;
            }
            else
            {
                totalPecasVendidaVendedor.custo += itemVendido.CUSTO;
                rentTemp -= itemVendido.CUSTO;
            }
            totalPecasVendidaVendedor.impostos += impostoTemp;
            totalPecasVendidaVendedor.frete += itemVendido.VAL_FRETE + itemVendido.VAL_FRETE_PF;
            totalPecasVendidaVendedor.rentabilidade += rentTemp;
            return totalPecasVendidaVendedor;
        }

        /// <summary>
        /// Reads the saved filter defaults for the user and route, keyed by filtro.empresaRevenda.
        /// </summary>
        public FiltrosPecasVendedorExterno GetFiltrosPecasVendedorExterno(GerencialFiltroPadraoModel filtro, string rota)
        {
            return new GerDefault().ObterDefault<FiltrosPecasVendedorExterno>(filtro.empresaRevenda, rota, filtro.codigoUsuario, 0);
        }

        #endregion

        #region GRAVA

        /// <summary>
        /// Stores filtro.pecasVendedorExterno under the same key shape that
        /// GetFiltrosPecasVendedorExterno reads, and returns GravaDefault's result.
        /// </summary>
        public bool SaveFiltrosPecasVendedorExterno(GravaFiltrosVendedorExterno filtro, string rota)
        {
            return GerDefault.GravaDefault(filtro.empresaRevenda, rota, filtro.codigoUsuario, filtro.pecasVendedorExterno, 0);
        }

        #endregion

        #region SELECIONA

        /// <summary>
        /// Builds the department selection with arguments 0 and true, executes it, and returns the
        /// executed selection.
        /// </summary>
        public SelRegistro SelecionarDepartamento(GerDepartamento selReg)
        {
            var selDepartamento = GerDepartamento.SelRegistroGerDepartamento(selReg, 0, true);
            selDepartamento.execute();
            return selDepartamento;
        }
        #endregion
        #endregion

    }
}
