/*
 * Builds and runs the SQL for a report of vehicle proposals grouped by financing company, plus
 * several proposal lookups and writes. The four ConsultaResumo methods share one FROM text from
 * getSelectTabelasPropostaFinanceira and one filter string from
 * ValidaParametrosConsultaPropostaPorFinanceira. Each puts the condition from
 * getCondicaoPropostaFinanceira(parametros.Revendas) in front of that filter and adds each profit
 * column either from MontaSqlLucroBrutoProposta or as a zero. They differ only in the grouping
 * key: seller, financing company, cash register or department. RetornaCampoOrdem turns numeric
 * codes into a column list over the same table aliases. The remaining methods read or write
 * VEI_PROPOSTA through DbContext, and some pass an optional transaction to the database call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Venda.Proposta;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns the shared FROM clause for the four summary queries. The aliases it defines (VP,
        /// VV, FV, VN, FIN, FMC, GD, FC, CLI) are the ones used by the filters, the select lists
        /// and RetornaCampoOrdem, so renaming one means changing all of them. The text holds three
        /// join groups separated by commas: the proposal with its vehicle and seller, the
        /// negotiation with its financing company, and the invoice header with department, cash
        /// register and customer. No ON clause links the groups to each other, so any relation
        /// between them has to come from the WHERE text appended after this clause.
        /// </summary>
        private static String getSelectTabelasPropostaFinanceira()
        {
            return @" FROM VEI_PROPOSTA VP 
                  INNER JOIN VEI_VEICULO VV 
                     ON VV.VEICULO = VP.VEICULO 
                    AND VV.EMPRESA = VP.EMPRESA 
                  INNER JOIN FAT_VENDEDOR FV 
                     ON FV.VENDEDOR = VP.VENDEDOR 
                    AND FV.EMPRESA = VP.EMPRESA 
                    AND FV.REVENDA = VP.REVENDA, 
                        VEI_NEGOCIACAO VN 
                  INNER JOIN FAT_CLIENTE FIN 
                     ON FIN.CLIENTE = VN.FINANCEIRA, 
                        FAT_MOVIMENTO_CAPA FMC 
                  INNER JOIN GER_DEPARTAMENTO GD 
                     ON GD.DEPARTAMENTO = FMC.DEPARTAMENTO 
                    AND GD.EMPRESA = FMC.EMPRESA 
                    AND GD.REVENDA = FMC.REVENDA 
                  INNER JOIN FIN_CAIXA FC 
                     ON FC.CAIXA = FMC.CAIXA 
                    AND FC.EMPRESA = FMC.EMPRESA 
                    AND FC.REVENDA = FMC.REVENDA 
                  INNER JOIN FAT_CLIENTE CLI 
                     ON CLI.CLIENTE = FMC.CLIENTE ";
        }

        /// <summary>
        /// Checks that the period is present and builds the optional filter text for the summary
        /// queries. The result starts with a space and every fragment starts with "AND", so it only
        /// works when appended after another condition. The callers place it after the output of
        /// getCondicaoPropostaFinanceira. With no optional filter set, it returns just the
        /// date-range fragment.
        /// </summary>
        private string ValidaParametrosConsultaPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            String sqlRetorno = " ";
            // Chooses the dialect name passed to CNPUtils.DataHoraPSql, so the date literals match
            // the connected database.
            String dbType = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // A missing DataIni or DataFim stops the query here with a message that asks for the
            // period, before any SQL is built.
            if ((!parametros.DataIni.HasValue || !parametros.DataFim.HasValue))
                throw new BeltaroException(" Informe o período de seleção");

            if (!parametros.DataIni.HasValue)
                throw new BeltaroException(" Informe a data inicial do período.");

            if (!parametros.DataFim.HasValue)
                throw new BeltaroException(" Informe a data final do período.");

            if ((parametros.DataIni.HasValue || parametros.DataFim.HasValue))
            {
                // OpcaoDataSelecao 1 filters the period on FMC.DTA_ENTRADA_SAIDA. Any other value,
                // including 0 or an unset default, filters on FMC.DTA_DOCUMENTO. Both bounds are
                // inclusive because of BETWEEN.
                if (parametros.OpcaoDataSelecao == 1)
                {
                    sqlRetorno +=
                        "   AND FMC.DTA_ENTRADA_SAIDA BETWEEN " + CNPUtils.DataHoraPSql(parametros.DataIni, dbType) + "" +
                        "   AND " + CNPUtils.DataHoraPSql(parametros.DataFim, dbType) + "";
                }
                else
                {
                    sqlRetorno +=
                        "   AND FMC.DTA_DOCUMENTO BETWEEN " + CNPUtils.DataHoraPSql(parametros.DataIni, dbType) + "" +
                        "   AND " + CNPUtils.DataHoraPSql(parametros.DataFim, dbType) + "";
                }
            }

            // Adds a named placeholder rather than a literal. The value comes from the NumeroNota
            // property of parametros, which the callers pass to ObterLista together with the SQL.
            if (parametros.NumeroNota != null)
            {
                sqlRetorno +=
                    "   AND FMC.NUMERO_NOTA_FISCAL = :NumeroNota ";
            }

            // Departamento, Vendedor and Caixa are each expanded by CNPUtils.MontaSqlComposta
            // against a pair of columns (revenda plus code) and wrapped in parentheses. This keeps
            // the generated condition together as one term of the AND chain.
            if (!String.IsNullOrEmpty(parametros.Departamento))
            {
                sqlRetorno +=
                    "   AND (" + CNPUtils.MontaSqlComposta(new string[] { "FMC.REVENDA", "FMC.DEPARTAMENTO" }, parametros.Departamento) +
                    ")";
            }

            if (!String.IsNullOrEmpty(parametros.Vendedor))
            {
                sqlRetorno +=
                    "   AND (" + CNPUtils.MontaSqlComposta(new string[] { "VP.REVENDA", "VP.VENDEDOR" }, parametros.Vendedor) +
                    ")";
            }

            if (!String.IsNullOrEmpty(parametros.Caixa))
            {
                sqlRetorno +=
                    "   AND (" + CNPUtils.MontaSqlComposta(new string[] { "FMC.REVENDA", "FMC.CAIXA" }, parametros.Caixa) + ")";
            }

            // Financeira is a comma-separated list that CNPUtils.RetornaFiltroStringParaIn turns
            // into the contents of an IN list over VN.FINANCEIRA.
            if (!String.IsNullOrEmpty(parametros.Financeira))
            {
                sqlRetorno +=
                    "   AND VN.FINANCEIRA IN (" + CNPUtils.RetornaFiltroStringParaIn(parametros.Financeira, ',') + ")";
            }

            // Like NumeroNota, the customer filter is a placeholder that is bound from
            // parametros.Cliente when ObterLista runs.
            if (parametros.Cliente != null)
            {
                sqlRetorno +=
                    "   AND FMC.CLIENTE = :Cliente";
            }

            return sqlRetorno;
        }

        /// <summary>
        /// Function para montar o sql de Financeiras - Resumo/Departamento/Vendedor/Caixa.
        /// </summary>
        public List<ConsultaPropostaPorFinanceiraResult> ConsultaResumoDeVendedorEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {

            // The leading space keeps the FROM keyword apart from the last select column when the
            // strings are concatenated.
            String tables = " " + getSelectTabelasPropostaFinanceira();

            // Validation runs before any SELECT text is built, so a missing period throws before
            // the query is assembled. The Revendas condition is then put in front so that the
            // validator's "AND" fragments follow it.
            String where = ValidaParametrosConsultaPropostaPorFinanceira(parametros);
            where = " " + getCondicaoPropostaFinanceira(parametros.Revendas) + where;

            // The empty-text columns cast to fixed VARCHAR widths are never filled by this query.
            // They only make the result rows carry those fields. The trailing comma after
            // ValOperacao expects the four profit columns to follow.
            String sql = @"SELECT
                VP.REVENDA as Revenda,
                FV.VENDEDOR as Vendedor,
                FV.NOME as NomeVendedor,
                COUNT(*) as Proposta,
                SUM(FMC.TOT_NOTA_FISCAL) as TotNotaFiscal,
                SUM(VN.VAL_FINANCIADO) as ValFinanciado,
                cast('' as VARCHAR(22)) as TotalNota,
                cast('' as VARCHAR(16)) as RetornoF,
                cast('' as VARCHAR(16)) as PlusF,
                cast('' as VARCHAR(16)) as SeguroF,
                cast('' as VARCHAR(16)) as TacF,
                cast('' as VARCHAR(22)) as ValOperacao,  
            ";

            // Each profit column is either produced by MontaSqlLucroBrutoProposta with a
            // one-letter kind (R, P, T, S) and the user's filter, or replaced by a zero.
            // CAST(SUM(0) AS NUMERIC(13,2)) is an aggregate, so it stays valid under GROUP BY and
            // yields 0.00 for every group. The fallback texts end with a comma for Retorno, Plus
            // and Tac and without one for Seguro, because Seguro is the last column before FROM.
            if (!String.IsNullOrEmpty(parametros.Retorno))
            {
                sql += MontaSqlLucroBrutoProposta("R", "S", parametros.Retorno);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Retorno, ";
            }

            if (!String.IsNullOrEmpty(parametros.Plus))
            {
                sql += MontaSqlLucroBrutoProposta("P", "S", parametros.Plus);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Plus, ";
            }

            if (!String.IsNullOrEmpty(parametros.Tac))
            {
                sql += MontaSqlLucroBrutoProposta("T", "S", parametros.Tac);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Tac, ";
            }

            if (!String.IsNullOrEmpty(parametros.Seguro))
            {
                sql += MontaSqlLucroBrutoProposta("S", "S", parametros.Seguro);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Seguro ";
            }

            // Groups one row per revenda and seller and orders by seller name. VP.REVENDA,
            // FV.VENDEDOR and FV.NOME must stay in GROUP BY because all three are selected without
            // aggregation.
            sql += tables
                + where
                + @" GROUP BY VP.REVENDA, FV.VENDEDOR, FV.NOME 
                 ORDER BY VP.REVENDA, FV.NOME";

            // The SQL and the parametros object go together to ObterLista, which is where the
            // :NumeroNota and :Cliente placeholders get their values.
            return DbContext.ObterLista<ConsultaPropostaPorFinanceiraResult>(sql, parametros);
        }

        /// <summary>
        /// Function para montar o sql de Financeiras - Resumo/Departamento/Vendedor/Caixa.
        /// </summary>
        public List<ConsultaPropostaPorFinanceiraResult> ConsultaResumoDeFinanceiraEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {

            String tables = " " + getSelectTabelasPropostaFinanceira();

            // Same assembly order as the seller summary: validate first, then put the Revendas
            // condition in front of the optional filters.
            String where = ValidaParametrosConsultaPropostaPorFinanceira(parametros);
            where = " " + getCondicaoPropostaFinanceira(parametros.Revendas) + where;

            // Identical to the seller summary except for the key columns: the financing company
            // code from the negotiation and its name from the FIN alias of FAT_CLIENTE.
            String sql = @"SELECT
                VP.REVENDA as Revenda,
                VN.FINANCEIRA as Financeira,
                FIN.NOME as NomeCliente,
                COUNT(*) as Proposta,
                SUM(FMC.TOT_NOTA_FISCAL) as TotNotaFiscal,
                SUM(VN.VAL_FINANCIADO) as ValFinanciado,
                cast('' as VARCHAR(22)) as TotalNota,
                cast('' as VARCHAR(16)) as RetornoF,
                cast('' as VARCHAR(16)) as PlusF,
                cast('' as VARCHAR(16)) as SeguroF,
                cast('' as VARCHAR(16)) as TacF,
                cast('' as VARCHAR(22)) as ValOperacao,  
            ";

            // The profit columns follow the same pattern and comma rule as in the seller summary.
            if (!String.IsNullOrEmpty(parametros.Retorno))
            {
                sql += MontaSqlLucroBrutoProposta("R", "S", parametros.Retorno);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Retorno, ";
            }

            if (!String.IsNullOrEmpty(parametros.Plus))
            {
                sql += MontaSqlLucroBrutoProposta("P", "S", parametros.Plus);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Plus, ";
            }

            if (!String.IsNullOrEmpty(parametros.Tac))
            {
                sql += MontaSqlLucroBrutoProposta("T", "S", parametros.Tac);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Tac, ";
            }

            if (!String.IsNullOrEmpty(parametros.Seguro))
            {
                sql += MontaSqlLucroBrutoProposta("S", "S", parametros.Seguro);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Seguro ";
            }

            // One row per revenda and financing company, ordered by the financing company's name.
            sql += tables
                + where
                + @" GROUP BY VP.REVENDA, VN.FINANCEIRA, FIN.NOME 
                 ORDER BY VP.REVENDA, FIN.NOME";

            return DbContext.ObterLista<ConsultaPropostaPorFinanceiraResult>(sql, parametros);
        }

        /// <summary>
        /// Function para montar o sql de Financeiras - Resumo/Departamento/Vendedor/Caixa.
        /// </summary>
        public List<ConsultaPropostaPorFinanceiraResult> ConsultaResumoDeCaixaEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {

            String tables = " " + getSelectTabelasPropostaFinanceira();

            // Same validation and filter order as the other summaries.
            String where = ValidaParametrosConsultaPropostaPorFinanceira(parametros);
            where = " " + getCondicaoPropostaFinanceira(parametros.Revendas) + where;

            // Key columns here are the cash register and its description. Two aggregates use
            // implicit aliases without "as", which give the same column names.
            String sql = @"SELECT
                VP.REVENDA as Revenda,
                FC.CAIXA as Caixa,
                FC.DES_CAIXA as DesCaixa,
                COUNT(*) as Proposta,
                SUM(FMC.TOT_NOTA_FISCAL) TotNotaFiscal,
                SUM(VN.VAL_FINANCIADO) ValFinanciado,
                cast('' as VARCHAR(22)) as TotalNota,
                cast('' as VARCHAR(16)) as RetornoF,
                cast('' as VARCHAR(16)) as PlusF,
                cast('' as VARCHAR(16)) as SeguroF,
                cast('' as VARCHAR(16)) as TacF,
                cast('' as VARCHAR(22)) as ValOperacao,  
            ";

            // Same profit-column choice between MontaSqlLucroBrutoProposta and a zero placeholder.
            if (!String.IsNullOrEmpty(parametros.Retorno))
            {
                sql += MontaSqlLucroBrutoProposta("R", "S", parametros.Retorno);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Retorno, ";
            }

            if (!String.IsNullOrEmpty(parametros.Plus))
            {
                sql += MontaSqlLucroBrutoProposta("P", "S", parametros.Plus);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Plus, ";
            }

            if (!String.IsNullOrEmpty(parametros.Tac))
            {
                sql += MontaSqlLucroBrutoProposta("T", "S", parametros.Tac);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Tac, ";
            }

            if (!String.IsNullOrEmpty(parametros.Seguro))
            {
                sql += MontaSqlLucroBrutoProposta("S", "S", parametros.Seguro);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Seguro ";
            }

            // One row per revenda and cash register, ordered by its description.
            sql += tables
                + where
                + @" GROUP BY VP.REVENDA, FC.CAIXA, FC.DES_CAIXA 
                 ORDER BY VP.REVENDA, FC.DES_CAIXA";

            return DbContext.ObterLista<ConsultaPropostaPorFinanceiraResult>(sql, parametros);
        }

        /// <summary>
        /// Function para montar o sql de Financeiras - Resumo/Departamento/Vendedor/Caixa.
        /// </summary>
        public List<ConsultaPropostaPorFinanceiraResult> ConsultaResumoDeDepartamentosEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {

            String tables = " " + getSelectTabelasPropostaFinanceira();


            // Same validation and filter order as the other summaries.
            String where = ValidaParametrosConsultaPropostaPorFinanceira(parametros);
            where = " " + getCondicaoPropostaFinanceira(parametros.Revendas) + where;

            // Key columns here are the department code and name from GER_DEPARTAMENTO.
            String sql = @"SELECT
                VP.REVENDA as Revenda,
                GD.DEPARTAMENTO as Departamento,
                GD.NOME as NomeDepartamento,
                COUNT(*) as Proposta,
                SUM(FMC.TOT_NOTA_FISCAL) as TotNotaFiscal,
                SUM(VN.VAL_FINANCIADO) as ValFinanciado,
                cast('' as VARCHAR(22)) as TotalNota,
                cast('' as VARCHAR(16)) as RetornoF,
                cast('' as VARCHAR(16)) as PlusF,
                cast('' as VARCHAR(16)) as SeguroF,
                cast('' as VARCHAR(16)) as TacF,
                cast('' as VARCHAR(22)) as ValOperacao,  
            ";

            // Same profit-column choice between MontaSqlLucroBrutoProposta and a zero placeholder.
            if (!String.IsNullOrEmpty(parametros.Retorno))
            {
                sql += MontaSqlLucroBrutoProposta("R", "S", parametros.Retorno);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Retorno, ";
            }

            if (!String.IsNullOrEmpty(parametros.Plus))
            {
                sql += MontaSqlLucroBrutoProposta("P", "S", parametros.Plus);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Plus, ";
            }

            if (!String.IsNullOrEmpty(parametros.Tac))
            {
                sql += MontaSqlLucroBrutoProposta("T", "S", parametros.Tac);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Tac, ";
            }

            if (!String.IsNullOrEmpty(parametros.Seguro))
            {
                sql += MontaSqlLucroBrutoProposta("S", "S", parametros.Seguro);
            }
            else
            {
                sql += "CAST(SUM(0) AS NUMERIC(13,2)) Seguro ";
            }

            // One row per revenda and department, ordered by department name.
            sql += tables
                + where
                + @" GROUP BY VP.REVENDA, GD.DEPARTAMENTO, GD.NOME 
                 ORDER BY VP.REVENDA, GD.NOME";

            return DbContext.ObterLista<ConsultaPropostaPorFinanceiraResult>(sql, parametros);
        }

        /// <summary>
        /// Maps comma-separated codes 1 to 12 to column names over the report's aliases, keeping
        /// the input order. For example, "1,8,x,10" gives "VP.PROPOSTA, FV.NOME,
        /// FMC.TOT_NOTA_FISCAL". Items that are not numbers or fall outside 1 to 12 are skipped,
        /// and repeated codes repeat the column. A null argument throws on Split. An empty string,
        /// or one with no valid code, returns an empty string.
        /// </summary>
        public String RetornaCampoOrdem(String indices)
        {
            String retorno = String.Empty;

            foreach (String itemOrdem in indices.Split(','))
            {
                // Int32.TryParse with default settings accepts surrounding spaces, so "1, 8" works
                // as well as "1,8".
                if (Int32.TryParse(itemOrdem, out int val))
                {
                    switch (val)
                    {
                        case 1:
                            retorno += "VP.PROPOSTA, ";
                            break;
                        case 2:
                            retorno += "FIN.NOME, ";
                            break;
                        case 3:
                            retorno += "FMC.NUMERO_NOTA_FISCAL, ";
                            break;
                        case 4:
                            retorno += "FMC.DTA_ENTRADA_SAIDA, ";
                            break;
                        case 5:
                            retorno += "FMC.DTA_DOCUMENTO, ";
                            break;
                        case 6:
                            retorno += "GD.NOME, ";
                            break;
                        case 7:
                            retorno += "CLI.NOME, ";
                            break;
                        case 8:
                            retorno += "FV.NOME, ";
                            break;
                        case 9:
                            retorno += "FC.DES_CAIXA, ";
                            break;
                        case 10:
                            retorno += "FMC.TOT_NOTA_FISCAL, ";
                            break;
                        case 11:
                            retorno += "VN.VAL_FINANCIADO, ";
                            break;
                        case 12:
                            retorno += "VV.NUMERO_NOTA_NFSAIDA, ";
                            break;
                    }
                }
            }

            // Every appended column ends with ", ", so the trailing separator is trimmed only when
            // something was added.
            if (!String.IsNullOrEmpty(retorno))
            {
                retorno = retorno.TrimEnd(',', ' ');
            }

            return retorno;
        }

        /// <summary>
        /// Lists a customer's proposals together with their open vehicle contacts that have no
        /// proposal, in one UNION ordered by contact. pFiltro supplies :Empresa, :Cliente and, when
        /// used, :Revenda.
        /// </summary>
        public List<VeiPropostaSimplificadoModel> ListarPropostasCliente(VeiPropostaSimplesFiltroModel pFiltro)
        {
            // First half: proposals of contacts belonging to the customer. The Modelo column comes
            // from VEI_PROPOSTA_VEICULO when the proposal has no vehicle code (null or empty).
            // Otherwise it comes from the vehicle itself, looked up with EMPRESA_VEICULO rather
            // than the proposal's EMPRESA.
            String sSql = @"SELECT P.REVENDA Revenda, 
                                       P.PROPOSTA Proposta, 
                                       C.CONTATO Contato,                                       
                                       P.VEICULO Veiculo,
                                       V.NOME Vendedor, 
                                       P.DTA_EMISSAO Emissao,
                                       P.PEDIDO Pedido,
                                       CASE 
                                            WHEN (P.VEICULO = '' OR P.VEICULO IS NULL) 
                                            THEN (SELECT M1.DES_MODELO FROM VEI_PROPOSTA_VEICULO V1 
                                                    INNER JOIN VEI_MODELO M1 ON 
                                                                                (V1.EMPRESA = M1.EMPRESA
                                                                                 AND V1.MODELO = M1.MODELO)
                                                    WHERE V1.EMPRESA = P.EMPRESA 
                                                      AND V1.REVENDA = P.REVENDA 
                                                      AND V1.PROPOSTA = P.PROPOSTA)
                                            ELSE (SELECT M2.DES_MODELO FROM VEI_VEICULO V2 
                                                    INNER JOIN VEI_MODELO M2 ON 
                                                                                (V2.EMPRESA = M2.EMPRESA
                                                                                 AND V2.MODELO = M2.MODELO)
                                                    WHERE V2.EMPRESA = P.EMPRESA_VEICULO 
                                                      AND V2.VEICULO = P.VEICULO)
                                      END Modelo,
                                      P.SITUACAO CodigoSituacao
                                 FROM VEI_PROPOSTA P
                                INNER JOIN CAC_CONTATO C ON (P.EMPRESA = C.EMPRESA 
                                                                AND P.REVENDA = C.REVENDA 
                                                                AND P.CONTATO = C.CONTATO)
                                INNER JOIN FAT_CLIENTE CL ON (C.CLIENTE = CL.CLIENTE)
                                INNER JOIN FAT_VENDEDOR V ON (P.EMPRESA = V.EMPRESA 
                                                                AND P.REVENDA = V.REVENDA 
                                                                AND P.VENDEDOR = V.VENDEDOR) 
                                WHERE P.EMPRESA = :Empresa
                                  AND CL.CLIENTE = :Cliente";

            // Only the value 'N' restricts the first half to one revenda. Any other value leaves
            // all revendas of the company.
            if (pFiltro.TodasRevendas == 'N')
            {
                sSql = sSql + @" AND P.REVENDA = :Revenda";
            }

            // Second half: the customer's contacts, with the proposal, interest and model joined
            // as optional. CodigoSituacao is the constant '0', and the seller name comes from the
            // user the contact was forwarded to. UNION drops rows that are identical across both
            // halves.
            sSql = sSql + @" UNION
                           SELECT C.REVENDA Revenda, 
                                  P.PROPOSTA Proposta, 
                                  C.CONTATO Contato,                                       
                                  P.VEICULO Veiculo,
                                  G.NOME Vendedor, 
                                  C.DTA_CONTATO Emissao,
                                  P.PEDIDO Pedido,
                                  ML.DES_MODELO Modelo, 
                                  '0' CodigoSituacao
                             FROM CAC_CONTATO C 
                            INNER JOIN FAT_CLIENTE CL ON (C.CLIENTE = CL.CLIENTE) 
                            INNER JOIN GER_USUARIO G ON (G.USUARIO = C.USUARIO_ENCAMINHADO) 
                             LEFT OUTER JOIN VEI_PROPOSTA P ON (P.EMPRESA = C.EMPRESA 
                                                          AND P.REVENDA = C.REVENDA 
                                                          AND P.CONTATO = C.CONTATO) 
                             LEFT OUTER JOIN CAC_INTERESSE I ON (I.EMPRESA = C.EMPRESA 
                                                                 AND I.REVENDA = C.REVENDA 
                                                                 AND I.CONTATO = C.CONTATO) 
                             LEFT OUTER JOIN VEI_MODELO ML ON (ML.EMPRESA = I.EMPRESA  
                                                          AND ML.MODELO = I.MODELO) 
                            WHERE C.EMPRESA = :Empresa
                              AND CL.CLIENTE = :Cliente";

            // The same 'N' rule applies to the second half, this time on the contact's revenda.
            if (pFiltro.TodasRevendas == 'N')
            {
                sSql = sSql + @" AND C.REVENDA = :Revenda";
            }

            // Keeps only contacts with ORIGEM 'V' and SITUACAO 'A'. It also keeps only contacts
            // for which the left join found no proposal, so they do not repeat rows from the first
            // half.
            sSql = sSql + @" AND C.ORIGEM = 'V'
                            AND C.SITUACAO = 'A' 
                            AND P.PROPOSTA IS NULL";

            // Applies to the second half only. 'S' adds nothing, and any other value adds the
            // condition P.VEICULO IS NOT NULL.
            sSql = sSql + ((pFiltro.ContatosAbertos == 'S') ? "" : @" AND P.VEICULO IS NOT NULL");

            // The positional ORDER BY sorts the whole UNION by its third column, Contato.
            // Reordering the select lists would change the sort key.
            sSql = sSql + " ORDER BY 3 ";

            return DbContext.ObterLista<VeiPropostaSimplificadoModel>(sSql, pFiltro);
        }
        /// <summary>
        /// Returns the input flags for the financing-company report screen.
        /// PermissaoSelRegistroRevenda is set to true only when FuncoesGerais.PermissaoFuncao
        /// grants function 284 to the user. Otherwise it keeps the model's initial value.
        /// </summary>
        public InputsPropostaFinanceiraModel habilitarInputsPropostaPorFinanceira(int usuario)
        {
            InputsPropostaFinanceiraModel inputs = new InputsPropostaFinanceiraModel();
            FuncoesGerais funcGeral = new FuncoesGerais();

            if (funcGeral.PermissaoFuncao(usuario, 284))
                inputs.PermissaoSelRegistroRevenda = true;

            return inputs;
        }

        /// <summary>
        /// Loads the complementary sale data for one proposal, keyed by empresa, revenda and
        /// proposta, and adds two fields from ObterDadosLorneren. The veiculo argument is used only
        /// for that second lookup, not in the SQL. The transaction reaches only the first query.
        /// </summary>
        public DadosComplementaresPropostaVendaVeiculoModel ObterDadosComplementaresPropostaVendaVeiculo(int empresa,
            int revenda,
            int proposta,
            string veiculo,
            IDbTransaction transaction = null)
        {
            // Phone columns join area code and number, and COALESCE turns missing parts into empty
            // text. For example, DDD 51 with number 33334444 gives "5133334444", and a missing DDD
            // gives "33334444". Aprovacao is 'Gerente' for proposal situation '2' and 'Financeiro'
            // for any other. The inner joins mean a proposal without a vehicle, model, contact,
            // seller or negotiation returns no row.
            var sql = @"SELECT cc.CLIENTE Cliente,
                                 cc.REFERE_OUTRA_NF RefereOutraNf,
                                 cc.CONTATO_CANCEL_INDEVIDA ContatoNfCancIndevidamente,
                                 cc.DEPARTAMENTO Departamento,
	                             vn.NEGOCIACAO Negociacao,
	                             vv.CHASSI Chassi,
	                             fc.NOME NomeCliente,
                                 fc.UF_ENTREGA UfCliente,
	                             fv.NOME NomeVendedor,
	                             CONCAT(COALESCE(CAST(fc.DDD_TELEFONE AS VARCHAR(3)), ''), COALESCE(CAST(fc.TELEFONE AS VARCHAR(10)), '')) Telefone,
	                             CONCAT(COALESCE(CAST(fc.DDD_CELULAR AS VARCHAR(3)), ''), COALESCE(CAST(fc.CELULAR AS VARCHAR(10)) , '')) Celular,
	                             CONCAT(COALESCE(CAST(fpf.DDD_COMERCIAL AS VARCHAR(5)), ''), COALESCE(CAST(fpf.TELEFONE_COMERCIAL AS VARCHAR(10)), '')) TelefoneComercial,
	                             CASE WHEN vp.SITUACAO = '2' THEN 'Gerente' ELSE 'Financeiro' END Aprovacao,
	                             fpj.CLIENTE PJ
                            FROM VEI_PROPOSTA vp
                      INNER JOIN VEI_VEICULO vv ON (vv.EMPRESA = vp.EMPRESA AND vv.VEICULO = vp.VEICULO)
                      INNER JOIN VEI_MODELO vm ON (vm.EMPRESA = vp.EMPRESA AND vm.MODELO = vv.MODELO)
                      INNER JOIN CAC_CONTATO cc ON (cc.EMPRESA = vp.EMPRESA AND cc.REVENDA = vp.REVENDA AND cc.CONTATO = vp.CONTATO)
                      INNER JOIN FAT_CLIENTE fc ON (cc.CLIENTE = fc.CLIENTE) 
                       LEFT JOIN FAT_PESSOA_FISICA fpf ON (fpf.CLIENTE = fc.CLIENTE) 
                       LEFT JOIN FAT_PESSOA_JURIDICA fpj ON (fpj.CLIENTE = fc.CLIENTE)
                      INNER JOIN FAT_VENDEDOR fv ON (fv.EMPRESA = vp.EMPRESA AND fv.REVENDA = vp.REVENDA AND fv.VENDEDOR = vp.VENDEDOR)
                      INNER JOIN VEI_NEGOCIACAO vn ON (vn.EMPRESA = vp.EMPRESA AND vn.REVENDA = vp.REVENDA AND vn.PROPOSTA = vp.PROPOSTA)
                           WHERE vp.EMPRESA = :empresa
                             AND vp.REVENDA = :revenda
	                         AND vp.PROPOSTA = :proposta";

            // Obter receives the named values as an anonymous object whose member names match the
            // :empresa, :revenda and :proposta placeholders.
            var model = DbContext.Obter<DadosComplementaresPropostaVendaVeiculoModel>(sql, new { empresa, revenda, proposta }, transaction);

            var dadosLorneren = _veiVeiculoModulo.ObterDadosLorneren(veiculo);

            // Null values from ObterDadosLorneren stay null, because "?? default(int?)" yields null.
            if (model != null)
            {
                model.ModalidadeVendaLorneren = dadosLorneren.ModalidadeVendaLorneren ?? default(int?);
                model.QtdParcelas = dadosLorneren.QtdParcelas ?? default(int?);
            }
            // PJ holds a value only when the customer has a FAT_PESSOA_JURIDICA row. In that case
            // the commercial phone, which comes from the individual-person table, is replaced by
            // the main phone. The null-conditional also covers a missing model.
            if (model?.PJ != null)
            {
                model.TelefoneComercial = model.Telefone;
            }

            return model;
        }

        /// <summary>
        /// Checks whether a vehicle's proposal has a front-cash record in situation 'A' or 'P' for
        /// the given empresa and revenda. It links the two through the contact code.
        /// </summary>
        public Boolean VerificaFrenteCaixa(String codVeiculo, Int32 empresa, Int32 revenda)
        {
            var sql = @"select 
                    PP.VEICULO Veiculo, FC.SITUACAO Situacao, FC.CONTATO Contato
                   from FAT_FRENTE_CAIXA FC,
                        VEI_PROPOSTA PP
                     where FC.EMPRESA  = PP.EMPRESA
                       and FC.REVENDA  = PP.REVENDA
                       and FC.CONTATO  = PP.CONTATO
                       and FC.EMPRESA  =  :empresa
                       and FC.REVENDA  =  :revenda
                       and PP.VEICULO  =  :codVeiculo
                       and FC.SITUACAO in ('A','P')";

            // The parameter names in the anonymous object match the placeholders :empresa,
            // :revenda and :codVeiculo.
            var informacoesFrenteCaixa = DbContext.Obter<VerificaFrenteCaixaModel>(sql, new
            {
                empresa,
                revenda,
                codVeiculo
            });

            // A record in 'P' throws saying the vehicle is at the front cash. A record in 'A'
            // throws saying the contact is in progress and where to change it. The message shows
            // an empty vehicle code when Veiculo is null. The method returns false when no record
            // matches.
            if (informacoesFrenteCaixa != null)
            {
                if (informacoesFrenteCaixa.Situacao == "P")
                {
                    throw new BeltaroException(string.Format($"Veículo [{informacoesFrenteCaixa.Veiculo ?? ""}] encontra-se no frente de caixa."));
                }
                else if (informacoesFrenteCaixa.Situacao == "A")
                {
                    throw new BeltaroException(string.Format($@"Contato [{ informacoesFrenteCaixa.Contato}] para o veículo [{informacoesFrenteCaixa.Veiculo ?? ""}] em andamento, para alterar o status para ""Pendente"" e emitir a nota fiscal acesse o menu
Faturamento > Consultas/Relatórios > Manutenção dos contatos do frente de caixa."));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads SITUACAO from the proposal that holds the vehicle in that empresa and revenda. The
        /// int? type lets the result carry no value.
        /// </summary>
        public int? GetSituacaoVeiculo(int empresa, int revenda, string veiculo)
        {
            var sql = $@" select SITUACAO 
                         from VEI_PROPOSTA 
                        where EMPRESA  =  :empresa
                          and REVENDA  =  :revenda
                          and VEICULO  =  :veiculo";

            return DbContext.ObterScalar<int?>(sql, new
            {
                empresa,
                revenda,
                veiculo
            });
        }

        /// <summary>
        /// Marks one proposal, identified by empresa, revenda and proposta, with NEGOCIACAO_FINAL =
        /// 1. A caller's transaction is passed through so the change commits or rolls back with its
        /// other writes.
        /// </summary>
        public void UpdateNegociacaoFinalVeiProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            var sql = $@" UPDATE VEI_PROPOSTA SET NEGOCIACAO_FINAL=1
               WHERE EMPRESA  = :empresa
                 AND REVENDA  = :revenda
                 AND PROPOSTA = :proposta ";

            DbContext.Execute(sql, new { empresa, revenda, proposta }, transaction);
        }

        /// <summary>
        /// Inserts a proposal row with only the eleven listed columns. Each placeholder is bound
        /// from the model property of the same name, and all other VEI_PROPOSTA columns are left to
        /// the table's defaults.
        /// </summary>
        public void InsertVeiPropostaSaidaVeiculo(VeiPropostaModel model, IDbTransaction transaction = null)
        {
            var sql = $@" INSERT
	                        INTO
	                        VEI_PROPOSTA(EMPRESA,
	                        REVENDA,
	                        PROPOSTA,
	                        VENDEDOR,
	                        NEGOCIACAO_FINAL,
	                        EMPRESA_VEICULO,
	                        VEICULO,
	                        CONTATO,
	                        DTA_EMISSAO,
	                        SITUACAO,
	                        CODTRIBUTACAO_VEICULO
	                        )
                        VALUES(:Empresa,
                        :Revenda,
                        :Proposta,
                        :Vendedor,
                        :NegociacaoFinal,
                        :EmpresaVeiculo,
                        :Veiculo,
                        :Contato,
                        :DtaEmissao,
                        :Situacao,
                        :CodtributacaoVeiculo)";

            DbContext.Execute(sql, model, transaction);
        }
    }
}
