/*
 * Totals, per part group, the purchase value of items on invoice headers with STATUS 'F' dated in
 * the chosen period. TIPO_FONTE splits each total into four buckets: 0 is FABRICA, 1 is REDE, 2 is
 * LOJAS, and any other value is OUTROS. Each bucket has a day column, which counts only rows dated
 * exactly dataFim, and a period (MES) column, which counts every row. The SQL is assembled in
 * pieces for four dialects: ORACLE, SQLSERVER, DB2 and any other value of Conexao.BancoDados().
 * The saved user defaults choose the value formula and the transaction filter. The query returns
 * rows per group, date and source, and these are folded into an in-memory table keyed by GRUPO,
 * then mapped to models.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Gerencial;
using MelveLin.Utils.Geral;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Gerencial.Modulos.Pecas
{
    public class PecasComprasModulo
    {
        /// <summary>
        /// Key for loading this user's saved filter defaults.
        /// </summary>
        public const string rota = "ConsultaGerencial/Pecas/Compras";

        public List<PecasComprasModel> ConsultaPecasCompras(GerencialConsultaModel filtroGer)
        {
            // Obtendo Parâmetros
            var dataInicio = filtroGer.dataInicio;
            var dataFim = filtroGer.dataFim;

            // Empresa
            var empresaRevenda = filtroGer.empresaRevenda;
            var empresaAusente = empresaRevenda == "";

            // Parâmetros do Relatório
            var filtroUser = new GerDefault().ObterDefault<FiltrosPecasCompras>(filtroGer.codigoFilial, rota, filtroGer.codigoUsuario);
            if (filtroUser == null) filtroUser = new FiltrosPecasCompras();
            var ignorarVendasInternas = filtroUser.ignorarVendasInternas;
            var transacoesCompras = filtroUser.transacoesCompras;
            var valorConsiderar = filtroUser.valorConsiderar;

            var bancoDados = Conexao.BancoDados();

            // Result table with one row per GRUPO. The primary key lets Rows.Find locate the row
            // to add to, and it rejects a second row with the same group.
            DataTable dt = new DataTable("PECAS_COMPRAS");
            dt.Columns.Add("GRUPO", typeof(int));
            dt.Columns.Add("DES_GRUPO", typeof(string));
            dt.Columns.Add("FABRICA_DIA", typeof(float));
            dt.Columns.Add("REDE_DIA", typeof(float));
            dt.Columns.Add("LOJAS_DIA", typeof(float));
            dt.Columns.Add("OUTROS_DIA", typeof(float));
            dt.Columns.Add("FABRICA_MES", typeof(float));
            dt.Columns.Add("REDE_MES", typeof(float));
            dt.Columns.Add("LOJAS_MES", typeof(float));
            dt.Columns.Add("OUTROS_MES", typeof(float));
            dt.Columns.Add("TOTAL", typeof(float));

            dt.Columns.Add("DES_GRUPO_ORD", typeof(string));
            dt.Columns.Add("_ORDEMLINHA", typeof(string));

            dt.PrimaryKey = new DataColumn[] { dt.Columns["GRUPO"] };

            string sql;
            // Select head per dialect. ORACLE and the generic branch read the group description
            // through a correlated subquery wrapped in max, and their strings differ only in
            // whitespace. DB2 takes it from the LATERAL alias PGR, which is added to the FROM
            // below.
            if (bancoDados == "ORACLE")
            {
                sql = " select max((SELECT GRP.DES_GRUPO " +
                          "              FROM PEC_ITEM_ESTOQUE PIE, PEC_GRUPO GRP " +
                          "              WHERE GRP.GRUPO = PIE.GRUPO " +
                          "                AND GRP.MARCA = PIE.MARCA " +
                          "                AND PIE.EMPRESA = FMI.EMPRESA " +
                          "                AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)) DES_GRUPO," +
                           "        PIE.GRUPO, FMC.DTA_ENTRADA_SAIDA, ";
            }
            else if (bancoDados != "DB2")
            {
                sql = " select max((SELECT GRP.DES_GRUPO " +
                          "              FROM PEC_ITEM_ESTOQUE PIE, PEC_GRUPO GRP " +
                          "              WHERE GRP.GRUPO = PIE.GRUPO " +
                          "                AND GRP.MARCA = PIE.MARCA " +
                          "                AND PIE.EMPRESA = FMI.EMPRESA " +
                          "                AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)) DES_GRUPO," +
                           "        PIE.GRUPO, " +
                           "        FMC.DTA_ENTRADA_SAIDA, ";
            }
            else
            {
                sql = " select max(PGR.DESCRICAO) DES_GRUPO," +
                           "        PIE.GRUPO, " +
                           "        FMC.DTA_ENTRADA_SAIDA, ";
            }
            // ORACLE and SQLSERVER read TIPO_FONTE from the FAT_FONTE FF join added after the
            // FROM. The other dialects fetch it with a scalar subquery per row.
            if (bancoDados == "ORACLE" || bancoDados == "SQLSERVER")
            {
                sql += " cast(FMC.FONTE as number(2)) FONTE, " +
                    " cast(FF.TIPO_FONTE as number(1)) TIPO_FONTE, ";
            }
            else
            {
                sql += " FMC.FONTE FONTE, " +
                    "(select TIPO_FONTE from " +
                    " FAT_FONTE where " +
                    " FONTE = FMC.FONTE) TIPO_FONTE,";
            }
            string _ValorCompra;
            // A valorConsiderar of 0 sums the real item total minus its discount, with a NULL
            // discount counted as 0. Any other value sums VAL_CUSTO_MEDIO.
            if (valorConsiderar == 0)
            {
                _ValorCompra = " sum(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) VALOR_COMPRA ";
            }
            else
            {
                _ValorCompra = " sum(FMI.VAL_CUSTO_MEDIO) VALOR_COMPRA ";
            }
            // FMC is listed last here because the left outer join appended next binds to the last
            // table in the comma list, and its ON clause refers to FMC.
            if (bancoDados == "ORACLE" || bancoDados == "SQLSERVER")
            {
                sql += _ValorCompra +
            " from FAT_MOVIMENTO_ITEM FMI, " +
            "      PEC_ITEM_ESTOQUE PIE,  " +
            "      FAT_TIPO_TRANSACAO TT, " +
            "      FAT_MOVIMENTO_CAPA FMC  ";

            }
            else if (bancoDados != "DB2")
            {

                sql += _ValorCompra +
            " from FAT_MOVIMENTO_ITEM FMI, " +
                "      FAT_MOVIMENTO_CAPA FMC, " +
            "      PEC_ITEM_ESTOQUE PIE,  " +
            "      FAT_TIPO_TRANSACAO TT ";
            }
            else
            {

                // The DB2 LATERAL subquery gives each PIE row its group description as
                // PGR.DESCRICAO.
                sql += _ValorCompra +
            " from FAT_MOVIMENTO_ITEM FMI, " +
                "      FAT_MOVIMENTO_CAPA FMC, " +
            "      PEC_ITEM_ESTOQUE PIE,  " +
            "      FAT_TIPO_TRANSACAO TT,  " +
            "LATERAL (SELECT DES_GRUPO AS DESCRICAO " +
            "         FROM PEC_GRUPO " +
            "         WHERE PIE.GRUPO = GRUPO " +
            "         AND   PIE.MARCA = MARCA) AS PGR";
            }
            if (bancoDados == "ORACLE" || bancoDados == "SQLSERVER")
            {
                sql += " left outer join FAT_FONTE FF on (FMC.FONTE = FF.FONTE)";
            }
            // Tables are joined through WHERE equalities on the full invoice key: company,
            // dealership, number, series, transaction type and counter.
            sql += " where FMC.EMPRESA = FMI.EMPRESA " +
            "    and FMC.REVENDA = FMI.REVENDA " +
            "    and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
            "    and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL " +
            "    and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO " +
            "    and FMC.CONTADOR = FMI.CONTADOR " +
            "    and FMI.EMPRESA = PIE.EMPRESA " +
            "    and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE " +
            "    and FMC.TIPO_TRANSACAO = TT.TIPO_TRANSACAO " +
            "    and FMC.STATUS = 'F'" +
            "   and FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, bancoDados) +
            "   and " + CNPUtils.DataPSql(dataFim, bancoDados);

            if (empresaRevenda != "" && !empresaAusente)
            {
                sql = sql + " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ")";
            }

            if (transacoesCompras.Length < 1)
            {
                sql += " and TT.TIPO = 'E' ";
                if (ignorarVendasInternas)
                {
                    sql += " and TT.SUBTIPO_TRANSACAO = 'N' ";
                }
                else
                {
                    sql += " and TT.SUBTIPO_TRANSACAO IN ('N','I') ";
                }
            }

            else
            {
                sql = sql + " and TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(transacoesCompras) + ")";
            }

            // The grouping matches the select per dialect. In the positional form, 2, 3, 4 and 5
            // are GRUPO, DTA_ENTRADA_SAIDA, FONTE and TIPO_FONTE, because column 1 is the
            // aggregated DES_GRUPO. DB2 groups by name except for position 5, the TIPO_FONTE
            // subquery.
            if (bancoDados == "ORACLE" || bancoDados == "SQLSERVER")
            {
                sql += " group by pie.grupo, fmc.dta_entrada_saida, fmc.fonte, ff.tipo_fonte ";
            }
            else if (bancoDados != "DB2")
            {
                sql += " group by 2,3,4,5 ";
            }
            else
            {
                sql += " group by PIE.GRUPO, FMC.DTA_ENTRADA_SAIDA, FMC.FONTE, 5 ";
            }
            // Each returned row is one combination of group, entry date and source with its summed
            // value.
            DataTable dtTanque = Conexao.GetInstance().GetData(sql).Tables[0];
            int tipoFonte;
            double valorVendaPecas = 0;
            double valorFonteFabrica = 0;
            double valorFonteRede = 0;
            double valorFonteLoja = 0;
            double valorFonteOutros = 0;
            double valorVendaPecasMesFabrica = 0;
            double valorVendaPecasMesRede = 0;
            double valorVendaPecasMesLoja = 0;
            double valorVendaPecasMesOutros = 0;



            // Folds each query row into its group's row. The value is added to TOTAL and to the
            // MES column of its bucket, and also to the DIA column when the row's date equals
            // dataFim. For example, with dataFim on the 31st, a type-1 row of the 31st adds to
            // REDE_DIA and REDE_MES, while a row of the 15th adds only to REDE_MES.
            foreach (DataRow dr in dtTanque.Rows)
            {
                if (dr["FONTE"] == null)
                {
                    tipoFonte = 0;
                }
                else
                {
                    if (dr["TIPO_FONTE"] == null)
                    {
                        tipoFonte = 0;
                    }
                    else
                    {
                        tipoFonte = dr["TIPO_FONTE"].ToString().ToInt();
                    }
                }
                double valor = dr["VALOR_COMPRA"].ToString().ToFloat();
                // A null result means this group has not been seen yet, so a new row is built
                // below.
                DataRow drPeca = dt.Rows.Find(dr["GRUPO"].ToString().ToInt());

                if (drPeca != null)
                {
                    drPeca["TOTAL"] = (drPeca["TOTAL"].ToString().ToFloat() + valor);
                    valorVendaPecas += valor;
                    // The comparison is an exact DateTime equality, so a dataFim that carries a
                    // time of day matches no row.
                    if (dr["DTA_ENTRADA_SAIDA"].ToString().ToDateTime() == dataFim)
                    {
                        if (tipoFonte == 0)
                        {
                            drPeca["FABRICA_DIA"] = (drPeca["FABRICA_DIA"].ToString().ToFloat() + valor);
                            valorFonteFabrica += valor;
                        }
                        else if (tipoFonte == 1)
                        {
                            drPeca["REDE_DIA"] = (drPeca["REDE_DIA"].ToString().ToFloat() + valor);
                            valorFonteRede += valor;
                        }
                        else if (tipoFonte == 2)
                        {
                            drPeca["LOJAS_DIA"] = (drPeca["LOJAS_DIA"].ToString().ToFloat() + valor);
                            valorFonteLoja += valor;
                        }
                        else
                        {
                            drPeca["OUTROS_DIA"] = (drPeca["OUTROS_DIA"].ToString().ToFloat() + valor);
                            valorFonteOutros += valor;
                        }

                    }
                    if (tipoFonte == 0)
                    {
                        drPeca["FABRICA_MES"] = (drPeca["FABRICA_MES"].ToString().ToFloat() + valor);
                        valorVendaPecasMesFabrica += valor;
                    }
                    else if (tipoFonte == 1)
                    {
                        drPeca["REDE_MES"] = (drPeca["REDE_MES"].ToString().ToFloat() + valor);
                        valorVendaPecasMesRede += valor;
                    }
                    else if (tipoFonte == 2)
                    {
                        drPeca["LOJAS_MES"] = (drPeca["LOJAS_MES"].ToString().ToFloat() + valor);
                        valorVendaPecasMesLoja += valor;
                    }
                    else
                    {
                        drPeca["OUTROS_MES"] = (drPeca["OUTROS_MES"].ToString().ToFloat() + valor);
                        valorVendaPecasMesOutros += valor;
                    }
                }
                else
                {
                    // A new row receives only the columns of this row's bucket. The other bucket
                    // columns stay unset until a later row for the same group fills them.
                    drPeca = dt.NewRow();
                    drPeca["_ORDEMLINHA"] = "";
                    // The string is assigned to the int GRUPO column, which the DataTable converts
                    // to its column type.
                    drPeca["GRUPO"] = dr["GRUPO"].ToString();
                    drPeca["DES_GRUPO"] = dr["DES_GRUPO"].ToString();
                    drPeca["DES_GRUPO_ORD"] = dr["DES_GRUPO"].ToString();
                    drPeca["TOTAL"] = valor;
                    valorVendaPecas += valor;
                    if (dr["DTA_ENTRADA_SAIDA"].ToString().ToDateTime() == dataFim)
                    {
                        if (tipoFonte == 0)
                        {
                            drPeca["FABRICA_DIA"] = valor;
                            valorFonteFabrica += valor;
                        }
                        else if (tipoFonte == 1)
                        {
                            drPeca["REDE_DIA"] = valor;
                            valorFonteRede += valor;
                        }
                        else if (tipoFonte == 2)
                        {
                            drPeca["LOJAS_DIA"] = valor;
                            valorFonteLoja += valor;
                        }
                        else
                        {
                            drPeca["OUTROS_DIA"] = valor;
                            valorFonteOutros += valor;
                        }

                    }
                    if (tipoFonte == 0)
                    {
                        drPeca["FABRICA_MES"] = valor;
                        valorVendaPecasMesFabrica += valor;
                    }
                    else if (tipoFonte == 1)
                    {
                        drPeca["REDE_MES"] = valor;
                        valorVendaPecasMesRede += valor;
                    }
                    else if (tipoFonte == 2)
                    {
                        drPeca["LOJAS_MES"] = valor;
                        valorVendaPecasMesLoja += valor;
                    }
                    else
                    {
                        drPeca["OUTROS_MES"] = valor;
                        valorVendaPecasMesOutros += valor;
                    }
                    // The row is added only after all its columns are set. Adding it enforces the
                    // uniqueness of GRUPO.
                    dt.Rows.Add(drPeca);
                }
            }

            return new DataTableMapper<PecasComprasModel>().DataTableToClass(dt);
        }


    }
}
