/*
 * Builds a per-model vehicle sales table from two SQL queries merged into one DataTable keyed by
 * MODELO and DES_MODELO. The first query totals the transactions chosen as returns and stores them
 * negated. The second query totals normal sales, optionally unioned with direct and fleet sales
 * read from VEI_VEICULO, and adds them into rows with the same key. Margin columns and percentages
 * are then derived from the merged amounts. Last, the stock list from VeiculosEstoqueModulo is
 * counted per model to fill ESTOQUE_GIRO and the GIRO ratio.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Extensions;
using System;
using System.Data;
using MelveLin.Utils.Gerencial;
using Newtonsoft.Json;

namespace MelveLin.Gerencial.Modulos.Veiculos
{
    /// <summary>
    /// Holds no fields, so each call to ConsultaVeiculosModelo builds its queries and its table
    /// from its arguments alone.
    /// </summary>
    public class VeiculosModeloModulo
    {
        /// <summary>
        /// Empty strings switch off the optional filters: empresaRevenda, Familia, DeptoVeiculo,
        /// Cortesia and TransVendaInterna. NovoUsado 0 selects 'N' vehicles, 1 selects 'U', and any
        /// other value applies no filter. When TransDevolucao is empty, returns are taken by
        /// transaction TIPO and SUBTIPO. SituacaoEstoqueVE and FamiliaVE are only passed on to the
        /// stock query.
        /// </summary>
        public DataTable ConsultaVeiculosModelo(DateTime dataInicio, DateTime dataFim, string empresaRevenda, string Cortesia, string TransVendaInterna, int ConsiderarRevenda, string Familia, string TransDevolucao, bool VendaDireta, bool ImprimirSomentePeriodo, int NovoUsado, string DeptoVeiculo, string SituacaoEstoqueVE, string FamiliaVE)
        {
            // Running totals over every row except the one whose MODELO is 'ZZZZZZZZZA'; they are
            // filled in the margin loop.
            double TModeloRentabilidade = 0, TModeloRentabilidadePer = 0, TModeloRentabilidadeLiq = 0, TModeloRentabilidadeLiqPer = 0;
            DateTime dtinicio = dataInicio, dtfim = dataFim;
            string empresaRevendaAux = empresaRevenda;
            // True when no empresa/revenda list is given. The empresa/revenda filters below
            // therefore apply only to a non-empty list.
            bool soEmpRevAux = empresaRevendaAux == "";
            string bancoLocal = Conexao.BancoDados();
            int novoUsadoAux = NovoUsado;
            bool imprimirpAux = ImprimirSomentePeriodo;
            string deptoVeic = DeptoVeiculo;
            // cortesiaVeic holds the same value as cortesiaAux; the sales query reads it and the
            // returns query reads cortesiaAux.
            string cortesiaAux = Cortesia, vendaintAux = TransVendaInterna, familiaAux = Familia, Sqlcmd = "", Sqlcmd2 = "", TModeloDAux = TransDevolucao, cortesiaVeic = Cortesia;
            bool vendaDireta = VendaDireta;
            // Any nonzero ConsiderarRevenda counts as true; for example, 2 behaves like 1.
            bool considRevAux = ConsiderarRevenda == 0 ? false : true;

            System.Data.DataSet Ds_Modelo;
            System.Data.DataSet Ds;

            // Returns query: one row per model and description with count, courtesy, internal
            // sale, sale, cost and present/historic values.
            Sqlcmd = " select VEI.MODELO,         MOD.DES_MODELO,         COUNT(FMV.VEICULO) QUANTIDADE, ";
            // CORTESIA reads LCBC.VALOR, so the column only works with the MontaSqlLucroBruto join
            // appended below. With no courtesy list a zero column is selected, so the reading loop
            // always finds CORTESIA.
            if (cortesiaAux != "")
            {
                if (considRevAux)
                    Sqlcmd += "CAST(SUM(LCBC.VALOR) AS NUMERIC(13,2)) CORTESIA, ";
                else
                    Sqlcmd += "CAST(SUM(LCBC.VALOR) AS NUMERIC(13,2)) CORTESIA, ";
            }
            else
            {
                Sqlcmd += "CAST(0 AS NUMERIC(13,2)) CORTESIA, ";
            }
            // VINI1 and VINI2 must come from the MontaSqlVendaInterna join added later. The
            // internal sale value is the first sum minus the second, with missing values counted
            // as 0.
            if (vendaintAux != "")
            {
                if (considRevAux)
                    Sqlcmd += "CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,    ";
                else
                    Sqlcmd += "CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,    ";
            }
            else
            {
                Sqlcmd += "CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, ";
            }
            // The discount is coalesced per row, so a null VAL_DESCONTO counts as 0. The three
            // FuncoesGeraisUtils fragments are built against the aliases PRO and VEI, so those
            // joins must keep these names.
            Sqlcmd += @"        SUM((FMV.VAL_TOTAL - coalesce(FMV.VAL_DESCONTO,0))) VALOR_VENDA, " +
        @"        SUM(FMV.VAL_CUSTO) VALOR_CUSTO, " +
        @"        SUM(" + FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + @") VALOR_VENDA_PRES, " +
        @"        SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoHistorico("PRO", "VEI") + @") VALOR_CUSTO_HIST,
        SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoPresente("PRO", "VEI") + @") VALOR_CUSTO_PRES" +
        @" from FAT_MOVIMENTO_CAPA FMC " +
        @" inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, " +
        @"                          CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO, VAL_CUSTO " +
        @"                                        from FAT_MOVIMENTO_VEICULO) FMV " +
        @" on (FMV.EMPRESA            = FMC.EMPRESA " +
        @"  and FMV.REVENDA            = FMC.REVENDA " +
        @"  and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
        @"  and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL " +
        @"  and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO " +
        @"  and FMV.CONTADOR           = FMC.CONTADOR) " +
        @" inner join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, VAL_PRESENTE_VENDA " +
        @"                             from VEI_VEICULO) VEI " +
        @" on (VEI.EMPRESA = FMV.EMPRESA " +
        @"  and VEI.VEICULO = FMV.VEICULO) " +
        @" inner join (select EMPRESA, MODELO, FAMILIA, DES_MODELO " +
        @"                         from VEI_MODELO) MOD " +
        @" on (MOD.EMPRESA = VEI.EMPRESA " +
        @"  and MOD.MODELO  = VEI.MODELO) " +
        @" inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO " +
        @"                      from FAT_TIPO_TRANSACAO) TT " +
        @" on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) ";

            // FME is the movement named by FMC.FATOPERACAO_ORIGINAL. The proposal join uses its
            // empresa, revenda and contato when it exists and FMC's own values otherwise, and
            // skips proposals with SITUACAO '8'. Both joins are outer joins, so movements without
            // a proposal still count.
            Sqlcmd += @" left outer join (select empresa, revenda, contato, fatoperacao " +
          @"                       from fat_movimento_capa) FME " +
          @" on (fme.empresa = fmc.empresa " +
          @"  and fme.revenda = fmc.revenda " +
          @"  and fme.fatoperacao = fmc.fatoperacao_original)" +
          @" left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, SITUACAO, " +
          @"  DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, EMPRESA_VEICULO, VEICULO " +
          @"            from VEI_PROPOSTA) PRO " +
          @" on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA) " +
          @" and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA) " +
          @" and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO) " +
          @" and PRO.SITUACAO != '8') ";

            if (cortesiaAux != "")
            {
                // Appended only when a courtesy list is given, matching the CORTESIA column chosen
                // above.
                Sqlcmd += ConsultaGerencialUtils.MontaSqlLucroBruto("C", cortesiaAux);
            }

            if (vendaintAux != "")
            {
                // Always receives dataInicio and dataFim, even when ImprimirSomentePeriodo is
                // false and the movement dates use the other range.
                Sqlcmd += ConsultaGerencialUtils.MontaSqlVendaInterna("I", vendaintAux, dtinicio, dtfim, bancoLocal);
            }
            // Every other filter below is appended with AND after this base condition.
            Sqlcmd += @" where FMC.STATUS = 'F' ";

            // With ConsiderarRevenda set, movements are matched by their origin empresa/revenda
            // instead of the empresa/revenda that issued them.
            if (empresaRevendaAux != "" && !soEmpRevAux)
            {
                if (considRevAux)
                {
                    Sqlcmd += @" and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
                else
                {
                    Sqlcmd += @" and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "FMC.EMPRESA", "FMC.REVENDA", 2) + ")";
                }
            }


            if (novoUsadoAux == 0)
            {
                Sqlcmd += @"   and VEI.NOVO_USADO = 'N'";
            }
            else if (novoUsadoAux == 1)
            {
                Sqlcmd += @"   and VEI.NOVO_USADO = 'U'";
            }
            if (familiaAux != "")
            {
                Sqlcmd += @"   and MOD.FAMILIA IN (" + ConsultaGerencialUtils.PreparaIn(familiaAux) + ")";
            }

            // An explicit TransDevolucao list replaces the TIPO 'E' / SUBTIPO 'D' rule entirely;
            // the two are never combined.
            if (TModeloDAux.Length < 1)
            {
                Sqlcmd += @"   and (TT.TIPO = 'E'" +
          @"    and TT.SUBTIPO_TRANSACAO = 'D') ";
            }
            else
            {
                Sqlcmd += @"   and (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(TModeloDAux) + "))";
            }

            // When true, the range is dataInicio to dataFim. Otherwise dataInicio is ignored and
            // the range runs from dataFim.PrimeiroDia() to dataFim.
            if (imprimirpAux)
            {
                Sqlcmd += @"   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dtinicio, bancoLocal) + " and " + CNPUtils.DataPSql(dtfim, bancoLocal) + ") ";
            }
            else
            {
                Sqlcmd += @"   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataFim.PrimeiroDia(), bancoLocal) + " and " + CNPUtils.DataPSql(dataFim, bancoLocal) + ") ";
            }

            if (deptoVeic != "")
            {
                Sqlcmd += @" and FMC.DEPARTAMENTO in (" + ConsultaGerencialUtils.PreparaIn(deptoVeic) + ")";
            }

            // Grouping by both columns gives one row per model/description pair, which matches the
            // table's primary key.
            Sqlcmd += @" group by VEI.MODELO, MOD.DES_MODELO ";

            
            

            // The first table of the result is read below. Each row carries MODELO, DES_MODELO and
            // the aggregate columns selected above.
            Ds_Modelo = Conexao.GetInstance().GetData(Sqlcmd, null, false);
            Ds = new DataSet();
            // None of these columns is given a DataType, so all are strings. Every numeric value
            // is written with ToString and read back with float.Parse or int.Parse.
            Ds.Tables.Add("VEICULO_MODELO");
            Ds.Tables[0].Columns.Add("MODELO");
            Ds.Tables[0].Columns.Add("DES_MODELO");
            Ds.Tables[0].Columns.Add("VAL_VENDA");
            Ds.Tables[0].Columns.Add("VAL_CUSTO");
            Ds.Tables[0].Columns.Add("RENTABILIDADE");
            Ds.Tables[0].Columns.Add("RENTABILIDADE_PER");
            Ds.Tables[0].Columns.Add("QUANTIDADE");
            Ds.Tables[0].Columns.Add("RENTABILIDADE_LIQ");
            Ds.Tables[0].Columns.Add("RENTABILIDADE_LIQ_PER");
            Ds.Tables[0].Columns.Add("VAL_VENDA_PRES");
            Ds.Tables[0].Columns.Add("VAL_CUSTO_HIST");
            Ds.Tables[0].Columns.Add("VAL_CUSTO_PRES");
            Ds.Tables[0].Columns.Add("GIRO");
            Ds.Tables[0].Columns.Add("QTDE_GIRO");
            Ds.Tables[0].Columns.Add("ESTOQUE_GIRO");
            Ds.Tables[0].Columns.Add("DES_MODELO_ORD");
            Ds.Tables[0].Columns.Add("_ORDEMLINHA");
            Ds.Tables[0].Columns.Add("CORTESIA");
            Ds.Tables[0].Columns.Add("VENDA_INTERNA");
            // The key on MODELO and DES_MODELO is what makes Rows.Find work in the sales merge.
            // Rows.Add rejects a second row with the same pair.
            DataColumn[] key = new DataColumn[2];
            key[0] = Ds.Tables[0].Columns[0];
            key[1] = Ds.Tables[0].Columns[1];
            Ds.Tables[0].PrimaryKey = key;
            // When there are no returns, the table starts empty and the sales loop creates every
            // row.
            if (Ds_Modelo.Tables[0].Rows.Count > 0)
            {
                string modelo;
                string descModelo;
                string valor1; string valor2; int quant;
                foreach (DataRow Dr in Ds_Modelo.Tables[0].Rows)
                {
                    modelo = Dr["MODELO"].ToString();
                    descModelo = Dr["DES_MODELO"].ToString();
                    valor1 = Dr["VALOR_VENDA"].ToString();
                    valor2 = Dr["VALOR_CUSTO"].ToString();
                    // float.Parse and int.Parse here need numeric text. A DBNull aggregate becomes
                    // an empty string, which they throw on.
                    quant = int.Parse(Dr["QUANTIDADE"].ToString());
                    float valorCustoHist = float.Parse(Dr["VALOR_CUSTO_HIST"].ToString());
                    float valorCustoPres = float.Parse(Dr["VALOR_CUSTO_PRES"].ToString());

                    float cortesia = float.Parse(Dr["CORTESIA"].ToString());
                    float vendaInt = float.Parse(Dr["VAL_VENDA_INTERNA"].ToString());
                    float valorVendaPres;
                    // The present sale value falls back to the plain sale sum when it is not
                    // positive. For example, VALOR_VENDA_PRES 0 with VALOR_VENDA 90000 stores
                    // 90000.
                    if (float.Parse(Dr["VALOR_VENDA_PRES"].ToString()) > 0)
                        valorVendaPres = float.Parse(Dr["VALOR_VENDA_PRES"].ToString());
                    else
                        valorVendaPres = float.Parse(Dr["VALOR_VENDA"].ToString());

                    DataRow Drt = Ds.Tables[0].NewRow();
                    Drt["_ORDEMLINHA"] = "";
                    Drt["MODELO"] = modelo;
                    Drt["DES_MODELO"] = descModelo;
                    // Returns are stored negated so that the sales merge can simply add. For
                    // example, 2 returned units worth 180000 become QUANTIDADE "-2" and VAL_VENDA
                    // "-180000".
                    Drt["CORTESIA"] = (cortesia * -1).ToString();
                    Drt["VENDA_INTERNA"] = (vendaInt * -1).ToString();
                    Drt["VAL_VENDA"] = (float.Parse(valor1) * -1).ToString();
                    Drt["VAL_CUSTO"] = (float.Parse(valor2) * -1).ToString();
                    Drt["QUANTIDADE"] = (quant * -1).ToString();
                    Drt["VAL_CUSTO_HIST"] = (valorCustoHist * -1).ToString();
                    Drt["VAL_CUSTO_PRES"] = (valorCustoPres * -1).ToString();
                    Drt["VAL_VENDA_PRES"] = (valorVendaPres * -1).ToString();
                    // QTDE_GIRO starts at minus the returned count, so returns reduce the turnover
                    // numerator as well.
                    Drt["QTDE_GIRO"] = (int.Parse(Dr["QUANTIDADE"].ToString()) * -1).ToString();
                    Ds.Tables[0].Rows.Add(Drt);
                }
            }
            
            // Sales query: only the select list and the transaction filter differ from the returns
            // query. The same joins and filters follow.
            Sqlcmd = " select VEI.MODELO, ";
            if (vendaDireta)
            {
                // With direct sales enabled, normal sales carry a 'V.NORMAL   - ' prefix and all
                // descriptions are cast to VARCHAR(53), so both halves of the union have the same
                // column type.
                Sqlcmd += "  CAST('V.NORMAL   - ' || MOD.DES_MODELO AS VARCHAR(53)) DES_MODELO,";
            }
            else
            {
                Sqlcmd += "  CAST(MOD.DES_MODELO AS VARCHAR(53)) DES_MODELO,";
            }
            Sqlcmd += @"       count(FMV.VEICULO) QUANTIDADE, ";
           
            if (cortesiaVeic != "")
            {
                Sqlcmd += "CAST(SUM(LCBC.VALOR) AS NUMERIC(13,2)) CORTESIA, ";
            }
            else
            {
                Sqlcmd += "CAST(0 AS NUMERIC(13,2)) CORTESIA, ";
            }
            if (vendaintAux != "")
            {
                Sqlcmd += "CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,    ";
            }
            else
            {
                Sqlcmd += "CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, ";
            }
            // The column order here must match the union's select list further down, because UNION
            // pairs columns by position.
            Sqlcmd += @"       (sum(FMV.VAL_TOTAL) - sum(FMV.VAL_DESCONTO)) VALOR_VENDA, " +
       @"        sum(FMV.VAL_CUSTO) VALOR_CUSTO, " +
       @"        sum(" + FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + @") VALOR_VENDA_PRES, " +
       @"        SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoHistorico("PRO", "VEI") + @") VALOR_CUSTO_HIST," +
       @"       SUM(" + FuncoesGeraisUtils.MontaSQLValorCustoPresente("PRO", "VEI") + @") VALOR_CUSTO_PRES" +
       @" from FAT_MOVIMENTO_CAPA FMC " +
       @" inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, " +
        @"                          CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO, VAL_CUSTO " +
        @"                                        from FAT_MOVIMENTO_VEICULO) FMV " +
        @" on (FMV.EMPRESA            = FMC.EMPRESA " +
        @"  and FMV.REVENDA            = FMC.REVENDA " +
        @"  and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
        @"  and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL " +
        @"  and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO " +
        @"  and FMV.CONTADOR           = FMC.CONTADOR) " +
        @" inner join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, VAL_PRESENTE_VENDA " +
        @"                             from VEI_VEICULO) VEI " +
        @" on (VEI.EMPRESA = FMV.EMPRESA " +
        @"  and VEI.VEICULO = FMV.VEICULO) " +
        @" inner join (select EMPRESA, MODELO, FAMILIA, DES_MODELO " +
        @"                         from VEI_MODELO) MOD " +
        @" on (MOD.EMPRESA = VEI.EMPRESA " +
        @"  and MOD.MODELO  = VEI.MODELO) " +
        @" inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO " +
        @"                      from FAT_TIPO_TRANSACAO) TT " +
        @" on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) ";

            Sqlcmd += @" left outer join (select empresa, revenda, contato, fatoperacao " +
         @"                        from fat_movimento_capa) FME " +
         @" on (fme.empresa = fmc.empresa " +
         @"  and fme.revenda = fmc.revenda " +
         @"  and fme.fatoperacao = fmc.fatoperacao_original)" +
         @" left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, SITUACAO, " +
         @"  DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, EMPRESA_VEICULO, VEICULO " +
         @"            from VEI_PROPOSTA) PRO " +
         @" on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA) " +
         @" and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA) " +
         @" and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO) " +
         @" and PRO.SITUACAO != '8') ";

            if (cortesiaVeic != "")
            {
                Sqlcmd += ConsultaGerencialUtils.MontaSqlLucroBruto("C", cortesiaVeic);
            }
            if (vendaintAux != "")
            {
                Sqlcmd += ConsultaGerencialUtils.MontaSqlVendaInterna("I", vendaintAux, dtinicio, dtfim, bancoLocal);
            }
            // Normal sales only (TIPO 'S', SUBTIPO 'N'). TransDevolucao plays no part in this
            // query.
            Sqlcmd += @" where FMC.STATUS = 'F' " +
             @"   and TT.TIPO =  'S' " +
             @"   and TT.SUBTIPO_TRANSACAO = 'N' ";

            if (empresaRevendaAux != "" && !soEmpRevAux)
            {
                if (considRevAux)
                {
                    Sqlcmd += @" and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
                else
                {
                    Sqlcmd += @" and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "FMC.EMPRESA", "FMC.REVENDA", 2) + ")";
                }

            }
            // The same N/U mapping as in the returns query.
            if (novoUsadoAux == 0)
            {
                Sqlcmd += @"   and VEI.NOVO_USADO = 'N'";
            }
            else if (novoUsadoAux == 1)
            {
                Sqlcmd += @"   and VEI.NOVO_USADO = 'U'";
            }
            if (familiaAux != "")
            {
                Sqlcmd += @"   and MOD.FAMILIA IN (" + ConsultaGerencialUtils.PreparaIn(familiaAux) + ")";
            }

            if (imprimirpAux)
            {
                Sqlcmd += @"   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dtinicio, bancoLocal) + " and " + CNPUtils.DataPSql(dtfim, bancoLocal) + ") ";
            }
            else
            {
                Sqlcmd += @"   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataFim.PrimeiroDia(), bancoLocal) + " and " + CNPUtils.DataPSql(dataFim, bancoLocal) + ") ";
            }
            if (deptoVeic != "")
            {
                Sqlcmd += @" and FMC.DEPARTAMENTO in (" + ConsultaGerencialUtils.PreparaIn(deptoVeic) + ")";
            }
            Sqlcmd += @" group by VEI.MODELO, MOD.DES_MODELO ";


            // UNION also removes duplicate rows. The two halves cannot collide, because their
            // descriptions carry different prefixes.
            if (vendaDireta)
            {
                // Direct and fleet sales come from VEI_VEICULO through its VD seller, and only
                // vehicles with a credit notification date count. VAL_PRESENTE_VENDA is used for
                // both sale columns and VAL_COMPRA for all three cost columns; courtesy and
                // internal sale are zero.
                Sqlcmd += " union " +
     @" select VEI.MODELO, " +
     @"        CAST(CASE VEI.TIPO_VENDA
              WHEN 'F' THEN 'V.FROTISTA - ' || MOD.DES_MODELO
              ELSE 'V.DIRETA   - ' || MOD.DES_MODELO
        END AS VARCHAR(53)) DES_MODELO,
        count(VEI.VEICULO) QUANTIDADE, " +
 @"        CAST(SUM(0) AS NUMERIC(13,2)) CORTESIA, " +
 @"         CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA, " +
 @"         sum(VEI.VAL_PRESENTE_VENDA) VALOR_VENDA, " +
 @"         sum(VEI.VAL_COMPRA) VALOR_CUSTO, " +
 @"         sum(VEI.VAL_PRESENTE_VENDA) VALOR_VENDA_PRES, " +
 @"         sum(VEI.VAL_COMPRA) VALOR_CUSTO_HIST, " +
 @"         sum(VEI.VAL_COMPRA) VALOR_CUSTO_PRES " +
 @"   from VEI_VEICULO VEI, " +
 @"       VEI_MODELO MOD, " +
 @"        FAT_VENDEDOR VEN " +
 @"  where VEI.EMPRESA = MOD.EMPRESA " +
 @"  and   VEI.MODELO = MOD.MODELO " +
 @"  and   VEI.EMPRESA_VENDEDOR_VD = VEN.EMPRESA " +
 @"  and   VEI.REVENDA_VENDEDOR_VD = VEN.REVENDA " +
 @"  and   VEI.VENDEDOR_VD = VEN.VENDEDOR " +
 @"  and   VEI.VENDEDOR_VD IS NOT NULL " +
 @"  and   VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL " +
 @"  and   VEI.TIPO_VENDA IN ('D', 'F') " +
 @"";
                // The same range rule as above, applied to VEI.DTA_VENDA because this half has no
                // movement.
                if (imprimirpAux)
                {
                    Sqlcmd += @"   and (VEI.DTA_VENDA between " + CNPUtils.DataPSql(dtinicio, bancoLocal) + " and " + CNPUtils.DataPSql(dtfim, bancoLocal) + ") ";
                }
                else
                {
                    Sqlcmd += @"   and (VEI.DTA_VENDA between " + CNPUtils.DataPSql(dataFim.PrimeiroDia(), bancoLocal) + " and " + CNPUtils.DataPSql(dataFim, bancoLocal) + ") ";
                }

                if (empresaRevendaAux != "" && !soEmpRevAux)
                {
                    if (considRevAux)
                    {
                        // The seller's user must have a default (PADRAO = 'S') GER_USUARIO_REVENDA
                        // row inside the selected empresa/revenda list.
                        Sqlcmd += @"   and VEN.USUARIO = (select USUARIO
                       from   GER_USUARIO_REVENDA GUR
                       where  GUR.PADRAO = 'S'
                      and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "GUR.EMPRESA", "GUR.REVENDA", 2) + @")
                      and    GUR.USUARIO = VEN.USUARIO )";
                    }
                    else
                    {
                        Sqlcmd += @" and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
                    }
                }

                // DeptoVeiculo is not applied in this half; the department filter only exists for
                // FMC movements.
                if (novoUsadoAux == 0)
                {
                    Sqlcmd += @"   and VEI.NOVO_USADO = 'N'";
                }
                else if (novoUsadoAux == 1)
                {
                    Sqlcmd += @"   and VEI.NOVO_USADO = 'U'";
                }
                if (familiaAux != "")
                {
                    Sqlcmd += @"   and MOD.FAMILIA IN (" + ConsultaGerencialUtils.PreparaIn(familiaAux) + ")";
                }
                // Grouping by the same CASE expression keeps fleet ('F') and direct sales of one
                // model in separate rows.
                Sqlcmd += @" group by VEI.MODELO, " +
        @"         CASE VEI.TIPO_VENDA
                WHEN 'F' THEN 'V.FROTISTA - ' || MOD.DES_MODELO
                ELSE 'V.DIRETA   - ' || MOD.DES_MODELO
          END ";
            }
            Ds_Modelo = Conexao.GetInstance().GetData(Sqlcmd, null, false);
            {
                if (Ds_Modelo.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow Dr in Ds_Modelo.Tables[0].Rows)
                    {
                        string modelo = Dr["MODELO"].ToString();
                        string descModelo = Dr["DES_MODELO"].ToString();

                        // TryParse leaves 0 when the text is not numeric, for example an empty
                        // DBNull value. Unlike the returns loop, a null aggregate therefore does
                        // not throw here.
                        float valor1 = 0, valor2 = 0, valorCustoHist = 0, valorCustoPres = 0, cortesia = 0, vendaInt = 0;
                        float valorVendaPres;

                        int quant = 0;
                        float.TryParse(Dr["VALOR_VENDA"].ToString(), out valor1);
                        float.TryParse(Dr["VALOR_CUSTO"].ToString(), out valor2);
                        int.TryParse(Dr["QUANTIDADE"].ToString(), out quant);
                        float.TryParse(Dr["VALOR_CUSTO_HIST"].ToString(), out valorCustoHist);
                        float.TryParse(Dr["VALOR_CUSTO_PRES"].ToString(), out valorCustoPres);
                        float.TryParse(Dr["CORTESIA"].ToString(), out cortesia);
                        float.TryParse(Dr["VAL_VENDA_INTERNA"].ToString(), out vendaInt);
                        // The same fallback to VALOR_VENDA as in the returns loop, but through
                        // float.Parse, so this column must be numeric.
                        if (float.Parse(Dr["VALOR_VENDA_PRES"].ToString()) > 0)
                            valorVendaPres = float.Parse(Dr["VALOR_VENDA_PRES"].ToString());
                        else
                            valorVendaPres = float.Parse(Dr["VALOR_VENDA"].ToString());

                        bool incluido = false;
                        object[] objKey = { modelo, descModelo };
                        // The key is matched as text, so a sales row only joins a returns row with
                        // an identical description. Trace: returns stored -2 units and -180000; 5
                        // sales for 450000 leave QUANTIDADE 3 and VAL_VENDA 270000.
                        DataRow modeloRows = Ds.Tables[0].Rows.Find(objKey);
                        if (modeloRows == null)
                        {
                            modeloRows = Ds.Tables[0].NewRow();
                            modeloRows["_ORDEMLINHA"] = "";
                            modeloRows["MODELO"] = modelo;
                            modeloRows["DES_MODELO"] = descModelo;
                            incluido = true;
                        }
                        else
                        {
                            // The existing row holds negated returns, or an earlier sales row with
                            // the same key, so adding nets the two.
                            cortesia += float.Parse(modeloRows["CORTESIA"].ToString());
                            vendaInt += float.Parse(modeloRows["VENDA_INTERNA"].ToString());
                            valor1 += float.Parse(modeloRows["VAL_VENDA"].ToString());
                            valor2 += float.Parse(modeloRows["VAL_CUSTO"].ToString());
                            quant += int.Parse(modeloRows["QUANTIDADE"].ToString());
                            valorCustoHist += float.Parse(modeloRows["VAL_CUSTO_HIST"].ToString());
                            valorCustoPres += float.Parse(modeloRows["VAL_CUSTO_PRES"].ToString());
                            valorVendaPres += float.Parse(modeloRows["VAL_VENDA_PRES"].ToString());
                        }
                        // Written back as strings because every column is string-typed.
                        modeloRows["CORTESIA"] = cortesia.ToString();
                        modeloRows["VENDA_INTERNA"] = vendaInt.ToString();
                        modeloRows["VAL_VENDA"] = valor1.ToString();
                        modeloRows["VAL_CUSTO"] = valor2.ToString();
                        modeloRows["QUANTIDADE"] = quant.ToString();
                        modeloRows["VAL_CUSTO_HIST"] = valorCustoHist.ToString();
                        modeloRows["VAL_CUSTO_PRES"] = valorCustoPres.ToString();
                        modeloRows["VAL_VENDA_PRES"] = valorVendaPres.ToString();

                        
                        // QTDE_GIRO only grows for rows whose description does not give 'V.D'
                        // through CNPUtils.Copy(…, 1, 3). The union's direct-sale labels start
                        // 'V.DIRETA'.
                        if (CNPUtils.Copy(modeloRows["DES_MODELO"].ToString(), 1, 3) != "V.D")
                        {
                            // An empty QTDE_GIRO counts as 0. Only this query row's quantity is
                            // added, so with -2 from returns and 5 sold, QTDE_GIRO becomes 3.
                            modeloRows["QTDE_GIRO"] =
                                ((modeloRows["QTDE_GIRO"].ToString().Trim() != "" ? float.Parse(modeloRows["QTDE_GIRO"].ToString()) : 0) + (float.Parse(Dr["QUANTIDADE"].ToString())));
                        }

                        // A found row is already in the table and has been edited in place. Only
                        // new rows need Rows.Add, done after all fields are set.
                        if (incluido)
                        {
                            Ds.Tables[0].Rows.Add(modeloRows);
                        }

                    }
                }
            }


            // These sums run over every merged row, including the 'ZZZZZZZZZA' one. VendaNormal is
            // the sum tested by that row's branch below.
            float VendaNormal = 0, VendaNormalPres = 0, custoInterno = 0, custoPres = 0, valorCustoHistorico = 0, cortesiaAcum = 0, vendaIntAcum = 0;
            int QtdeNormal = 0, QtdeTotal;
            foreach (DataRow Dr in Ds.Tables[0].Rows)
            {
                cortesiaAcum += float.Parse(Dr["CORTESIA"].ToString());
                vendaIntAcum += float.Parse(Dr["VENDA_INTERNA"].ToString());
                VendaNormal += float.Parse(Dr["VAL_VENDA"].ToString());
                custoInterno += float.Parse(Dr["VAL_CUSTO"].ToString());
                VendaNormalPres += float.Parse(Dr["VAL_VENDA_PRES"].ToString());
                custoPres += float.Parse(Dr["VAL_CUSTO_PRES"].ToString());
                valorCustoHistorico += float.Parse(Dr["VAL_CUSTO_HIST"].ToString());
            }

            foreach (DataRow Drt in Ds.Tables[0].Rows)
            {
                // Rows whose MODELO is the literal 'ZZZZZZZZZA' are handled in the else branch.
                // They get no DES_MODELO_ORD and are left out of the TModelo totals.
                if (Drt["MODELO"].ToString() != "ZZZZZZZZZA")
                {
                    Drt["DES_MODELO_ORD"] = Drt["DES_MODELO"];
                    // Sale minus cost, plus courtesy, minus internal sale. For example, 100000 -
                    // 90000 + 500 - 1000 = 9500, which gives RENTABILIDADE_PER 9.5.
                    Drt["RENTABILIDADE"] = (float.Parse(Drt["VAL_VENDA"].ToString()) - float.Parse(Drt["VAL_CUSTO"].ToString())) + float.Parse(Drt["CORTESIA"].ToString()) - float.Parse(Drt["VENDA_INTERNA"].ToString());
                    // A sale sum within 0.000001 of zero yields a percentage of 0 instead of a
                    // division.
                    if (!float.Parse(Drt["VAL_VENDA"].ToString()).IsEqual(0, 0.000001f)) 
                    {
                        Drt["RENTABILIDADE_PER"] = float.Parse(Drt["RENTABILIDADE"].ToString()) / float.Parse(Drt["VAL_VENDA"].ToString()) * 100;
                    }
                    else
                    {
                        Drt["RENTABILIDADE_PER"] = 0;
                    }

                    // The net margin uses only the present sale and present cost; courtesy and
                    // internal sale do not enter it.
                    Drt["RENTABILIDADE_LIQ"] = float.Parse(Drt["VAL_VENDA_PRES"].ToString()) - float.Parse(Drt["VAL_CUSTO_PRES"].ToString());
                    if (!float.Parse(Drt["VAL_VENDA_PRES"].ToString()).IsEqual(0, 0.000001f))
                    {
                        Drt["RENTABILIDADE_LIQ_PER"] = float.Parse(Drt["RENTABILIDADE_LIQ"].ToString()) / float.Parse(Drt["VAL_VENDA_PRES"].ToString()) * 100;
                    }
                    else
                    {
                        Drt["RENTABILIDADE_LIQ_PER"] = 0;
                    }

                    TModeloRentabilidade += float.Parse(Drt["RENTABILIDADE"].ToString());
                    TModeloRentabilidadePer += float.Parse(Drt["RENTABILIDADE_PER"].ToString());
                    TModeloRentabilidadeLiq += float.Parse(Drt["RENTABILIDADE_LIQ"].ToString());
                    TModeloRentabilidadeLiqPer += float.Parse(Drt["RENTABILIDADE_LIQ_PER"].ToString());

                }
                else
                {
                    // Margins for the 'ZZZZZZZZZA' row are set only when the sale sum over all
                    // rows is positive; otherwise its margin columns stay empty.
                    if (VendaNormal > 0)
                    {
                        Drt["RENTABILIDADE"] = (float.Parse(Drt["VAL_VENDA"].ToString()) - float.Parse(Drt["VAL_CUSTO"].ToString())) + float.Parse(Drt["CORTESIA"].ToString()) - float.Parse(Drt["VENDA_INTERNA"].ToString());
                        Drt["RENTABILIDADE_PER"] = float.Parse(Drt["RENTABILIDADE"].ToString()) / float.Parse(Drt["VAL_VENDA"].ToString()) * 100;

                        Drt["RENTABILIDADE_LIQ"] = float.Parse(Drt["VAL_VENDA_PRES"].ToString()) - float.Parse(Drt["VAL_CUSTO_PRES"].ToString());
                        if (!float.Parse(Drt["VAL_VENDA_PRES"].ToString()).IsEqual(0, 0.000001f))
                        {
                            Drt["RENTABILIDADE_LIQ_PER"] = float.Parse(Drt["RENTABILIDADE_LIQ"].ToString()) / float.Parse(Drt["VAL_VENDA_PRES"].ToString()) * 100;
                        }
                        else
                        {
                            Drt["RENTABILIDADE_LIQ_PER"] = 0;
                        }
                    }

                }
            }
            // Stock is queried with the same empresa, family-of-stock, new/used and department
            // arguments but no dates. Each returned row is one vehicle.
            VeiculosEstoqueModulo veiculosEstoqueModulo = new VeiculosEstoqueModulo();
            DataTable dtt = veiculosEstoqueModulo.ConsultaVeiculoEstoque(empresaRevenda, SituacaoEstoqueVE, FamiliaVE, NovoUsado, DeptoVeiculo);
            QtdeNormal = 0;
            QtdeTotal = 0;
            double custotVec = 0, vendaTVec = 0;
            foreach (DataRow Dre in dtt.Rows)
            {
                // Single quotes are doubled for the DataTable filter expression, so a model O'X is
                // searched as 'O''X'.
                DataRow[] Drw = Ds.Tables[0].Select("MODELO = '" + Dre["MODELO"].ToString().Replace("'", "''") + "'");

                DataRow x = null;
                // Only the first row of the model is used, so a model split over several
                // descriptions has its stock counted on whichever row Select returns first.
                if (Drw.Length != 0 && Drw[0] != null)
                {
                    // Finding by the first match's own key yields that same row.
                    x = Ds.Tables[0].Rows.Find(new object[]{
                        Drw[0]["MODELO"].ToString(), Drw[0]["DES_MODELO"].ToString()
                    });
                }

                // Stock vehicles whose model has no report row add nothing to ESTOQUE_GIRO but are
                // still counted in QtdeTotal.
                if(x != null)
                    x["ESTOQUE_GIRO"] = x["ESTOQUE_GIRO"].ToString().ToInt() + 1;
                QtdeTotal += 1;
                // Cost and public-price totals of the whole stock, summed through the ToFloat
                // extension.
                custotVec += Dre["PRECO_CONCESSIONARIA"].ToString().ToFloat();
                vendaTVec += Dre["PRECO_PUBLICO"].ToString().ToFloat();
            }

            foreach (DataRow Dr in Ds.Tables[0].Rows)
            {
                // GIRO is sales turnover over units in stock; rows without stock get null.
                if (Dr["ESTOQUE_GIRO"].ToString().ToFloat() > 0)
                {
                    // For example, QTDE_GIRO 3 and ESTOQUE_GIRO 4 give 0.75. Math.Round rounds
                    // midpoints to even by default.
                    Dr["GIRO"] = Math.Round((Dr["QTDE_GIRO"].ToString().ToFloat() / Dr["ESTOQUE_GIRO"].ToString().ToFloat()), 2);
                }
                else
                {
                    Dr["GIRO"] = null;
                }
                // This row's ratio replaces the one just computed. It is QtdeNormal over all stock
                // vehicles, where QtdeNormal holds only the rows already visited.
                if (Dr["MODELO"].ToString() == "ZZZZZZZZZA")
                {
                    if (QtdeTotal > 0)
                    {
                        // Order matters here. With rows A (QTDE_GIRO 3) and B (4) before it and 20
                        // vehicles in stock, GIRO is 7 / 20 = 0.35. Rows after it are not counted.
                        Dr["GIRO"] = Math.Round((QtdeNormal / (float)QtdeTotal), 2);
                    }
                    else
                    {
                        Dr["GIRO"] = null;
                    }
                }
                else
                {
                    // Builds the running sum used by a later 'ZZZZZZZZZA' row.
                    QtdeNormal += ((Dr["QTDE_GIRO"].ToString().ToInt()));
                }

                // A zero ratio is shown as empty rather than 0.
                if (Dr["GIRO"].ToString().ToFloat().IsEqual(0, 0.000001f))
                    Dr["GIRO"] = null;
            }

            // The returned table stays attached to the DataSet Ds. Its values are all strings, and
            // GIRO is empty where there is no stock or the ratio is zero.
            return Ds.Tables[0];
        }

       
    }
}
