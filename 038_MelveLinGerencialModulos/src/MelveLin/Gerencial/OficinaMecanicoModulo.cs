/*
 * Builds a workshop productivity report per mechanic and per service category from several SQL
 * queries. ConsultaOficinaMecanico unions one MontaSQLBuscaValPorMecanico query per order type (E,
 * optionally I, then R and G) and feeds each result row to GravaMecanico. It then overlays summed
 * CDT.HORA_REAL as worked hours and calls MontaSQL4, which runs its own query into GravaMecanico
 * and returns the category query whose rows go through GravaCategoria. Both result tables are
 * keyed by name, so repeated rows accumulate instead of duplicating. GravaMecanico keeps a running
 * order count per mechanic in the table's ExtendedProperties.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

namespace MelveLin.Gerencial
{
    namespace Modulos.Oficina
    {
        /// <summary>
        /// Holds no fields, so every method works only on its arguments and the DataTables passed
        /// in; each ConsultaOficinaMecanico call builds fresh tables.
        /// </summary>
        public class OficinaMecanicoModulo
        {
            /// <summary>
            /// Selects which table ConsultaOficinaMecanico returns: Abertas gives the per-category
            /// table, Fechadas the per-mechanic table.
            /// </summary>
            public enum OficinaMecanicoTipo
            {
                Abertas,
                Fechadas,
                /// <summary>
                /// HVP shares the value of Abertas (0), so it is an alias and the switch in
                /// ConsultaOficinaMecanico returns the category table for it.
                /// </summary>
                HVP = Abertas
            }

            /// <summary>
            /// sPbFiltroRevenda empty means no company/branch filter. sLcDepartamentosOficina is
            /// pasted inside an SQL IN (...) list, so it must already be a comma-separated list of
            /// SQL values. Marca "GM" changes how R and G values are summed and read. The default
            /// tipo, Fechadas, returns the per-mechanic table.
            /// </summary>
            public DataTable ConsultaOficinaMecanico(DateTime tLcDataIni, DateTime tLcDataFim, string sPbFiltroRevenda,
                bool bLcNaoSubFranquiaOM, bool bLcVendasfaturadas, string sLcDepartamentosOficina,
                bool bLcVendasInternasOM, string Marca, OficinaMecanicoTipo tipo = OficinaMecanicoTipo.Fechadas)
            {
                string sLcsql;
                string sSql;
                string SqlFranquia;
                // The value from Conexao.BancoDados() is only handed to the date formatters
                // DataHoraPSql and DataPSql in this class.
                string Password = Conexao.BancoDados();
                // Combined with the != "" tests below, the filter clause is appended exactly when
                // sPbFiltroRevenda is non-empty.
                bool bLcSemFiltro = sPbFiltroRevenda == "";

                // With bLcNaoSubFranquiaOM the franchise part of the discount stays in the value:
                // for a discount of 30 of which 10 is franchise, 20 is subtracted instead of 30.
                // SqlFranquia is used only by MontaSQL4; the per-type queries build the same
                // choice from OSO columns.
                if (bLcNaoSubFranquiaOM)
                    SqlFranquia = " (coalesce(sos.val_desconto,0) - coalesce(sos.val_desconto_franquia,0)) ";
                else
                    SqlFranquia = "  coalesce(sos.val_desconto,0) ";

                // The columns are typeof(float), so the double sums written by GravaMecanico are
                // stored as single precision. GravaMecanico always sets TIPO to 1 and _ORDEMLINHA
                // to an empty string.
                DataTable dtHorasMecanico = new DataTable("HORAS_MECANICO");
                dtHorasMecanico.Columns.Add("TIPO", typeof(int));
                dtHorasMecanico.Columns.Add("MECANICO", typeof(string));
                dtHorasMecanico.Columns.Add("HORAS_FAT_ACU", typeof(float));
                dtHorasMecanico.Columns.Add("HORAS_FAT_DIA", typeof(float));
                dtHorasMecanico.Columns.Add("HORAS_FAT_TOT", typeof(float));
                dtHorasMecanico.Columns.Add("HORAS_TRABALHADA", typeof(float));
                dtHorasMecanico.Columns.Add("HORAS_PARADA", typeof(float));
                dtHorasMecanico.Columns.Add("HORAS_AGENDADA", typeof(float));
                dtHorasMecanico.Columns.Add("HORAS_EMSERVICO", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_FAT_ACU", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_FAT_DIA", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_FAT_TOT", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_HORA_FAT", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_PARADA", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_AGENDADA", typeof(float));
                dtHorasMecanico.Columns.Add("VLR_EMSERVICO", typeof(float));
                dtHorasMecanico.Columns.Add("_ORDEMLINHA", typeof(string));
                dtHorasMecanico.Columns.Add("VLR_PECA", typeof(float));
                dtHorasMecanico.Columns.Add("TICKET_MEDIO", typeof(float));
                dtHorasMecanico.Columns.Add("QTD_TOTAL", typeof(int));
                dtHorasMecanico.Columns.Add("TICKET_MEDIOP", typeof(float));
                // Keying on MECANICO lets GravaMecanico find a row by name with Rows.Find. Two
                // mechanics sharing a NOME across companies or branches therefore end up in one
                // row.
                dtHorasMecanico.PrimaryKey = new[] { dtHorasMecanico.Columns["MECANICO"] };

                // Per-category table for service lines that have no mechanic, filled only by
                // GravaCategoria.
                DataTable dtHorasAbertas = new DataTable();
                dtHorasAbertas.Columns.Add("TIPO", typeof(int));
                dtHorasAbertas.Columns.Add("CATEGORIA", typeof(string));
                dtHorasAbertas.Columns.Add("QTD_HORAS", typeof(float));
                dtHorasAbertas.Columns.Add("VLR_HORAS", typeof(float));
                dtHorasAbertas.Columns.Add("_ORDEMLINHA", typeof(string));
                // The CATEGORIA key makes equal category descriptions from different companies
                // merge into one row.
                dtHorasAbertas.PrimaryKey = new[] { dtHorasAbertas.Columns["CATEGORIA"] };

                // dlccontador is passed by ref through every GravaMecanico call. GravaMecanico
                // overwrites it from the stored count of the mechanic it handles, so between calls
                // it only reflects the last mechanic touched.
                sLcsql = "";
                double dlccontador = 0;

                // When only invoiced sales count, MontaSQL supplies an EXISTS clause that requires
                // a fiscal movement linked to the order. MontaSQLBuscaValPorMecanico appends it
                // for every type except I.
                if (bLcVendasfaturadas)
                {
                    sLcsql = MontaSQL();
                }

                // The parts are joined with UNION in the order E, I (only when internal sales are
                // included), R, G. Each part tags its rows with its own TIPO_SERVICO_OS literal,
                // so rows from different parts never collapse into one.
                sSql = MontaSQLBuscaValPorMecanico("E", bLcNaoSubFranquiaOM, Marca, tLcDataIni, tLcDataFim,
                    sPbFiltroRevenda, sLcDepartamentosOficina, sLcsql);

                if (bLcVendasInternasOM)
                {
                    sSql = sSql + " union " + MontaSQLBuscaValPorMecanico("I", bLcNaoSubFranquiaOM, Marca, tLcDataIni,
                               tLcDataFim,
                               sPbFiltroRevenda, sLcDepartamentosOficina, sLcsql);
                }

                sSql = sSql + " union " + MontaSQLBuscaValPorMecanico("R", bLcNaoSubFranquiaOM, Marca, tLcDataIni,
                           tLcDataFim,
                           sPbFiltroRevenda, sLcDepartamentosOficina, sLcsql);

                sSql = sSql + " union " + MontaSQLBuscaValPorMecanico("G", bLcNaoSubFranquiaOM, Marca, tLcDataIni,
                           tLcDataFim,
                           sPbFiltroRevenda, sLcDepartamentosOficina, sLcsql);

                // Each row is one mechanic name and closing date for one order type, always with
                // SITUACAO 'N'.
                DataTable TabelaMecanica = Conexao.GetInstance().GetData(sSql).Tables[0];

                foreach (DataRow dataRow in TabelaMecanica.Rows)
                {
                    if (dataRow["TIPO_SERVICO_OS"].ToString() == "E")
                    {
                        GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(),
                            dataRow["VALOR"].ToString().ToFloat(), dataRow["HORAS"].ToString().ToFloat(),
                            dataRow["VLR_PECA"].ToString().ToFloat(), dataRow["TOT_OS"].ToString().ToFloat(),
                            dataRow["DTA_ENCERRAMENTO"].ToString().ToDateTime(), tLcDataFim,
                            dtHorasMecanico, ref dlccontador);
                    }

                    if (dataRow["TIPO_SERVICO_OS"].ToString() == "I")
                    {
                        GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(),
                            dataRow["VALOR"].ToString().ToFloat(), dataRow["HORAS"].ToString().ToFloat(),
                            dataRow["VLR_PECA"].ToString().ToFloat(), dataRow["TOT_OS"].ToString().ToFloat(),
                            dataRow["DTA_ENCERRAMENTO"].ToString().ToDateTime(), tLcDataFim,
                            dtHorasMecanico, ref dlccontador);
                    }

                    if (dataRow["TIPO_SERVICO_OS"].ToString() == "G")
                    {
                        if (Marca != "GM")
                        {
                            GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(),
                                dataRow["VALOR"].ToString().ToFloat(), dataRow["HORAS"].ToString().ToFloat(),
                                dataRow["VLR_PECA"].ToString().ToFloat(), dataRow["TOT_OS"].ToString().ToFloat(),
                                dataRow["DTA_ENCERRAMENTO"].ToString().ToDateTime(), tLcDataFim,
                                dtHorasMecanico, ref dlccontador);
                        }
                        else
                        {
                            GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(),
                                dataRow["VALOR"].ToString().ToDouble().Trunca(2), dataRow["HORAS"].ToString().ToFloat(),
                                dataRow["VLR_PECA"].ToString().ToFloat(), dataRow["TOT_OS"].ToString().ToFloat(),
                                dataRow["DTA_ENCERRAMENTO"].ToString().ToDateTime(), tLcDataFim,
                                dtHorasMecanico, ref dlccontador);
                        }
                    }

                    // R rows follow the same Marca rule as G rows.
                    if (dataRow["TIPO_SERVICO_OS"].ToString() == "R")
                    {
                        if (Marca != "GM")
                        {
                            GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(),
                                dataRow["VALOR"].ToString().ToFloat(), dataRow["HORAS"].ToString().ToFloat(),
                                dataRow["VLR_PECA"].ToString().ToFloat(), dataRow["TOT_OS"].ToString().ToFloat(),
                                dataRow["DTA_ENCERRAMENTO"].ToString().ToDateTime(), tLcDataFim,
                                dtHorasMecanico, ref dlccontador);
                        }
                        else
                        {
                            GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(),
                                dataRow["VALOR"].ToString().ToDouble().Trunca(2), dataRow["HORAS"].ToString().ToFloat(),
                                dataRow["VLR_PECA"].ToString().ToFloat(), dataRow["TOT_OS"].ToString().ToFloat(),
                                dataRow["DTA_ENCERRAMENTO"].ToString().ToDateTime(), tLcDataFim,
                                dtHorasMecanico, ref dlccontador);
                        }
                    }
                }

                // Second pass: total CDT.HORA_REAL per mechanic name. It counts only
                // first-sequence records (CDT.SEQUENCIA = 1) with situation 'F' on productive
                // service types other than 'LANCHE'.
                sSql = "select MEC.NOME, SUM(CDT.HORA_REAL) HORA_REAL " +
                       " from OFI_CDT CDT left outer join OFI_ORDEM_SERVICO OS " +
                       "   on OS.EMPRESA   = CDT.EMPRESA " +
                       "   and OS.REVENDA   = CDT.REVENDA " +
                       "   and OS.NRO_OS    = CDT.NRO_OS " +
                       "   left outer join OFI_ATENDIMENTO ATE " +
                       "   on (ATE.EMPRESA  = OS.EMPRESA " +
                       "   and ATE.REVENDA  = OS.REVENDA " +
                       "   and ATE.CONTATO  = OS.CONTATO";
                sSql = sSql + ")" +
                       "  , OFI_MECANICO MEC, OFI_TIPO_SERVICO TS " +
                       "where CDT.SEQUENCIA = 1";
                // Testing ATE.DEPARTAMENTO in the WHERE drops CDT rows whose outer-joined order or
                // attendance is missing. With a department list, the outer joins therefore behave
                // like inner joins.
                if (sLcDepartamentosOficina != "")
                {
                    sSql = sSql + " and ATE.DEPARTAMENTO in (" + sLcDepartamentosOficina + ")";
                }
                sSql = sSql + "   and CDT.SITUACAO  = 'F' " +
                       "   and TS.PRODUTIVO  = 'S'";
                // The window runs from one minute after tLcDataIni to 23:59 on tLcDataFim. With
                // midnight inputs it covers the start date from 00:01 through the whole end date.
                sSql = sSql + "   and CDT.DTA_INICIO between " +
                       CNPUtils.DataHoraPSql(tLcDataIni.AddMinutes(1), Password) +
                       "   and " + CNPUtils.DataHoraPSql(tLcDataFim.AddHours(23).AddMinutes(59), Password) +
                       "   and MEC.EMPRESA     = CDT.EMPRESA " +
                       "   and MEC.REVENDA     = CDT.REVENDA " +
                       "   and MEC.MECANICO    = CDT.MECANICO " +
                       "   and TS.EMPRESA      = CDT.EMPRESA " +
                       "   and TS.REVENDA      = CDT.REVENDA " +
                       "   and TS.TIPO_SERVICO = CDT.TIPO_SERVICO " +
                       "   and TS.TIPO_SERVICO <> 'LANCHE'";

                // The company/branch condition is generated by SQLEmpresaRevenda against the CDT
                // columns.
                if (sPbFiltroRevenda != "" && !bLcSemFiltro)
                    sSql = sSql + " and (" + sPbFiltroRevenda.SQLEmpresaRevenda("CDT.EMPRESA", "CDT.REVENDA", 2) +
                           ")";

                // Only orders whose category has a null TIPO_INDUSTRIALIZACAO count. The same
                // EXISTS clause is repeated in every query of this class.
                sSql = sSql + "   and exists (" +
                       "select TIPO_INDUSTRIALIZACAO " +
                       "                 from OFI_CATEGORIA_OS " +
                       "                where EMPRESA = OS.EMPRESA " +
                       "                  and REVENDA = OS.REVENDA " +
                       "                  and CATEGORIA_OS = OS.CATEGORIA_OS " +
                       "                  and TIPO_INDUSTRIALIZACAO is null)";

                if (!bLcVendasInternasOM)
                    sSql = sSql + " and TS.TIPO_SERVICO_OS <> 'I'";

                sSql = sSql + " group by MEC.NOME";

                DataTable dataTable1 = Conexao.GetInstance().GetData(sSql).Tables[0];

                // Worked hours are written only into mechanics already created by the first pass,
                // and a name that appears only here is dropped. HORA_REAL replaces the cell rather
                // than adding to it.
                foreach (DataRow dataRow1 in dataTable1.Rows)
                {
                    DataRow dataRow = dtHorasMecanico.Rows.Find(dataRow1["NOME"].ToString());
                    if (dataRow != null)
                        dataRow["HORAS_TRABALHADA"] = dataRow1["HORA_REAL"].ToString().ToFloat();
                }

                // MontaSQL4 is not just a builder. It runs its own per-mechanic query and feeds
                // those rows into dtHorasMecanico through GravaMecanico, then returns the category
                // query run next. It must therefore come after the first pass and before the
                // categories are read.
                sSql = MontaSQL4(sLcDepartamentosOficina, bLcVendasInternasOM, tLcDataIni, tLcDataFim,
                    SqlFranquia, sPbFiltroRevenda, dtHorasMecanico, ref dlccontador);

                DataTable TabelaCategoria = Conexao.GetInstance().GetData(sSql).Tables[0];

                // Each category row accumulates into dtHorasAbertas under its DES_CATEGORIA.
                foreach (DataRow dataRow in TabelaCategoria.Rows)
                {
                    GravaCategoria(dataRow["DES_CATEGORIA"].ToString(), dataRow["VALOR"].ToString().ToFloat(),
                        dataRow["HORAS"].ToString().ToFloat(), dtHorasAbertas);
                }


                // Both tables are always built; the one not requested is discarded.
                switch (tipo)
                {
                    case OficinaMecanicoTipo.Abertas:
                        return dtHorasAbertas;
                    case OficinaMecanicoTipo.Fechadas:
                        return dtHorasMecanico;
                }

                // Reached only for a tipo value outside the declared members, for example
                // (OficinaMecanicoTipo)2.
                return null;
            }

            /// <summary>
            /// Adds Qtde and Valor to the row keyed by Categoria, creating the row on first sight.
            /// Two calls for one category, first with 2 hours and 100, then with 3 hours and 150,
            /// leave one row with 5 and 250.
            /// </summary>
            public void GravaCategoria(string Categoria, double Valor, double Qtde, DataTable dtHorasAbertas)
            {
                DataRow linha = dtHorasAbertas.Rows.Find(Categoria);

                if (linha != null)
                {
                    // Existing sums are read back through ToString().ToFloat() because the cell
                    // holds a boxed float.
                    linha["QTD_HORAS"] = linha["QTD_HORAS"].ToString().ToFloat() + Qtde;
                    linha["VLR_HORAS"] = linha["VLR_HORAS"].ToString().ToFloat() + Valor;
                    return;
                }

                linha = dtHorasAbertas.NewRow();
                linha["_ORDEMLINHA"] = "";
                linha["TIPO"] = 1;
                linha["CATEGORIA"] = Categoria;
                linha["QTD_HORAS"] = Qtde;
                linha["VLR_HORAS"] = Valor;
                dtHorasAbertas.Rows.Add(linha);
            }

            /// <summary>
            /// Has side effects: it queries open work per mechanic and writes it into
            /// dtHorasMecanico through GravaMecanico, updating dLcQtdOs. It then returns,
            /// unexecuted, the SQL for service-category totals of lines without a mechanic.
            /// </summary>
            public string MontaSQL4(string DepartamentosOficina, bool VendasInternasOM, DateTime DataIni,
                DateTime DataFim, string SqlFranquia, string sPbFiltroRevenda, DataTable dtHorasMecanico,
                ref double dLcQtdOs)
            {
                string Password = Conexao.BancoDados();
                bool bLcSemFiltro = sPbFiltroRevenda == "";
                // Open-work query: every service line whose situacao is not 'N', grouped per
                // mechanic, order type, situation and emission date. Orders with situacao_os 7 are
                // left out.
                string sSql =
                    "select mec.nome, ts.tipo_servico_os, sos.situacao, os.dta_emissao," +
                    "       sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + SqlFranquia +
                    ") VALOR, sum(sos.quantidade) horas" +
                    "        , count (os.nro_os) tot_os" +
                    "   from ofi_servico_os sos, ofi_tipo_servico ts, ofi_mecanico mec, ofi_ordem_servico os, ofi_atendimento ate" +
                    " where sos.situacao          <> 'N'" +
                    "   and ts.empresa            = sos.empresa" +
                    "   and ts.revenda            = sos.revenda" +
                    "   and ts.tipo_servico       = sos.tipo_servico" +
                    "   and mec.empresa           = sos.empresa" +
                    "   and mec.revenda           = sos.revenda" +
                    "   and mec.mecanico          = sos.mecanico" +
                    "   and os.empresa            = sos.empresa" +
                    "   and os.revenda            = sos.revenda" +
                    "   and os.nro_os             = sos.nro_os" +
                    "   and os.situacao_os        <> 7" +
                    "   and ate.empresa           = sos.empresa" +
                    "   and ate.revenda           = sos.revenda" +
                    "   and ate.contato           = sos.contato";
                if (sPbFiltroRevenda != "" && !bLcSemFiltro)
                    sSql = sSql + " and (" + sPbFiltroRevenda.SQLEmpresaRevenda("SOS.EMPRESA", "SOS.REVENDA", 2) + ")";
                // The department list is inserted verbatim inside IN (...), as in the caller.
                if (DepartamentosOficina != "") sSql = sSql + " and ate.departamento in (" + DepartamentosOficina + ")";
                if (!VendasInternasOM) sSql += " and ts.tipo_servico_os <> 'I'";

                sSql = sSql + "   and exists (" +
                       "select TIPO_INDUSTRIALIZACAO " +
                       "                 from OFI_CATEGORIA_OS " +
                       "                where EMPRESA = OS.EMPRESA " +
                       "                  and REVENDA = OS.REVENDA " +
                       "                  and CATEGORIA_OS = OS.CATEGORIA_OS " +
                       "                  and TIPO_INDUSTRIALIZACAO is null)";

                // Same one-minute-in to 23:59 window as the worked-hours pass, applied here to
                // os.dta_emissao.
                sSql = sSql + "   and os.dta_emissao between " +
                       CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Password) + " and " +
                       CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Password)
                       + " group by mec.nome, ts.tipo_servico_os, sos.situacao, os.dta_emissao";

                DataTable dataTable = Conexao.GetInstance().GetData(sSql).Tables[0];
                // Rows are passed with Valorpecas and tot_os as 0, so they add no parts value or
                // orders to the ticket counts. Because situation is never 'N' here, they land in
                // the PARADA, AGENDADA or EMSERVICO columns, or in none for any other code.
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    GravaMecanico(dataRow["NOME"].ToString(), dataRow["SITUACAO"].ToString(), dataRow["VALOR"].ToString().ToFloat(),
                        dataRow["HORAS"].ToString().ToFloat(), 0, 0,
                        dataRow["DTA_EMISSAO"].ToString().ToDateTime(), DataFim,
                        dtHorasMecanico, ref dLcQtdOs);
                }


                // Category query: for each ofi_categoria_servico row, two correlated subqueries
                // sum value and quantity. They cover service lines with no mechanic, linked to the
                // category through ofi_servico.
                sSql = "Select cat.des_categoria, " +
                       "     (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + SqlFranquia +
                       ") " +
                       "        from ofi_servico_os sos, ofi_servico serv, ofi_ordem_servico os, ofi_atendimento ate       " +
                       "       where sos.mecanico is null " +
                       "         and sos.situacao <> 'N' " +
                       "         and os.empresa = sos.empresa " +
                       "         and os.revenda = sos.revenda " +
                       "         and os.nro_os = sos.nro_os " +
                       "         and os.dta_emissao between " +
                       CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Password) +
                       "         and " + CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Password) +
                       "         and os.situacao_os <> 7" +
                       "         and ate.empresa = sos.empresa" +
                       "         and ate.revenda = sos.revenda" +
                       "         and ate.contato = sos.contato";
                if (sPbFiltroRevenda != "" && !bLcSemFiltro)
                    sSql = sSql + " and (" + sPbFiltroRevenda.SQLEmpresaRevenda("SOS.EMPRESA", "SOS.REVENDA", 2) + ")";
                if (DepartamentosOficina != "") sSql = sSql + " and ate.departamento in (" + DepartamentosOficina + ")";
                // These subqueries do not join ofi_tipo_servico. Internal service types are
                // therefore excluded with an IN over that table instead.
                if (!VendasInternasOM)
                    sSql = sSql + " and sos.tipo_servico in (Select tipo_servico " +
                           "                           from ofi_tipo_servico " +
                           "                          where empresa = sos.empresa " +
                           "                            and revenda = sos.revenda " +
                           "                            and tipo_servico_os <> 'I')";
                sSql = sSql + "   and exists (" +
                       "select TIPO_INDUSTRIALIZACAO " +
                       "                 from OFI_CATEGORIA_OS " +
                       "                where EMPRESA = OS.EMPRESA " +
                       "                  and REVENDA = OS.REVENDA " +
                       "                  and CATEGORIA_OS = OS.CATEGORIA_OS " +
                       "                  and TIPO_INDUSTRIALIZACAO is null)";

                // This text closes the value subquery by matching serv.categoria_servico to the
                // outer cat row. It then opens the hours subquery, which repeats the same filters.
                sSql = sSql +
                       "         and serv.empresa = sos.empresa" +
                       "         and serv.servico = sos.servico" +
                       "         and serv.categoria_servico = cat.categoria_servico) valor," +

                       "     (select sum(sos.quantidade) " +
                       "        from ofi_servico_os sos, ofi_servico serv, ofi_ordem_servico os, ofi_atendimento ate        " +
                       "       where sos.mecanico is null " +
                       "         and sos.situacao <> 'N' " +
                       "         and os.empresa = sos.empresa " +
                       "         and os.revenda = sos.revenda " +
                       "         and os.nro_os = sos.nro_os " +
                       "         and os.dta_emissao between " +
                       CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Password) + "         and " +
                       CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Password) +
                       "         and os.situacao_os <> 7" +
                       "         and ate.empresa = sos.empresa" +
                       "         and ate.revenda = sos.revenda" +
                       "         and ate.contato = sos.contato";
                if (sPbFiltroRevenda != "" && !bLcSemFiltro)
                    sSql = sSql + " and (" + sPbFiltroRevenda.SQLEmpresaRevenda("SOS.EMPRESA", "SOS.REVENDA", 2) + ")";
                if (DepartamentosOficina != "") sSql = sSql + " and ate.departamento in (" + DepartamentosOficina + ")";
                if (!VendasInternasOM)
                    sSql = sSql + " and sos.tipo_servico in (Select tipo_servico " +
                           "                           from ofi_tipo_servico " +
                           "                          where empresa = sos.empresa " +
                           "                            and revenda = sos.revenda " +
                           "                            and tipo_servico_os <> 'I')";

                sSql = sSql + "   and exists (" +
                       "select TIPO_INDUSTRIALIZACAO " +
                       "                 from OFI_CATEGORIA_OS " +
                       "                where EMPRESA = OS.EMPRESA " +
                       "                  and REVENDA = OS.REVENDA " +
                       "                  and CATEGORIA_OS = OS.CATEGORIA_OS " +
                       "                  and TIPO_INDUSTRIALIZACAO is null)";
                // Closes the hours subquery with the same category match and names the outer table
                // the subqueries correlate to.
                sSql = sSql + "         and serv.empresa = sos.empresa" +
                       "         and serv.servico = sos.servico" +
                       "         and serv.categoria_servico = cat.categoria_servico) horas" +
                       "     from ofi_categoria_servico cat";
                // Only the company part of the filter applies to categories, through
                // SQLEmpresaRevenda with an empty branch column and mode 1. Without a filter,
                // every category of every company is listed.
                if (sPbFiltroRevenda != "" && !bLcSemFiltro)
                    sSql = sSql + "    where (" +
                           sPbFiltroRevenda.SQLEmpresaRevenda("CAT.EMPRESA", "", 1) + ")";

                return sSql;
            }

            /// <summary>
            /// Merges one result row into the mechanic's row, routing Qtde and Valor by Situacao:
            /// 'N' goes to the invoiced columns, and 'P', 'A' and 'E' go to their own columns. The
            /// per-mechanic order count lives in ExtendedProperties under "QTD_OS_" plus the name
            /// and is copied into dLcQtdOs on each call, which drives both ticket averages.
            /// </summary>
            public void GravaMecanico(string Mecanico, string Situacao, double Valor, double Qtde,
                double Valorpecas, double tot_os, DateTime DataOS, DateTime tLcDataFim, DataTable dtHorasMecanico,
                ref double dLcQtdOs)
            {
                DataRow linha = dtHorasMecanico.Rows.Find(Mecanico);
                if (linha != null)
                {
                    // Restores this mechanic's stored order count, discarding whatever dLcQtdOs
                    // held from the previous mechanic.
                    dLcQtdOs = Convert.ToDouble(dtHorasMecanico.ExtendedProperties["QTD_OS_" + Mecanico]);
                    if (Situacao == "N")
                    {
                        // The DateTime comparison is exact. A row counts as end-date only when
                        // DataOS equals tLcDataFim including time of day; everything else goes to
                        // the accumulated columns, and both paths also add to the totals.
                        if (DataOS != tLcDataFim)
                        {
                            linha["HORAS_FAT_ACU"] = linha["HORAS_FAT_ACU"].ToString().ToFloat() + Qtde;
                            linha["VLR_FAT_ACU"] = linha["VLR_FAT_ACU"].ToString().ToFloat() + Valor;
                        }
                        else
                        {
                            linha["HORAS_FAT_DIA"] = linha["HORAS_FAT_DIA"].ToString().ToFloat() + Qtde;
                            linha["VLR_FAT_DIA"] = linha["VLR_FAT_DIA"].ToString().ToFloat() + Valor;
                        }

                        // On an existing row QTD_TOTAL counts only 'N' rows, whereas a new row
                        // counts its first row whatever the situation.
                        linha["QTD_TOTAL"] = linha["QTD_TOTAL"].ToString().ToInt() + 1;
                        linha["HORAS_FAT_TOT"] = linha["HORAS_FAT_TOT"].ToString().ToFloat() + Qtde;
                        linha["VLR_FAT_TOT"] = linha["VLR_FAT_TOT"].ToString().ToFloat() + Valor;

                        // Value per hour is recomputed from the running totals, so 1500 over 12
                        // hours gives 125. It is only set when the total value is positive.
                        if (linha["VLR_FAT_TOT"].ToString().ToFloat() > 0)
                            linha["VLR_HORA_FAT"] = linha["VLR_FAT_TOT"].ToString().ToFloat() /
                                                    linha["HORAS_FAT_TOT"].ToString().ToFloat();
                        // tot_os is added only when the stored count is already above zero, so a
                        // mechanic first created with a count of zero keeps zero here.
                        if (dLcQtdOs > 0)
                            dLcQtdOs += tot_os;
                        linha["VLR_PECA"] = linha["VLR_PECA"].ToString().ToFloat() + Valorpecas;
                    }

                    if (Situacao == "P")
                    {
                        linha["HORAS_PARADA"] = linha["HORAS_PARADA"].ToString().ToFloat() + Qtde;
                        linha["VLR_PARADA"] = linha["VLR_PARADA"].ToString().ToFloat() + Valor;
                    }

                    if (Situacao == "A")
                    {
                        linha["HORAS_AGENDADA"] = linha["HORAS_AGENDADA"].ToString().ToFloat() + Qtde;
                        linha["VLR_AGENDADA"] = linha["VLR_AGENDADA"].ToString().ToFloat() + Valor;
                    }

                    if (Situacao == "E")
                    {
                        linha["HORAS_EMSERVICO"] = linha["HORAS_EMSERVICO"].ToString().ToFloat() + Qtde;
                        linha["VLR_EMSERVICO"] = linha["VLR_EMSERVICO"].ToString().ToFloat() + Valor;
                    }
                }
                else
                {
                    // A new row leaves every column not set below unset.
                    linha = dtHorasMecanico.NewRow();
                    linha["_ORDEMLINHA"] = "";
                    linha["TIPO"] = 1;
                    linha["MECANICO"] = Mecanico;
                    // A new mechanic starts its order count at this row's tot_os.
                    dLcQtdOs = tot_os;
                    if (Situacao == "N")
                    {
                        if (DataOS != tLcDataFim)
                        {
                            linha["HORAS_FAT_ACU"] = Qtde;
                            linha["VLR_FAT_ACU"] = Valor;
                        }
                        else
                        {
                            linha["HORAS_FAT_DIA"] = Qtde;
                            linha["VLR_FAT_DIA"] = Valor;
                        }

                        linha["HORAS_FAT_TOT"] = Qtde;
                        linha["VLR_FAT_TOT"] = Valor;

                        if (linha["VLR_FAT_TOT"].ToString().ToFloat() > 0)
                            linha["VLR_HORA_FAT"] = linha["VLR_FAT_TOT"].ToString().ToFloat() /
                                                    linha["HORAS_FAT_TOT"].ToString().ToFloat();
                    }

                    if (Situacao == "P")
                    {
                        linha["HORAS_PARADA"] = Qtde;
                        linha["VLR_PARADA"] = Valor;
                    }

                    if (Situacao == "A")
                    {
                        linha["HORAS_AGENDADA"] = Qtde;
                        linha["VLR_AGENDADA"] = Valor;
                    }

                    if (Situacao == "E")
                    {
                        linha["HORAS_EMSERVICO"] = Qtde;
                        linha["VLR_EMSERVICO"] = Valor;
                    }

                    linha["QTD_TOTAL"] = linha["QTD_TOTAL"].ToString().ToInt() + 1;
                    linha["VLR_PECA"] = Valorpecas;
                    dtHorasMecanico.Rows.Add(linha);
                }

                // The count is saved after every call, so the next call for the same name resumes
                // from it.
                dtHorasMecanico.ExtendedProperties["QTD_OS_" + Mecanico] = dLcQtdOs;

                // The ticket average divides total invoiced value by the order count and rounds to
                // 2 places: 1500 over 4 orders gives 375. It stays unset while either side is
                // zero.
                if (linha["VLR_FAT_TOT"].ToString().ToFloat() > 0 && dLcQtdOs > 0)
                {
                    linha["TICKET_MEDIO"] =
                        Math.Round(linha["VLR_FAT_TOT"].ToString().ToFloat() / dLcQtdOs, 2);
                }

                // The parts ticket uses the same count: 900 in parts over 4 orders gives 225.
                if (linha["VLR_PECA"].ToString().ToFloat() > 0 && dLcQtdOs > 0)
                {
                    linha["TICKET_MEDIOP"] =
                        Math.Round(linha["VLR_PECA"].ToString().ToFloat() / dLcQtdOs, 2);
                }
            }

            /// <summary>
            /// Returns a fragment starting with " and ", for a WHERE that has an OS alias in scope.
            /// It keeps only orders with an OFI_FICHA_MOVIMENTO row matching a FAT_MOVIMENTO_CAPA
            /// row on company, branch, note number, series, transaction type and counter.
            /// </summary>
            public string MontaSQL()
            {
                string sSql =
                    " and exists " +
                    " (select 1 from OFI_FICHA_MOVIMENTO OFM ,FAT_MOVIMENTO_CAPA FMC ";
                sSql = sSql + "       where OS.EMPRESA = OFM.EMPRESA " +
                       "         and  OS.REVENDA = OFM.REVENDA" +
                       "       and  OS.NRO_OS = OFM.NRO_OS " +
                       "       and  OFM.EMPRESA = FMC.EMPRESA AND OFM.REVENDA = FMC.REVENDA " +
                       "       and  OFM.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
                       "        and  OFM.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL " +
                       "        and  OFM.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO " +
                       "       and  OFM.CONTADOR = FMC.CONTADOR)  ";
                return sSql;
            }

            /// <summary>
            /// Builds one UNION part for order type pTipo. Its first character picks the
            /// closing-date column, so an empty pTipo throws on pTipo[0]. The whole string is also
            /// embedded as a quoted literal in the SQL.
            /// </summary>
            public string MontaSQLBuscaValPorMecanico(string pTipo, bool pFranquia, string Marca, DateTime tLcDataIni,
                DateTime tLcDataFim, string sPbFiltroRevenda, string sLcDepartamentosOficina, string slcsql)
            {
                string sSql;
                bool bLcSemFiltro = sPbFiltroRevenda == "";
                string sWhere = "";
                string sValSerProdutivo;
                string sValDesconto;
                string Password = Conexao.BancoDados();

                sSql = "";
                // By default each line is cast to numeric(12,2) before summing; only R and G with
                // Marca "GM" drop the cast.
                sValSerProdutivo = " sum(cast((OSO.VAL_SERVICO * OSO.QUANTIDADE) as numeric(12, 2)) -";

                // Each type uses its own closing-date column for both the date range and the
                // DTA_ENCERRAMENTO output. 'F', 'H' and any other character choose no column.
                switch (pTipo[0])
                {
                    case 'E':
                        sWhere = "DTA_FIM_EXTERNO";
                        break;
                    case 'I':
                        sWhere = "DTA_FIM_INTERNO";
                        break;
                    case 'R':
                        sWhere = "DTA_FIM_REVISAO";
                        if (Marca != "GM")
                        {
                            sValSerProdutivo = "     sum(cast((OSO.VAL_SERVICO * OSO.QUANTIDADE) as numeric(12, 2)) -";
                        }
                        else
                        {
                            sValSerProdutivo = "  sum((OSO.VAL_SERVICO * OSO.QUANTIDADE) -";
                        }

                        break;
                    case 'G':
                        sWhere = "DTA_FIM_GARANTIA";
                        if (Marca != "GM")
                        {
                            sValSerProdutivo = "     sum(cast((OSO.VAL_SERVICO * OSO.QUANTIDADE) as numeric(12, 2)) -";
                        }
                        else
                        {
                            sValSerProdutivo = "  sum((OSO.VAL_SERVICO * OSO.QUANTIDADE) -";
                        }

                        break;
                    case 'F':
                        break;
                    case 'H':
                        break;
                }
                // Same discount rule as SqlFranquia in the caller: with pFranquia, a discount of
                // 30 including 10 franchise subtracts 20.
                if (pFranquia)
                    sValDesconto = " (coalesce(OSO.VAL_DESCONTO,0) - coalesce(OSO.VAL_DESCONTO_FRANQUIA,0)) ";
                else
                    sValDesconto = "  coalesce(OSO.VAL_DESCONTO,0) ";

                // The derived table SERVICO unions service lines (VLR_PECA 0) and part lines
                // (VLR_SERVICO 0, HORAS 0), both in situation 'N' and of service types of order
                // type pTipo, grouped per mechanic and order. The outer query left-joins it to
                // orders closed in range and sums per mechanic name and closing date.
                // count(distinct OS.NRO_OS) counts an order once even when it has both kinds of
                // line.
                sSql = " Select NOME," +
                       "                                                                 '" + pTipo +
                       "'  TIPO_SERVICO_OS, " +
                       "                                                 'N' SITUACAO, " +
                       "                                                              sum(coalesce(SERVICO.VLR_SERVICO, 0)) VALOR, " +
                       "                                 sum(coalesce(SERVICO.HORAS, 0)) HORAS, " +
                       "                                       sum(coalesce(SERVICO.VLR_PECA, 0)) VLR_PECA, " +
                       "                                 OS." + sWhere + "  DTA_ENCERRAMENTO, " +
                       "                               count(distinct OS.NRO_OS) TOT_OS " +
                       "                                        from OFI_ORDEM_SERVICO OS " +
                       "                                                    inner join  OFI_ATENDIMENTO ATE  " +
                       " on (ATE.EMPRESA = OS.EMPRESA" +
                       "                                                and ATE.REVENDA = OS.REVENDA " +
                       "                                                 and ATE.CONTATO = OS.CONTATO) " +
                       "                        left outer join (" +
                       "select 0 VLR_PECA, "
                       + sValSerProdutivo + sValDesconto +
                       ") VLR_SERVICO, " +
                       "                                             OSO.EMPRESA, " +
                       "                                                                 OSO.REVENDA, " +
                       "                                                                 OSO.NRO_OS, " +
                       "                                                                  OSO.SITUACAO, " +
                       "                                                                OM.NOME, " +
                       "                                                                     sum(OSO.QUANTIDADE) HORAS, " +
                       "                          '" + pTipo + "' TIPO_SERVICO_OS " +
                       "                                           from OFI_SERVICO_OS   OSO, " +
                       "                                                        OFI_TIPO_SERVICO OTS, " +
                       "                                                        OFI_MECANICO     OM " +
                       "                                                    where OSO.SITUACAO = 'N' " +
                       "                                                     and OTS.EMPRESA = OSO.EMPRESA " +
                       "                                                and OTS.REVENDA = OSO.REVENDA " +
                       "                                                and OTS.TIPO_SERVICO = OSO.TIPO_SERVICO " +
                       "                                      and OSO.EMPRESA = OM.EMPRESA " +
                       "                                                 and OSO.REVENDA = OM.REVENDA " +
                       "                                                 and OSO.MECANICO = OM.MECANICO " +
                       "                                               and OTS.TIPO_SERVICO_OS = '" +
                       pTipo + "'" +
                       "                    group by OM.NOME, " +
                       "                                                                     OSO.EMPRESA, " +
                       "                                                                 OSO.REVENDA, " +
                       "                                                                 OSO.NRO_OS, " +
                       "                                                                  OSO.SITUACAO " +
                       "                                                        union " +
                       "                                                                        select sum((OPO.VAL_UNITARIO * OPO.QUANTIDADE) - " +
                       "                                       coalesce(OPO.VAL_DESCONTO, 0)) VLR_PECA, " +
                       "                                  0 VLR_SERVICO, " +
                       "                                                              OPO.EMPRESA, " +
                       "                                                                 OPO.REVENDA, " +
                       "                                                                 OPO.NRO_OS, " +
                       "                                                                  OPO.SITUACAO, " +
                       "                                                                OM.NOME, " +
                       "                                                                     0 HORAS, " +
                       "                                            '" + pTipo + "' TIPO_SERVICO_OS " +
                       "                                         from OFI_PECA_OS      OPO, " +
                       "                                                        OFI_TIPO_SERVICO OTS, " +
                       "                                                        OFI_MECANICO     OM " +
                       "                                                    where OPO.SITUACAO = 'N' " +
                       "                                                     and OTS.EMPRESA = OPO.EMPRESA " +
                       "                                                and OTS.REVENDA = OPO.REVENDA " +
                       "                                                and OTS.TIPO_SERVICO = OPO.TIPO_SERVICO " +
                       "                                      and OPO.EMPRESA = OM.EMPRESA " +
                       "                                                 and OPO.REVENDA = OM.REVENDA " +
                       "                                                 and OPO.MECANICO = OM.MECANICO " +
                       "                                               and OTS.TIPO_SERVICO_OS = '" +
                       pTipo + "'" +
                       "                    group by OM.NOME, " +
                       "                                                                     OPO.EMPRESA, " +
                       "                                                                 OPO.REVENDA, " +
                       "                                                                 OPO.NRO_OS, " +
                       "                                                                  OPO.SITUACAO) SERVICO" +
                       "                               on (SERVICO.EMPRESA = OS.EMPRESA " +
                       "and SERVICO.REVENDA = OS.REVENDA and" +
                       "           SERVICO.NRO_OS = OS.NRO_OS ) " +
                       "                                        where OS.SITUACAO_OS <> 7" +
                       "                                                      and OS." + sWhere + " between " +
                       tLcDataIni.DataPSql(Password) +
                       "   and " + tLcDataFim.DataPSql(Password);
                // The company/branch condition targets the order columns here, not the line
                // columns.
                if (sPbFiltroRevenda != "" && !bLcSemFiltro)
                    sSql = sSql + " and (" + sPbFiltroRevenda.SQLEmpresaRevenda("os.EMPRESA", "os.REVENDA", 2) + ")";
                // Applied to the inner-joined attendance, so orders without a matching attendance
                // are never counted.
                if (sLcDepartamentosOficina != "")
                    sSql = sSql + " and ate.departamento in (" + sLcDepartamentosOficina + ")";
                sSql = sSql + "   and exists (" +
                       "select TIPO_INDUSTRIALIZACAO " +
                       "                 from OFI_CATEGORIA_OS " +
                       "                where EMPRESA = OS.EMPRESA " +
                       "                  and REVENDA = OS.REVENDA " +
                       "                  and CATEGORIA_OS = OS.CATEGORIA_OS " +
                       "                  and TIPO_INDUSTRIALIZACAO is null)";
                if (pTipo != "I") sSql = sSql + slcsql;
                // Grouping by SERVICO.NOME puts orders in range with no matching lines under a
                // null name.
                sSql = sSql + " group by SERVICO.NOME, OS." + sWhere;

                return sSql;
            }
        }
    }
}
