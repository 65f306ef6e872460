/*
 * Builds the SQL that sums workshop service and parts values per mechanic, and merges service
 * orders one at a time into report DataSets that the caller owns. The SQL builder only returns
 * text, and the caller runs it. The two Grava methods each take one order per call. They append a
 * detail row to the consultation table, then add the order's values and counts to a per order-type
 * row and a per-consultant row; each row is found by primary key or created when first seen. Both
 * Grava methods split every amount between the end day and the earlier period by comparing with
 * tLcDataFim. The situation F path also keeps a marker table so that each chassis is counted only
 * once per key.
 */
using System;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Gerencial.Modulos.Oficina
{
    /// <summary>
    /// Holds no state of its own. Every method works only on its arguments and on the DataSets the
    /// caller passes in. The caller owns those tables and must give them the column schemas and
    /// primary keys that the lookups below expect.
    /// </summary>
    public class OficinaModulo
    {
        #region MontaSQLBuscaValPorMecanico
        /// <summary>
        /// Returns one SELECT that gives, per mechanic name and closing date, the summed service
        /// value, hours and parts value of orders of type pTipo closed between tLcDataIni and
        /// tLcDataFim, plus the count of distinct orders. A derived table unions service lines and
        /// part lines of situation N per order and mechanic. That table is left-joined to the
        /// orders, and the filters and the group by are then appended in a fixed order.
        /// </summary>
        public string MontaSQLBuscaValPorMecanico(string pTipo, bool pFranquia, string sMarca, string sBancoDados, DateTime tLcDataIni, DateTime tLcDataFim, string sPbFiltroRevenda, bool bPbTodasEmpRev, string sLcDepartamentosOficina, string slcsql)
        {
            string sSQL;
            // Names the order column used as the closing date. The switch below picks it from the
            // first character of pTipo, and the query uses it in the select list, the date range
            // and the group by.
            string sDtaEncerramento = "";
            // Opens the service value expression: the sum of value times quantity, rounded by the
            // numeric(12, 2) cast, ending in a minus sign so that the discount expression built
            // below completes it inside the same sum.
            string sOSO_ItensFaturados = " sum(cast((OSO.VAL_SERVICO * OSO.QUANTIDADE) as numeric(12, 2)) -";

            // Only the first character of pTipo decides. An empty pTipo throws
            // IndexOutOfRangeException here, and a null one throws NullReferenceException, before
            // any SQL is built.
            switch (pTipo[0])
            {
                case 'E': //EXTERNO
                    sDtaEncerramento = "DTA_FIM_EXTERNO";
                    break;

                case 'I': //INTERNO
                    sDtaEncerramento = "DTA_FIM_INTERNO";
                    break;

                case 'R': //REVISAO
                    sDtaEncerramento = "DTA_FIM_REVISAO";
                    // For GM the cast is dropped, so value times quantity is summed at full
                    // precision. Other brands keep the two-decimal cast, which is the same as the
                    // default expression.
                    if (sMarca != "GM")
                        sOSO_ItensFaturados = "     sum(cast((OSO.VAL_SERVICO * OSO.QUANTIDADE) as numeric(12, 2)) -";
                    else
                        sOSO_ItensFaturados = "  sum((OSO.VAL_SERVICO * OSO.QUANTIDADE) -";

                    break;

                case 'G': //GARANTIA
                    sDtaEncerramento = "DTA_FIM_GARANTIA";
                    // Same brand rule as the revision case: only GM drops the cast.
                    if (sMarca != "GM")
                        sOSO_ItensFaturados = "     sum(cast((OSO.VAL_SERVICO * OSO.QUANTIDADE) as numeric(12, 2)) -";
                    else
                        sOSO_ItensFaturados = "  sum((OSO.VAL_SERVICO * OSO.QUANTIDADE) -";

                    break;

                case 'F': //FRANQUIA
                    break;

                case 'H':
                    break;
            }

            // Sets the discount subtracted from each service line inside the sum, with coalesce
            // turning missing discounts into 0 so the subtraction never yields null. With
            // pFranquia the franchise discount is given back. A line of value 100 and quantity 2
            // with discount 30 and franchise discount 10 gives 200 - (30 - 10) = 180 with the
            // flag, and 200 - 30 = 170 without it.
            string sOSO_Franquia;
            if (pFranquia)
                sOSO_Franquia = " (coalesce(OSO.VAL_DESCONTO,0) - coalesce(OSO.VAL_DESCONTO_FRANQUIA,0)) ";
            else
                sOSO_Franquia = "  coalesce(OSO.VAL_DESCONTO,0) ";

            // pTipo is embedded as a literal with its single quotes doubled, so a quote inside it
            // stays within the string. The padding spaces at the end of each fragment keep the
            // joined tokens apart. The services half puts 0 in VLR_PECA and the parts half puts 0
            // in VLR_SERVICO and HORAS, so after the UNION the outer sums keep the two kinds
            // apart. Both halves must list their columns in the same order. The left join keeps
            // orders with no matching item, and coalesce turns their nulls into 0 in the sums.
            sSQL = " select NOME,                                                                 " +
                         "'" + pTipo.Replace("'", "''") + "'" + " TIPO_SERVICO_OS,                                                   " +
                         "'N' SITUACAO,                                                                " +
                         "sum(coalesce(SERVICO.VLR_SERVICO, 0)) VALOR,                                 " +
                         "sum(coalesce(SERVICO.HORAS, 0)) HORAS,                                       " +
                         "sum(coalesce(SERVICO.VLR_PECA, 0)) VLR_PECA,                                 " +
                         "OS." + sDtaEncerramento + " DTA_ENCERRAMENTO,                              " +
                         "count(distinct OS.NRO_OS) TOT_OS                                        " +
                         "from OFI_ORDEM_SERVICO OS                                                    " +
                         "inner join  OFI_ATENDIMENTO ATE  on (ATE.EMPRESA = OS.EMPRESA                                                " +
                         "and ATE.REVENDA = OS.REVENDA                                                 " +
                         "and ATE.CONTATO = OS.CONTATO)                " +
                         "left outer join (select 0 VLR_PECA, " +
                            sOSO_ItensFaturados + sOSO_Franquia + ") VLR_SERVICO,                                             " +
                         "OSO.EMPRESA,                                                                 " +
                         "OSO.REVENDA,                                                                 " +
                         "OSO.NRO_OS,                                                                  " +
                         "OSO.SITUACAO,                                                                " +
                         "OM.NOME,                                                                     " +
                         "sum(OSO.QUANTIDADE) HORAS,                                              " +
                        "'" + pTipo.Replace("'", "''") + "'" + " TIPO_SERVICO_OS                                              " +
                         "from OFI_SERVICO_OS   OSO,                                                        " +
                         "OFI_TIPO_SERVICO OTS,                                                        " +
                         "OFI_MECANICO     OM                                                    " +
                         "where OSO.SITUACAO = 'N'                                                       " +
                         "and OTS.EMPRESA = OSO.EMPRESA                                                " +
                         "and OTS.REVENDA = OSO.REVENDA                                                " +
                         "and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO                                      " +
                         "and OSO.EMPRESA = OM.EMPRESA                                                 " +
                         "and OSO.REVENDA = OM.REVENDA                                                 " +
                         "and OSO.MECANICO = OM.MECANICO                                               " +
                         "and OTS.TIPO_SERVICO_OS = " + "'" + pTipo.Replace("'", "''") + "'" + "                                  " +
                         "group by OM.NOME,                                                                     " +
                         "OSO.EMPRESA,                                                                 " +
                         "OSO.REVENDA,                                                                 " +
                         "OSO.NRO_OS,                                                                  " +
                         "OSO.SITUACAO                                                        " +
                         "union                                                                        " +

              "select sum((OPO.VAL_UNITARIO * OPO.QUANTIDADE) -                                       " +
                           "coalesce(OPO.VAL_DESCONTO, 0)) VLR_PECA,                                  " +
                           "0 VLR_SERVICO,                                                              " +
                        "OPO.EMPRESA,                                                                 " +
                        "OPO.REVENDA,                                                                 " +
                        "OPO.NRO_OS,                                                                  " +
                        "OPO.SITUACAO,                                                                " +
                        "OM.NOME,                                                                     " +
                           "0 HORAS,                                                                " +
                        "'" + pTipo.Replace("'", "''") + "'" + " TIPO_SERVICO_OS                                              " +
                         "from OFI_PECA_OS      OPO,                                                        " +
                         "OFI_TIPO_SERVICO OTS,                                                        " +
                         "OFI_MECANICO     OM                                                    " +
                         "where OPO.SITUACAO = 'N'                                                       " +
                         "and OTS.EMPRESA = OPO.EMPRESA                                                " +
                         "and OTS.REVENDA = OPO.REVENDA                                                " +
                         "and OTS.TIPO_SERVICO = OPO.TIPO_SERVICO                                      " +
                         "and OPO.EMPRESA = OM.EMPRESA                                                 " +
                         "and OPO.REVENDA = OM.REVENDA                                                 " +
                         "and OPO.MECANICO = OM.MECANICO                                               " +
                         "and OTS.TIPO_SERVICO_OS = " + "'" + pTipo.Replace("'", "''") + "'" + "                                  " +
                         "group by OM.NOME,                                                                     " +
                         "OPO.EMPRESA,                                                                 " +
                         "OPO.REVENDA,                                                                 " +
                         "OPO.NRO_OS,                                                                  " +
                         "OPO.SITUACAO) SERVICO                               " +
              "on (SERVICO.EMPRESA = OS.EMPRESA and SERVICO.REVENDA = OS.REVENDA and " +
              "          SERVICO.NRO_OS = OS.NRO_OS )                                      " +
              "where OS.SITUACAO_OS <> 7                                                      " +
                         "and OS." + sDtaEncerramento + " between " + CNPUtils.DataPSql(tLcDataIni, sBancoDados) + "   and " + CNPUtils.DataPSql(tLcDataFim, sBancoDados);

            // Adds the EMPRESA/REVENDA restriction only when a filter string is given and the
            // all-companies flag is off. GeralUtils.SQLEmpresaRevenda builds that restriction
            // against the order's EMPRESA and REVENDA columns, and the result is wrapped in
            // parentheses so its own ORs stay grouped.
            if ((sPbFiltroRevenda != "") && (!bPbTodasEmpRev))
                sSQL = sSQL + " and (" + MelveLin.Utils.Geral.GeralUtils.SQLEmpresaRevenda(sPbFiltroRevenda, "os.EMPRESA", "os.REVENDA", 2) + ")";

            // sLcDepartamentosOficina goes into the IN list exactly as given, so it must already
            // be a comma-separated list in SQL form. An empty string adds no department filter at
            // all.
            if (sLcDepartamentosOficina != "")
                sSQL = sSQL + " and ate.departamento in (" + sLcDepartamentosOficina + ")";

            // Keeps only orders whose category row exists with a null TIPO_INDUSTRIALIZACAO. An
            // order with no matching category row is dropped as well.
            sSQL = sSQL + "   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
                               "               where EMPRESA = OS.EMPRESA " +
                               "                  and REVENDA = OS.REVENDA " +
                               "                  and CATEGORIA_OS = OS.CATEGORIA_OS " +
                               "                  and TIPO_INDUSTRIALIZACAO is null)";

            // This test compares the whole string, so only a pTipo of exactly "I" skips slcsql;
            // any other value, including a longer one starting with I, appends it. slcsql lands
            // after the last WHERE condition and before the group by, so it must be a fragment
            // that continues the conditions, such as one starting with and.
            if (pTipo != "I")
                sSQL = sSQL + slcsql;

            // The group by is appended last, so every filter must be added before this point. It
            // groups by the mechanic name from the derived table and by the chosen closing-date
            // column.
            sSQL = sSQL + " group by SERVICO.NOME, OS." + sDtaEncerramento;

            return sSQL;
        }
        #endregion MontaSQLBuscaValPorMecanico

        #region GravaTipoOSAberta
        /// <summary>
        /// Adds one order of situation A to three caller tables: a detail row in dsConsultaOS, and
        /// its values and counts in the dsTipoOSAberta row keyed by TipoOS and the dsConTecAberta
        /// row keyed by ORDEM 1 and Vendedor. INTERNO orders reach the last two tables only when
        /// bLcInternasTOS or bLcInternasOCT is set. Valor is the net value and Valor_Franquia the
        /// franchise part, and totals add both. Rows.Find throws unless both keyed tables have
        /// primary keys that match these lookups.
        /// </summary>
        public void GravaTipoOSAberta(string TipoOS, string Vendedor, int CodVendedor, double Valor, double Valor_Franquia, DateTime DataOS, DateTime tLcDataIni, DateTime tLcDataFim, int iCategoriaOS, int iEmpresa, int iRevenda, int iNroOS, DateTime dtaEmissao, string sNome, string sPlaca, ref DataSet dsConsultaOS, ref DataSet dsTipoOSAberta, ref DataSet dsConTecAberta, bool bLcInternasTOS = false, bool bLcInternasOCT = false, double Valor_Pecas = 0, double Valor_Servicos = 0)
        {
            // Drops the time so that day comparisons with tLcDataFim work on whole dates.
            // tLcDataFim is not truncated, so the equality tests below only hold when it is passed
            // at midnight.
            DataOS = DataOS.Date;

            
            // Detail rows have no lower date bound, so an order emitted before tLcDataIni still
            // gets one. Only orders dated after tLcDataFim are left out.
            if (DataOS <= tLcDataFim)
            {
                DataRow drConsultaOS = dsConsultaOS.Tables[0].NewRow();
                drConsultaOS["EMPRESA"] = iEmpresa;
                drConsultaOS["REVENDA"] = iRevenda;
                drConsultaOS["NRO_OS"] = iNroOS;
                drConsultaOS["DTA_EMISSAO"] = dtaEmissao;
                // Stores the age in fractional days from emission to now; an order emitted ten and
                // a half days ago gives 10.5. The value is read back through its string form and
                // ToDateTime, so it relies on that round trip matching what was just stored.
                drConsultaOS["NRO_DIAS"] = (DateTime.Now - drConsultaOS["DTA_EMISSAO"].ToString().ToDateTime()).TotalDays;
                drConsultaOS["DTA_ENCERRAMENTO"] = DBNull.Value;
                drConsultaOS["VENDEDOR"] = Vendedor;
                drConsultaOS["NOME"] = sNome;
                drConsultaOS["PLACA"] = sPlaca;
                drConsultaOS["TIPO"] = TipoOS;
                drConsultaOS["CATEGORIA"] = iCategoriaOS;
                drConsultaOS["SITUACAO"] = "A";
                drConsultaOS["VAL_SERVICOS"] = Valor_Servicos;
                drConsultaOS["VAL_PECAS"] = Valor_Pecas;
                drConsultaOS["VAL_FRANQUIA"] = Valor_Franquia;
                // VAL_TOTAL is gross and VAL_LIQUIDO is net of franchise: Valor 800 with franchise
                // 200 gives 1000 and 800.
                drConsultaOS["VAL_TOTAL"] = Valor + Valor_Franquia;
                drConsultaOS["VAL_LIQUIDO"] = Valor;
                // QTDE is set only for a positive net value. Otherwise it keeps the column
                // default, so zero or negative orders do not count in it.
                if (Valor > 0)
                {
                    drConsultaOS["QTDE"] = 1;
                }

                dsConsultaOS.Tables[0].Rows.Add(drConsultaOS);
            }


            // Every type except INTERNO always updates both summary tables. INTERNO is handled in
            // the else branch, under the two flags.
            if (TipoOS != "INTERNO")
            {
                // Rows.Find needs the first table to have a one-column primary key holding the
                // type. A null result means this type has not been seen yet in the caller's
                // DataSet.
                DataRow row = dsTipoOSAberta.Tables[0].Rows.Find(TipoOS);

                if (row != null)
                {
                    // Dates before tLcDataFim go to the accumulated columns. The end day itself,
                    // or any later date, goes to the day columns.
                    if (DataOS < tLcDataFim)
                    {
                        // Stored values are read back through their string form and ToFloat,
                        // increased, and written back. Each cell therefore has to hold text that
                        // ToFloat can read.
                        row["VLR_ACUMULADO"] = row["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                        row["VLR_FRANQUIA_ACU"] = row["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                        // Only the month number is compared, not the year, so a date in the same
                        // month of another year also adds labor and parts to the month columns.
                        if (DataOS.Month == tLcDataFim.Month)
                        {
                            row["VLR_MO_MES"] = row["VLR_MO_MES"].ToString().ToFloat() + Valor_Servicos;
                            row["VLR_PECA_MES"] = row["VLR_PECA_MES"].ToString().ToFloat() + Valor_Pecas;
                        }
                    }
                    else
                    {
                        row["VLR_DIA"] = row["VLR_DIA"].ToString().ToFloat() + Valor;
                        row["VLR_FRANQUIA_DIA"] = row["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                        row["VLR_MO_DIA"] = row["VLR_MO_DIA"].ToString().ToFloat() + Valor_Servicos;
                        row["VLR_PECA_DIA"] = row["VLR_PECA_DIA"].ToString().ToFloat() + Valor_Pecas;
                    }

                    // VLR_TOTAL gets both the net and the franchise value in every case, whichever
                    // period was hit.
                    row["VLR_TOTAL"] = row["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;

                    // Order counts move only when IsEqual reports the franchise value as zero
                    // under the 0.000001 tolerance. An order carrying a franchise part therefore
                    // adds value but no count.
                    if (Valor_Franquia.IsEqual(0, 0.000001f))
                    {
                        if (DataOS < tLcDataFim)
                        {
                            row["QTD_ACUMULADO"] = row["QTD_ACUMULADO"].ToString().ToInt() + 1;
                            // Sorts orders into age buckets by the day gap from DataOS to
                            // tLcDataFim: under 7 goes to QTD_MAIOR1, 7 to under 15 to QTD_MAIOR7,
                            // 15 to under 30 to QTD_MAIOR15, and 30 or more to QTD_MAIOR30. A 10
                            // day gap fails the first test and passes the second, so QTD_MAIOR7
                            // grows by one. This block is entered only when DataOS is earlier, so
                            // the gap is always above 0.
                            if ((tLcDataFim - DataOS).TotalDays >= 0 && (tLcDataFim - DataOS).TotalDays < 7)
                                row["QTD_MAIOR1"] = row["QTD_MAIOR1"].ToString().ToInt() + 1;
                            else if ((tLcDataFim - DataOS).TotalDays >= 7 && (tLcDataFim - DataOS).TotalDays < 15)
                                row["QTD_MAIOR7"] = row["QTD_MAIOR7"].ToString().ToInt() + 1;
                            else if ((tLcDataFim - DataOS).TotalDays >= 15 && (tLcDataFim - DataOS).TotalDays < 30)
                                row["QTD_MAIOR15"] = row["QTD_MAIOR15"].ToString().ToInt() + 1;
                            else if ((tLcDataFim - DataOS).TotalDays >= 30)
                                row["QTD_MAIOR30"] = row["QTD_MAIOR30"].ToString().ToInt() + 1;
                        }

                        // The day count is kept apart from the age buckets. An order on the end
                        // day adds to QTD_DIA and not to QTD_ACUMULADO.
                        if (DataOS == tLcDataFim)
                        {
                            row["QTD_DIA"] = row["QTD_DIA"].ToString().ToInt() + 1;
                        }
                        // QTD_TOTAL counts every order without a franchise part, whether
                        // accumulated or on the end day.
                        row["QTD_TOTAL"] = row["QTD_TOTAL"].ToString().ToInt() + 1;
                    }
                }
                else
                {
                    // First order of this type: the row is filled with this order's values alone,
                    // and columns not set here keep their table defaults.
                    row = dsTipoOSAberta.Tables[0].NewRow();
                    row["_ORDEMLINHA"] = "";
                    row["TIPO_OS"] = TipoOS;
                    row["CATEGORIA"] = iCategoriaOS;
                    if (DataOS < tLcDataFim)
                    {
                        row["VLR_ACUMULADO"] = Valor;
                        row["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                        // As above, only the month numbers are compared.
                        if (DataOS.Month == tLcDataFim.Month)
                        {
                            row["VLR_MO_MES"] = Valor_Servicos;
                            row["VLR_PECA_MES"] = Valor_Pecas;
                        }
                    }
                    else
                    {
                        row["VLR_DIA"] = Valor;
                        row["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                        row["VLR_MO_DIA"] = Valor_Servicos;
                        row["VLR_PECA_DIA"] = Valor_Pecas;
                    }
                    row["VLR_TOTAL"] = Valor + Valor_Franquia;
                    // The new row is added to the table only inside this block. A type first seen
                    // with a nonzero franchise value is therefore built and filled but not kept,
                    // and its next order builds a fresh row.
                    if (Valor_Franquia.IsEqual(0, 0.000001f))
                    {
                        if (DataOS < tLcDataFim)
                        {
                            row["QTD_ACUMULADO"] = 1;
                            if ((tLcDataFim - DataOS).TotalDays >= 0 && (tLcDataFim - DataOS).TotalDays < 7)
                                row["QTD_MAIOR1"] = 1;
                            else if ((tLcDataFim - DataOS).TotalDays >= 7 && (tLcDataFim - DataOS).TotalDays < 15)
                                row["QTD_MAIOR7"] = 1;
                            else if ((tLcDataFim - DataOS).TotalDays >= 15 && (tLcDataFim - DataOS).TotalDays < 30)
                                row["QTD_MAIOR15"] = 1;
                            else if ((tLcDataFim - DataOS).TotalDays >= 30)
                                row["QTD_MAIOR30"] = 1;
                        }

                        if (DataOS == tLcDataFim)
                        {
                            row["QTD_DIA"] = 1;
                        }
                        row["QTD_TOTAL"] = 1;
                        dsTipoOSAberta.Tables[0].Rows.Add(row);
                    }
                }
                // The consultant table needs a two-column primary key ordered as ORDEM then vendor
                // name, to match this key array. ORDEM is always 1 in this method.
                DataRow tecRow = dsConTecAberta.Tables[0].Rows.Find(new object[] { 1, Vendedor });

                if (tecRow != null)
                {
                    // Unlike the type row, this branch tests for equality. Only the end day goes
                    // to the day columns, and any other date, earlier or later, adds to the
                    // accumulated ones.
                    if (DataOS == tLcDataFim)
                    {
                        tecRow["VLR_DIA"] = tecRow["VLR_DIA"].ToString().ToFloat() + Valor;
                        tecRow["VLR_FRANQUIA_DIA"] = tecRow["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                        tecRow["VLR_MO_DIA"] = tecRow["VLR_MO_DIA"].ToString().ToFloat() + Valor_Servicos;
                        tecRow["VLR_PECA_DIA"] = tecRow["VLR_PECA_DIA"].ToString().ToFloat() + Valor_Pecas;
                    }
                    else
                    {
                        tecRow["VLR_ACUMULADO"] = tecRow["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                        tecRow["VLR_FRANQUIA_ACU"] = tecRow["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                        // Month-only comparison again, so the year is ignored.
                        if (DataOS.Month == tLcDataFim.Month)
                        {
                            tecRow["VLR_MO_MES"] = tecRow["VLR_MO_MES"].ToString().ToFloat() + Valor_Servicos;
                            tecRow["VLR_PECA_MES"] = tecRow["VLR_PECA_MES"].ToString().ToFloat() + Valor_Pecas;
                        }
                    }

                    // Gross total for the consultant: net plus franchise, added on every call.
                    tecRow["VLR_TOTAL"] = tecRow["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;
                    // Counts follow the same franchise rule as the type row, without age buckets:
                    // end-day orders add to QTD_DIA and all others to QTD_ACUMULADO.
                    if (Valor_Franquia.IsEqual(0, 0.000001f))
                    {
                        if (DataOS == tLcDataFim)
                            tecRow["QTD_DIA"] = tecRow["QTD_DIA"].ToString().ToInt() + 1;
                        else
                            tecRow["QTD_ACUMULADO"] = tecRow["QTD_ACUMULADO"].ToString().ToInt() + 1;
                        tecRow["QTD_TOTAL"] = tecRow["QTD_TOTAL"].ToString().ToInt() + 1;
                    }
                }
                else
                {
                    // New consultant rows are always added, whatever the franchise value, unlike
                    // new type rows.
                    tecRow = dsConTecAberta.Tables[0].NewRow();
                    tecRow["_ORDEMLINHA"] = "";
                    tecRow["ORDEM"] = 1;
                    tecRow["VENDEDOR"] = Vendedor;
                    tecRow["COD_VENDEDOR"] = CodVendedor;
                    if (DataOS == tLcDataFim)
                    {
                        tecRow["VLR_DIA"] = Valor;
                        tecRow["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                        tecRow["VLR_MO_DIA"] = Valor_Servicos;
                        tecRow["VLR_PECA_DIA"] = Valor_Pecas;
                    }
                    else
                    {
                        tecRow["VLR_ACUMULADO"] = Valor;
                        tecRow["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                        if (DataOS.Month == tLcDataFim.Month)
                        {
                            tecRow["VLR_MO_MES"] = Valor_Servicos;
                            tecRow["VLR_PECA_MES"] = Valor_Pecas;
                        }
                    }

                    tecRow["VLR_TOTAL"] = Valor + Valor_Franquia;
                    if (Valor_Franquia.IsEqual(0, 0.000001f))
                    {
                        if (DataOS == tLcDataFim)
                            tecRow["QTD_DIA"] = 1;
                        else
                            tecRow["QTD_ACUMULADO"] = 1;
                        tecRow["QTD_TOTAL"] = 1;
                    }
                    dsConTecAberta.Tables[0].Rows.Add(tecRow);
                }
            }
            else
            {
                // Internal orders reach the type table only with bLcInternasTOS. Only gross and
                // franchise values and counts are kept here, without the labor, parts or CATEGORIA
                // columns.
                if (bLcInternasTOS)
                {
                    DataRow row = dsTipoOSAberta.Tables[0].Rows.Find(TipoOS);
                    if (row != null)
                    {
                        // Same period split as the external branch: before tLcDataFim accumulates,
                        // and the end day or later goes to the day columns.
                        if (DataOS < tLcDataFim)
                        {
                            row["VLR_ACUMULADO"] = row["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                            row["VLR_FRANQUIA_ACU"] = row["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                        }
                        else
                        {
                            row["VLR_DIA"] = row["VLR_DIA"].ToString().ToFloat() + Valor;
                            row["VLR_FRANQUIA_DIA"] = row["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                        }

                        row["VLR_TOTAL"] = row["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;

                        if (Valor_Franquia.IsEqual(0, 0.000001f))
                        {
                            if (DataOS < tLcDataFim)
                            {
                                row["QTD_ACUMULADO"] = row["QTD_ACUMULADO"].ToString().ToInt() + 1;
                                if ((tLcDataFim - DataOS).TotalDays >= 0 && (tLcDataFim - DataOS).TotalDays < 7)
                                    row["QTD_MAIOR1"] = row["QTD_MAIOR1"].ToString().ToInt() + 1;
                                else if ((tLcDataFim - DataOS).TotalDays >= 7 && (tLcDataFim - DataOS).TotalDays < 15)
                                    row["QTD_MAIOR7"] = row["QTD_MAIOR7"].ToString().ToInt() + 1;
                                else if ((tLcDataFim - DataOS).TotalDays >= 15 && (tLcDataFim - DataOS).TotalDays < 30)
                                    row["QTD_MAIOR15"] = row["QTD_MAIOR15"].ToString().ToInt() + 1;
                                else if ((tLcDataFim - DataOS).TotalDays >= 30)
                                    row["QTD_MAIOR30"] = row["QTD_MAIOR30"].ToString().ToInt() + 1;
                            }

                            if (DataOS == tLcDataFim)
                            {
                                row["QTD_DIA"] = row["QTD_DIA"].ToString().ToInt() + 1;
                            }
                            row["QTD_TOTAL"] = row["QTD_TOTAL"].ToString().ToInt() + 1;
                        }
                    }
                    else
                    {
                        // As in the external branch, the new internal row is added only when the
                        // franchise value is zero.
                        row = dsTipoOSAberta.Tables[0].NewRow();
                        row["_ORDEMLINHA"] = "";
                        row["TIPO_OS"] = TipoOS;

                        if (DataOS < tLcDataFim)
                        {
                            row["VLR_ACUMULADO"] = Valor;
                            row["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                        }
                        else
                        {
                            row["VLR_DIA"] = Valor;
                            row["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                        }
                        row["VLR_TOTAL"] = Valor + Valor_Franquia;


                        if (Valor_Franquia.IsEqual(0, 0.000001f))
                        {
                            if (DataOS < tLcDataFim)
                            {
                                row["QTD_ACUMULADO"] = 1;
                                if ((tLcDataFim - DataOS).TotalDays >= 0 && (tLcDataFim - DataOS).TotalDays < 7)
                                    row["QTD_MAIOR1"] = 1;
                                else if ((tLcDataFim - DataOS).TotalDays >= 7 && (tLcDataFim - DataOS).TotalDays < 15)
                                    row["QTD_MAIOR7"] = 1;
                                else if ((tLcDataFim - DataOS).TotalDays >= 15 && (tLcDataFim - DataOS).TotalDays < 30)
                                    row["QTD_MAIOR15"] = 1;
                                else if ((tLcDataFim - DataOS).TotalDays >= 30)
                                    row["QTD_MAIOR30"] = 1;
                            }

                            if (DataOS == tLcDataFim)
                            {
                                row["QTD_DIA"] = 1;
                            }
                            row["QTD_TOTAL"] = 1;
                            dsTipoOSAberta.Tables[0].Rows.Add(row);
                        }
                    }
                }


                // Internal orders reach the consultant table only with bLcInternasOCT,
                // independently of bLcInternasTOS. Labor and parts columns are left untouched on
                // this path.
                if (bLcInternasOCT)
                {
                    DataRow tecRow = dsConTecAberta.Tables[0].Rows.Find(new object[] { 1, Vendedor });

                    if (tecRow != null)
                    {
                        // Equality test again: only the end day goes to the day columns.
                        if (DataOS == tLcDataFim)
                        {
                            tecRow["VLR_DIA"] = tecRow["VLR_DIA"].ToString().ToFloat() + Valor;
                            tecRow["VLR_FRANQUIA_DIA"] = tecRow["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                            
                        }
                        else
                        {
                            tecRow["VLR_ACUMULADO"] = tecRow["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                            tecRow["VLR_FRANQUIA_ACU"] = tecRow["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                           
                        }

                        tecRow["VLR_TOTAL"] = tecRow["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;
                        // Same franchise rule for counts as the external consultant row.
                        if (Valor_Franquia.IsEqual(0, 0.000001f))
                        {
                            if (DataOS == tLcDataFim)
                                tecRow["QTD_DIA"] = tecRow["QTD_DIA"].ToString().ToInt() + 1;
                            else
                                tecRow["QTD_ACUMULADO"] = tecRow["QTD_ACUMULADO"].ToString().ToInt() + 1;
                            tecRow["QTD_TOTAL"] = tecRow["QTD_TOTAL"].ToString().ToInt() + 1;
                        }
                    }
                    else
                    {
                        // New internal consultant row, added whatever the franchise value.
                        tecRow = dsConTecAberta.Tables[0].NewRow();
                        tecRow["_ORDEMLINHA"] = "";
                        tecRow["ORDEM"] = 1;
                        tecRow["VENDEDOR"] = Vendedor;
                        tecRow["COD_VENDEDOR"] = CodVendedor;
                        if (DataOS == tLcDataFim)
                        {
                            tecRow["VLR_DIA"] = Valor;
                            tecRow["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                            
                        }
                        else
                        {
                            tecRow["VLR_ACUMULADO"] = Valor;
                            tecRow["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                           
                        }

                        tecRow["VLR_TOTAL"] = Valor + Valor_Franquia;
                        if (Valor_Franquia.IsEqual(0, 0.000001f))
                        {
                            if (DataOS == tLcDataFim)
                                tecRow["QTD_DIA"] = 1;
                            else
                                tecRow["QTD_ACUMULADO"] = 1;
                            tecRow["QTD_TOTAL"] = 1;
                        }
                        dsConTecAberta.Tables[0].Rows.Add(tecRow);
                    }

                }


            }
        }
        #endregion GravaTipoOSAberta

        #region GravaTipoOSFat
        /// <summary>
        /// Adds one order of situation F to the detail table, the type table dsTipoOSFat and the
        /// consultant table dsConTecFat. dsPassagensChassiDia serves as a set of markers so that a
        /// chassis is counted once per tab name, PrimeiroDia value and chassis. Values are split by
        /// tLcDataFim, tickets are recomputed as total over count after each update, and a
        /// consultant's targets are read from the database when that consultant first appears.
        /// INTERNO orders reach the summaries only under the two flags.
        /// </summary>
        public void GravaTipoOSFat(string TipoOS, string Vendedor, int CodVendedor, double Valor_Servicos, double Valor_Pecas, double Valor_Franquia, DateTime DataOS, DateTime tLcDataIni, DateTime tLcDataFim, int iCategoriaOS, int iEmpresa, int iRevenda, int iNroOS, DateTime dtaEmissao, DateTime dtaEncerramento, string sNome, string sPlaca, string sChassi, int iEmpresaLogada, int iRevendaLogada, ref DataSet dsConsultaOS, ref DataSet dsConTecFat, ref DataSet dsTipoOSFat, ref DataSet dsPassagensChassiDia, bool bLcInternasTOS = false, bool bLcInternasOCT = false)
        {
            // Drops the time from DataOS. tLcDataIni and tLcDataFim are compared as passed, so
            // they should carry no time part.
            DataOS = DataOS.Date;
            double decValorObjetivoVendedor, decValorObjetivoVendedor_MO;
            // The net value used for counts and totals is parts plus services. Valor_Franquia is
            // kept apart and added only to the gross totals.
            double Valor = Valor_Pecas + Valor_Servicos;
            decValorObjetivoVendedor = 0;
            decValorObjetivoVendedor_MO = 0;
            bool bContabilizaItem;
            DataRow row;
            DataRow tecRow;
            DataRow drPassagens;
            // Records whether the row in hand was created here and still needs Rows.Add once all
            // its columns are set. It is reset before each table.
            bool bInsertRow = false;
            
            // Unlike the situation A method, detail rows here need DataOS inside both bounds.
            if ((DataOS >= tLcDataIni) && (DataOS <= tLcDataFim))
            {
                DataRow drConsultaOS = dsConsultaOS.Tables[0].NewRow();
                drConsultaOS["EMPRESA"] = iEmpresa;
                drConsultaOS["REVENDA"] = iRevenda;
                drConsultaOS["NRO_OS"] = iNroOS;
                drConsultaOS["DTA_EMISSAO"] = dtaEmissao;
                drConsultaOS["DTA_ENCERRAMENTO"] = dtaEncerramento;
                drConsultaOS["VENDEDOR"] = Vendedor;
                drConsultaOS["NOME"] = sNome;
                drConsultaOS["PLACA"] = sPlaca;
                drConsultaOS["TIPO"] = TipoOS;
                drConsultaOS["CATEGORIA"] = iCategoriaOS;
                drConsultaOS["SITUACAO"] = "F";
                drConsultaOS["VAL_SERVICOS"] = Valor_Servicos;
                drConsultaOS["VAL_PECAS"] = Valor_Pecas;
                drConsultaOS["VAL_FRANQUIA"] = Valor_Franquia;
                drConsultaOS["VAL_TOTAL"] = Valor_Servicos + Valor_Pecas + Valor_Franquia;
                drConsultaOS["VAL_LIQUIDO"] = Valor_Servicos + Valor_Pecas;
                // QTDE is set if either part is positive; services 0 with parts 50 still counts.
                if (Valor_Servicos > 0 || Valor_Pecas > 0)
                {
                    drConsultaOS["QTDE"] = 1;
                }

                dsConsultaOS.Tables[0].Rows.Add(drConsultaOS);
            }

            // Set when this order was counted in the row in hand, and it gates the chassis marker.
            // It is reset between the type and consultant tables so that one table's result does
            // not carry over to the other.
            bContabilizaItem = false;
            if (TipoOS != "INTERNO")
            {
                bInsertRow = false;
                row = dsTipoOSFat.Tables[0].Rows.Find(TipoOS);

                if (row != null)
                {
                    // Before tLcDataFim goes to the accumulated columns; the end day or later goes
                    // to the day columns.
                    if (DataOS < tLcDataFim)
                    {
                        row["VLR_ACUMULADO"] = row["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                        row["VLR_FRANQUIA_ACU"] = row["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                    }
                    else
                    {
                        row["VLR_DIA"] = row["VLR_DIA"].ToString().ToFloat() + Valor;
                        row["VLR_FRANQUIA_DIA"] = row["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                    }

                    row["VLR_TOTAL"] = row["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;
                    // VLR_LIQUIDO adds the net value only, while VLR_TOTAL above adds net plus
                    // franchise.
                    row["VLR_LIQUIDO"] = row["VLR_LIQUIDO"].ToString().ToFloat() + Valor;

                    // Three cases. A positive net value counts in the period and in the total. Net
                    // and franchise both zero counts in the total only. Anything else, such as a
                    // negative net value or zero net with a franchise part, is not counted and
                    // marks no chassis pass.
                    if (Valor > 0)
                    {
                        if (DataOS < tLcDataFim)
                        {
                            row["QTD_ACUMULADO"] = row["QTD_ACUMULADO"].ToString().ToInt() + 1;
                        }
                        else
                        {
                            row["QTD_DIA"] = row["QTD_DIA"].ToString().ToInt() + 1;
                        }

                        row["QTD_TOTAL"] = row["QTD_TOTAL"].ToString().ToInt() + 1;

                        bContabilizaItem = true;
                    }
                    else if (Valor.IsEqual(0, 0.000001f) && Valor_Franquia.IsEqual(0, 0.000001f))
                    {
                        row["QTD_TOTAL"] = row["QTD_TOTAL"].ToString().ToInt() + 1;
                        bContabilizaItem = true;
                    }
                }
                else
                {
                    // All numeric columns are zeroed before the values are set, so later additions
                    // and the ticket below start from 0 whatever the table defaults are.
                    row = dsTipoOSFat.Tables[0].NewRow();
                    row["_ORDEMLINHA"] = "";
                    row["TIPO_OS"] = TipoOS;
                    row["VLR_ACUMULADO"] = 0;
                    row["VLR_FRANQUIA_ACU"] = 0;
                    row["VLR_DIA"] = 0;
                    row["VLR_FRANQUIA_DIA"] = 0;
                    row["VLR_LIQUIDO"] = 0;
                    row["VLR_TOTAL"] = 0;
                    row["QTD_ACUMULADO"] = 0;
                    row["QTD_DIA"] = 0;
                    row["QTD_TOTAL"] = 0;
                    row["CATEGORIA"] = iCategoriaOS;
                    if (DataOS < tLcDataFim)
                    {
                        row["VLR_ACUMULADO"] = Valor;
                        row["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                    }
                    else
                    {
                        row["VLR_DIA"] = Valor;
                        row["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                    }
                    row["VLR_TOTAL"] = Valor + Valor_Franquia;
                    row["VLR_LIQUIDO"] = Valor;

                    if (Valor > 0)
                    {
                        if (DataOS < tLcDataFim)
                        {
                            row["QTD_ACUMULADO"] = 1;
                        }
                        else
                        {
                            row["QTD_DIA"] = 1;
                        }

                        row["QTD_TOTAL"] = 1;
                        bContabilizaItem = true;
                    }
                    else if (Valor.IsEqual(0, 0.000001f) && Valor_Franquia.IsEqual(0, 0.000001f))
                    {
                        row["QTD_TOTAL"] = 1;
                        bContabilizaItem = true;
                    }

                    bInsertRow = true;
                }

                // The marker key is the tab name TIPO_OS, the PrimeiroDia value of DataOS and the
                // chassis, and it needs a three-column primary key in that order. Only the first
                // counted order for a key adds a marker and bumps QTD_PASSAGENS, so a second order
                // of the same chassis under that key leaves it unchanged. TipoOS is not part of
                // the key, so a chassis already marked for one type does not raise QTD_PASSAGENS
                // on another type's row under the same key.
                if (bContabilizaItem)
                {
                    drPassagens = dsPassagensChassiDia.Tables[0].Rows.Find(new object[] { "TIPO_OS", MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS) , sChassi });
                    if (drPassagens == null)
                    {
                        drPassagens = dsPassagensChassiDia.Tables[0].NewRow();
                        drPassagens["ABA"] = "TIPO_OS";
                        drPassagens["DATA"] = MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS);
                        drPassagens["CHASSI"] = sChassi;
                        dsPassagensChassiDia.Tables[0].Rows.Add(drPassagens);

                        row["QTD_PASSAGENS"] = row["QTD_PASSAGENS"].ToString().ToInt() + 1;

                    }

                    // TICKET_MEDIO is the gross total over the order count, rounded to two
                    // decimals: VLR_TOTAL 1000 over QTD_TOTAL 3 gives 333.33. It is skipped while
                    // either value is not positive, so there is no division by zero and the
                    // previous ticket stays.
                    if (row["VLR_TOTAL"].ToString().ToFloat() > 0 && row["QTD_TOTAL"].ToString().ToFloat() > 0)
                    {
                        row["TICKET_MEDIO"] = Math.Round(row["VLR_TOTAL"].ToString().ToFloat() / row["QTD_TOTAL"].ToString().ToInt(), 2);
                    }
                }

                // The new row is added only now, after its counters and ticket are set while it is
                // still detached.
                if (bInsertRow)
                {
                    dsTipoOSFat.Tables[0].Rows.Add(row);
                }

                
                bInsertRow = false;
                bContabilizaItem = false;

                // Same two-column key as the consultant table of the situation A method, with
                // ORDEM fixed at 1.
                tecRow = dsConTecFat.Tables[0].Rows.Find(new object[] { 1, Vendedor });

                if (tecRow != null)
                {
                    // The parts and services columns add up on every call, whether the order is
                    // counted or not, and they feed the two split tickets below.
                    tecRow["VLR_PECAS"] = tecRow["VLR_PECAS"].ToString().ToFloat() + Valor_Pecas;
                    tecRow["VLR_SERVICOS"] = tecRow["VLR_SERVICOS"].ToString().ToFloat() + Valor_Servicos;

                    if (DataOS < tLcDataFim)
                    {
                        tecRow["VLR_ACUMULADO"] = tecRow["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                        tecRow["VLR_FRANQUIA_ACU"] = tecRow["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                    }
                    else
                    {
                        tecRow["VLR_DIA"] = tecRow["VLR_DIA"].ToString().ToFloat() + Valor;
                        tecRow["VLR_FRANQUIA_DIA"] = tecRow["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                    }

                    tecRow["VLR_TOTAL"] = tecRow["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;
                    // Only a positive net value counts here. Unlike the type row, orders with zero
                    // value are not counted for the consultant.
                    if (Valor > 0)
                    {
                        if (DataOS < tLcDataFim)
                        {
                            tecRow["QTD_ACUMULADO"] = tecRow["QTD_ACUMULADO"].ToString().ToInt() + 1;
                        }
                        else
                        {
                            tecRow["QTD_DIA"] = tecRow["QTD_DIA"].ToString().ToInt() + 1;
                        }

                        tecRow["QTD_TOTAL"] = tecRow["QTD_TOTAL"].ToString().ToInt() + 1;
                        bContabilizaItem = true;
                    }
                }
                else
                {
                    tecRow = dsConTecFat.Tables[0].NewRow();
                    tecRow["_ORDEMLINHA"] = "";
                    tecRow["ORDEM"] = 1;
                    tecRow["VENDEDOR"] = Vendedor;
                    tecRow["COD_VENDEDOR"] = CodVendedor;
                    tecRow["VLR_PECAS"] = Valor_Pecas;
                    tecRow["VLR_SERVICOS"] = Valor_Servicos;

                    // Targets come from FAT_OBJETIVO_VENDEDOR for the logged-in EMPRESA and
                    // REVENDA, this consultant's code, and the year-month of tLcDataIni written as
                    // the year followed by a two-digit month, so month 3 becomes 03. The query
                    // runs only when a consultant first appears in this table, so each consultant
                    // is read once per DataSet.
                    string sql = "Select VAL_OBJETIVO, VAL_OBJETIVO_MO from FAT_OBJETIVO_VENDEDOR where EMPRESA  = " + iEmpresaLogada.ToString()
                       + "   and REVENDA  = " + iRevendaLogada.ToString()
                       + "   and VENDEDOR = " + CodVendedor.ToString()
                       + "   and ANO_MES  = " + tLcDataIni.Year.ToString() + tLcDataIni.Month.ToString("00");
                    // The query goes through the shared Conexao instance. The checks below cover a
                    // null result or one with no tables.
                    DataSet dsObjVendedor = MelveLin.Utils.Conexao.GetInstance().GetData(sql, null, false);

                    // If several rows come back, the last one read wins. With none, both targets
                    // keep their starting 0.
                    if (dsObjVendedor != null && dsObjVendedor.Tables.Count > 0)
                    {
                        foreach (DataRow drObjVendedor in dsObjVendedor.Tables[0].Rows)
                        {
                            decValorObjetivoVendedor = drObjVendedor["VAL_OBJETIVO"].ToString().ToFloat();
                            decValorObjetivoVendedor_MO = drObjVendedor["VAL_OBJETIVO_MO"].ToString().ToFloat();
                        }
                    }

                    tecRow["VLR_OBJETIVO"] = decValorObjetivoVendedor;
                    tecRow["VLR_OBJETIVO_MO"] = decValorObjetivoVendedor_MO;


                    if (DataOS < tLcDataFim)
                    {
                        tecRow["VLR_ACUMULADO"] = Valor;
                        tecRow["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                    }
                    else
                    {
                        tecRow["VLR_DIA"] = Valor;
                        tecRow["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                    }
                    tecRow["VLR_TOTAL"] = Valor + Valor_Franquia;

                    if (Valor > 0)
                    {
                        if (DataOS < tLcDataFim)
                        {
                            tecRow["QTD_ACUMULADO"] = 1;
                        }
                        else
                        {
                            tecRow["QTD_DIA"] = 1;
                        }
                        tecRow["QTD_TOTAL"] = 1;
                        bContabilizaItem = true;
                    }

                    bInsertRow = true;
                }

                // The consultant marker uses the tab name CONSULTOR, so the same chassis and key
                // can count once for types and once for consultants. The lookup runs even when the
                // order was not counted, but only counted orders add a marker.
                drPassagens = dsPassagensChassiDia.Tables[0].Rows.Find(new object[] { "CONSULTOR", MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS), sChassi });
                if (bContabilizaItem && drPassagens == null)
                {
                    drPassagens = dsPassagensChassiDia.Tables[0].NewRow();
                    drPassagens["ABA"] = "CONSULTOR";
                    drPassagens["DATA"] = MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS);
                    drPassagens["CHASSI"] = sChassi;
                    dsPassagensChassiDia.Tables[0].Rows.Add(drPassagens);

                    tecRow["QTD_PASSAGENS"] = tecRow["QTD_PASSAGENS"].ToString().ToInt() + 1;
                }
                // Same ticket rule as the type row: the gross total over the count, rounded to two
                // decimals and skipped while either is zero.
                if (tecRow["VLR_TOTAL"].ToString().ToFloat() > 0 && tecRow["QTD_TOTAL"].ToString().ToInt() > 0)
                {
                    tecRow["TICKET_MEDIO"] = Math.Round(tecRow["VLR_TOTAL"].ToString().ToFloat() / tecRow["QTD_TOTAL"].ToString().ToInt(), 2);
                }

                // The parts and services tickets divide by the same QTD_TOTAL. With VLR_PECAS 600,
                // VLR_SERVICOS 400 and 2 orders, TICKET_MEDIOP is 300 and TICKET_MEDIOS is 200.
                if (tecRow["VLR_PECAS"].ToString().ToFloat() > 0 && tecRow["QTD_TOTAL"].ToString().ToInt() > 0)
                {
                    tecRow["TICKET_MEDIOP"] = Math.Round(tecRow["VLR_PECAS"].ToString().ToFloat() / tecRow["QTD_TOTAL"].ToString().ToInt(), 2);
                }

                if (tecRow["VLR_SERVICOS"].ToString().ToFloat() > 0 && tecRow["QTD_TOTAL"].ToString().ToInt() > 0)
                {
                    tecRow["TICKET_MEDIOS"] = Math.Round(tecRow["VLR_SERVICOS"].ToString().ToFloat() / tecRow["QTD_TOTAL"].ToString().ToInt(), 2);
                }


                // A new consultant row joins the table only after its targets, counters and
                // tickets are set.
                if (bInsertRow)
                {
                    dsConTecFat.Tables[0].Rows.Add(tecRow);
                }

                bInsertRow = false;
            }
            else
            {
                

                // Internal orders reach the type table only with bLcInternasTOS.
                if (bLcInternasTOS)
                {
                    bInsertRow = false;
                    row = dsTipoOSFat.Tables[0].Rows.Find(TipoOS);

                    if (row != null)
                    {
                        if (DataOS < tLcDataFim)
                        {
                            row["VLR_ACUMULADO"] = row["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                            row["VLR_FRANQUIA_ACU"] = row["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                        }
                        else
                        {
                            row["VLR_DIA"] = row["VLR_DIA"].ToString().ToFloat() + Valor;
                            row["VLR_FRANQUIA_DIA"] = row["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                        }

                        row["VLR_TOTAL"] = row["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;
                        row["VLR_LIQUIDO"] = row["VLR_LIQUIDO"].ToString().ToFloat() + Valor;

                        // Internal rows count only positive net values. Orders with zero value,
                        // which the external path counts in the total, are not counted here.
                        if (Valor > 0)
                        {
                            if (DataOS < tLcDataFim)
                            {
                                row["QTD_ACUMULADO"] = row["QTD_ACUMULADO"].ToString().ToInt() + 1;
                            }
                            else
                            {
                                row["QTD_DIA"] = row["QTD_DIA"].ToString().ToInt() + 1;
                            }
                            row["QTD_TOTAL"] = row["QTD_TOTAL"].ToString().ToInt() + 1;

                            bContabilizaItem = true;
                        }

                    }
                    else
                    {
                        // New internal type rows do not get a CATEGORIA value.
                        row = dsTipoOSFat.Tables[0].NewRow();
                        row["_ORDEMLINHA"] = "";
                        row["TIPO_OS"] = TipoOS;
                        row["VLR_ACUMULADO"] = 0;
                        row["VLR_FRANQUIA_ACU"] = 0;
                        row["VLR_DIA"] = 0;
                        row["VLR_FRANQUIA_DIA"] = 0;
                        row["VLR_TOTAL"] = 0;
                        row["QTD_ACUMULADO"] = 0;
                        row["QTD_DIA"] = 0;
                        row["QTD_TOTAL"] = 0;

                        if (DataOS < tLcDataFim)
                        {
                            row["VLR_ACUMULADO"] = Valor;
                            row["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                        }
                        else
                        {
                            row["VLR_DIA"] = Valor;
                            row["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                        }
                        row["VLR_TOTAL"] = Valor + Valor_Franquia;
                        row["VLR_LIQUIDO"] = Valor;

                        if (Valor > 0)
                        {
                            if (DataOS < tLcDataFim)
                            {
                                row["QTD_ACUMULADO"] = 1;
                            }
                            else
                            {
                                row["QTD_DIA"] = 1;
                            }
                            row["QTD_TOTAL"] = 1;
                            bContabilizaItem = true;
                        }

                        bInsertRow = true;
                    }

                    // Same TIPO_OS marker rule as the external path, but only positive net orders
                    // can mark a chassis here.
                    drPassagens = dsPassagensChassiDia.Tables[0].Rows.Find(new object[] { "TIPO_OS", MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS), sChassi });
                    if (bContabilizaItem && drPassagens == null)
                    {
                        drPassagens = dsPassagensChassiDia.Tables[0].NewRow();
                        drPassagens["ABA"] = "TIPO_OS";
                        drPassagens["DATA"] = MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS);
                        drPassagens["CHASSI"] = sChassi;
                        dsPassagensChassiDia.Tables[0].Rows.Add(drPassagens);

                        row["QTD_PASSAGENS"] = row["QTD_PASSAGENS"].ToString().ToInt() + 1;

                    }

                    // Ticket recomputed after each internal update, with the same guard against
                    // zero.
                    if (row["VLR_TOTAL"].ToString().ToFloat() > 0 && row["QTD_TOTAL"].ToString().ToInt() > 0)
                    {
                        row["TICKET_MEDIO"] = Math.Round(row["VLR_TOTAL"].ToString().ToFloat() / row["QTD_TOTAL"].ToString().ToInt(), 2);
                    }

                    if (bInsertRow)
                    {
                        dsTipoOSFat.Tables[0].Rows.Add(row);
                    }

                }

                // Reset so that the consultant marker below depends only on whether this order
                // counted in the consultant row.
                bContabilizaItem = false;

                // Internal orders reach the consultant table only with bLcInternasOCT,
                // independently of the type flag.
                if (bLcInternasOCT)
                {
                    bInsertRow = false;

                    tecRow = dsConTecFat.Tables[0].Rows.Find(new object[] { 1, Vendedor });

                    if (tecRow != null)
                    {
                        tecRow["VLR_PECAS"] = tecRow["VLR_PECAS"].ToString().ToFloat() + Valor_Pecas;
                        tecRow["VLR_SERVICOS"] = tecRow["VLR_SERVICOS"].ToString().ToFloat() + Valor_Servicos;

                        if (DataOS < tLcDataFim)
                        {
                            tecRow["VLR_ACUMULADO"] = tecRow["VLR_ACUMULADO"].ToString().ToFloat() + Valor;
                            tecRow["VLR_FRANQUIA_ACU"] = tecRow["VLR_FRANQUIA_ACU"].ToString().ToFloat() + Valor_Franquia;
                        }
                        else
                        {
                            tecRow["VLR_DIA"] = tecRow["VLR_DIA"].ToString().ToFloat() + Valor;
                            tecRow["VLR_FRANQUIA_DIA"] = tecRow["VLR_FRANQUIA_DIA"].ToString().ToFloat() + Valor_Franquia;
                        }

                        tecRow["VLR_TOTAL"] = tecRow["VLR_TOTAL"].ToString().ToFloat() + Valor + Valor_Franquia;
                        if (Valor > 0)
                        {
                            if (DataOS < tLcDataFim)
                            {
                                tecRow["QTD_ACUMULADO"] = tecRow["QTD_ACUMULADO"].ToString().ToInt() + 1;
                            }
                            else
                            {
                                tecRow["QTD_DIA"] = tecRow["QTD_DIA"].ToString().ToInt() + 1;
                            }

                            tecRow["QTD_TOTAL"] = tecRow["QTD_TOTAL"].ToString().ToInt() + 1;
                            bContabilizaItem = true;
                        }
                    }
                    else
                    {
                        tecRow = dsConTecFat.Tables[0].NewRow();
                        tecRow["_ORDEMLINHA"] = "";
                        tecRow["ORDEM"] = 1;
                        tecRow["VENDEDOR"] = Vendedor;
                        tecRow["COD_VENDEDOR"] = CodVendedor;
                        tecRow["VLR_PECAS"] = Valor_Pecas;
                        tecRow["VLR_SERVICOS"] = Valor_Servicos;

                        // Same target query as the external path, run only when this consultant's
                        // row is first created.
                        string sql = "Select VAL_OBJETIVO, VAL_OBJETIVO_MO from FAT_OBJETIVO_VENDEDOR where EMPRESA  = " + iEmpresaLogada.ToString()
                           + "   and REVENDA  = " + iRevendaLogada.ToString()
                           + "   and VENDEDOR = " + CodVendedor.ToString()
                           + "   and ANO_MES  = " + tLcDataIni.Year.ToString() + tLcDataIni.Month.ToString("00");
                        DataSet dsObjVendedor = MelveLin.Utils.Conexao.GetInstance().GetData(sql, null, false);

                        // Here only the first returned row is read, and only when one exists.
                        // Otherwise the targets keep their starting 0.
                        if (dsObjVendedor != null && dsObjVendedor.Tables.Count > 0 && dsObjVendedor.Tables[0].Rows.Count > 0)
                        {
                            decValorObjetivoVendedor = dsObjVendedor.Tables[0].Rows[0]["VAL_OBJETIVO"].ToString().ToFloat();
                            decValorObjetivoVendedor_MO = dsObjVendedor.Tables[0].Rows[0]["VAL_OBJETIVO_MO"].ToString().ToFloat();
                        }

                       
                        tecRow["VLR_OBJETIVO"] = decValorObjetivoVendedor;
                        tecRow["VLR_OBJETIVO_MO"] = decValorObjetivoVendedor_MO;

                        if (DataOS < tLcDataFim)
                        {
                            tecRow["VLR_ACUMULADO"] = Valor;
                            tecRow["VLR_FRANQUIA_ACU"] = Valor_Franquia;
                        }
                        else
                        {
                            tecRow["VLR_DIA"] = Valor;
                            tecRow["VLR_FRANQUIA_DIA"] = Valor_Franquia;
                        }
                        tecRow["VLR_TOTAL"] = Valor + Valor_Franquia;

                        if (Valor > 0)
                        {
                            if (DataOS < tLcDataFim)
                            {
                                tecRow["QTD_ACUMULADO"] = 1;
                            }
                            else
                            {
                                tecRow["QTD_DIA"] = 1;
                            }
                            tecRow["QTD_TOTAL"] = 1;
                            bContabilizaItem = true;
                        }

                        bInsertRow = true;
                    }

                    // Same CONSULTOR marker rule: only a counted order adds the marker and bumps
                    // QTD_PASSAGENS.
                    drPassagens = dsPassagensChassiDia.Tables[0].Rows.Find(new object[] { "CONSULTOR", MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS), sChassi });
                    if (bContabilizaItem && drPassagens == null)
                    {
                        drPassagens = dsPassagensChassiDia.Tables[0].NewRow();
                        drPassagens["ABA"] = "CONSULTOR";
                        drPassagens["DATA"] = MelveLin.Utils.CNPComponentes.DateTimeExtensions.PrimeiroDia(DataOS);
                        drPassagens["CHASSI"] = sChassi;
                        dsPassagensChassiDia.Tables[0].Rows.Add(drPassagens);

                        tecRow["QTD_PASSAGENS"] = tecRow["QTD_PASSAGENS"].ToString().ToInt() + 1;

                    }
                    if (tecRow["VLR_TOTAL"].ToString().ToFloat() > 0 && tecRow["QTD_TOTAL"].ToString().ToInt() > 0)
                    {
                        tecRow["TICKET_MEDIO"] = Math.Round(tecRow["VLR_TOTAL"].ToString().ToFloat() / tecRow["QTD_TOTAL"].ToString().ToInt(), 2);
                    }

                    // Split tickets as on the external path: parts and services each divided by
                    // the shared order count.
                    if (tecRow["VLR_PECAS"].ToString().ToFloat() > 0 && tecRow["QTD_TOTAL"].ToString().ToInt() > 0)
                    {
                        tecRow["TICKET_MEDIOP"] = Math.Round(tecRow["VLR_PECAS"].ToString().ToFloat() / tecRow["QTD_TOTAL"].ToString().ToInt(), 2);
                    }

                    if (tecRow["VLR_SERVICOS"].ToString().ToFloat() > 0 && tecRow["QTD_TOTAL"].ToString().ToInt() > 0)
                    {
                        tecRow["TICKET_MEDIOS"] = Math.Round(tecRow["VLR_SERVICOS"].ToString().ToFloat() / tecRow["QTD_TOTAL"].ToString().ToInt(), 2);
                    }
                

                    // A new internal consultant row is added only after all its columns are
                    // filled.
                    if (bInsertRow)
                    {
                        dsConTecFat.Tables[0].Rows.Add(tecRow);
                    }
                }
                
            }
        }
        #endregion GravaTipoOSFat

        /// <summary>
        /// Four base values numbered 0 to 3, with longer alias names that share those numbers:
        /// OsFaturada is 0, OsAberta is 1, and the two productivity names are 2 and 3. Because the
        /// aliases share values, turning a value into text may give either name, so code should
        /// compare the values rather than their names.
        /// </summary>
        public enum TiposOS
        {
            TipoOSFat, TipoOSAberta, ConTecFat, ConTecAberta,
            OsFaturada = TipoOSFat, OsAberta = TipoOSAberta,
            ProdutividadePorConsultorDeServicosTecnicos = ConTecFat, ProdutividadePorConsultorDeServicosTecnicosAbertas = ConTecAberta
        }
    }
}
