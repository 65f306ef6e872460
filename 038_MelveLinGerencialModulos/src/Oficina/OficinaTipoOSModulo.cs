/*
 * Builds a workshop service-order report from a chain of SQL queries. There is one pair of queries
 * for each service kind (external, internal, warranty, revision), plus a franchise pair that runs
 * only when the plain discount is used. In each pair, one query covers orders billed in the date
 * range and the other covers orders still open. Every row goes to OficinaModulo.GravaTipoOSFat or
 * GravaTipoOSAberta, which receive the same local DataSets by ref, so all passes write into one
 * shared set of tables. Filters built once at the start feed every query, and after the last pass
 * the TiposOS argument picks which summary table comes back.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using static MelveLin.Gerencial.Modulos.Oficina.OficinaModulo;

namespace MelveLin.Gerencial.Modulos.Oficina
{
    /// <summary>
    /// Derives from BaseModulo and exposes one public query method, ConsultaOficinaPorTipoOS, with
    /// ListaDepartamentosSql as its only helper in this class.
    /// </summary>
    public class OficinaTipoOSModulo : BaseModulo
    {
        /// <summary>
        /// tLcDataIni and tLcDataFim bound the end-date filters of the billed queries and, when
        /// bLcConsultarOSEmAberto is true, an emission-date window on the open queries.
        /// iLcSelecaoTOS 0 groups rows under fixed labels such as "EXTERNO" with category -1; any
        /// other value groups them by category description and code. bLcConsiderarVendasInternas
        /// enables the internal pair, bLcNaoSubFranquiaOVD changes the discount expression and
        /// skips the franchise pair, and sLcMarca "GM" switches service sums to uncast SQL values
        /// rounded in C#.
        /// </summary>
        public DataTable ConsultaOficinaPorTipoOS(DateTime tLcDataIni, DateTime tLcDataFim, string empresaRevenda, string sLcDepartamentosOficina, bool bLcConsiderarVendasInternas, int iLcOfiRevendaOrigem, int iLcSelecaoTOS, bool bLcNaoSubFranquiaOVD, int iEmpresaLogada, int iRevendaLogada, string sLcMarca, TiposOS tipo, bool bLcConsultarOSEmAberto)
        {
            var subFranquia = "";
            // Picks the discount expression subtracted from every item line in the sums below.
            // Example: val_servico 100 and quantidade 2 give 200 for the line. With val_desconto
            // 30 and val_desconto_franquia 10, a true flag gives 200 - (30 - 10) = 180 and a false
            // flag gives 200 - 30 = 170. Coalesce turns a null discount into 0, so the line value
            // is never nulled by a missing discount.
            if (bLcNaoSubFranquiaOVD)
            {
                subFranquia = " (coalesce(sos.val_desconto,0) - coalesce(sos.val_desconto_franquia,0)) ";
            }
            else
            {
                subFranquia = "  coalesce(sos.val_desconto,0) ";
            }

            // An empty string skips parsing here, and every query below checks for "" before
            // adding its department clause, so an empty list adds no department restriction at
            // all.
            if (!string.IsNullOrEmpty(sLcDepartamentosOficina))
            {
                // The raw comma list is replaced by a list of SQL literals built by
                // ListaDepartamentosSql. The result is pasted verbatim into an in (...) clause in
                // every query, so its format must stay valid inside that clause.
                sLcDepartamentosOficina = ListaDepartamentosSql(sLcDepartamentosOficina);
            }

            // This is a shared fragment of the select list. It holds the client name from a
            // correlated subquery on fat_cliente, keyed by the atendimento's CLIENTE_EMISSAO_NF,
            // plus plate, closing date and chassis. It ends with a comma, so the text appended
            // after it must begin with another column. Every query follows it with the category
            // code and description.
            var TiposCampos = new string(" (select fcl.nome from fat_cliente fcl where fcl.cliente = ate.CLIENTE_EMISSAO_NF) nome,  " +
                                                     " ate.placa, " +
                                                     " os.dta_encerramento, " +
                                                     "ate.chassi, ");
            // Holds one query at a time; each pass assigns a fresh select head and then appends
            // columns, joins, filters and the order-by clause before running it.
            string sqlTipoOSFat;
            // The dialect name read from the connection. "INTERBASE" switches the vendor lookup to
            // a subquery, and the name is also passed to the date formatting helpers used by the
            // billed filters.
            var bancodados = Conexao.BancoDados();
            // One instance receives every row of every pass, so whatever it keeps between calls
            // carries over from the external pass through to the franchise pass.
            var oficinaModulo = new OficinaModulo();

            // InterBase gets the vendor name through a correlated subquery in the select list.
            // Other databases get it from a left join on fat_vendedor appended after the
            // from-clause. Both forms produce the NOME_VENDEDOR and VENDEDOR columns that the
            // loops read.
            if (bancodados == "INTERBASE")
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                      "(select vend.nome " +
                                       "from fat_vendedor vend " +
                                      "where vend.empresa  = ate.empresa " +
                                        "and vend.revenda  = ate.revenda " +
                                        "and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
            }
            else
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
            }
            // External billed pass. Each subquery totals service or part items of the order whose
            // item situacao is 'N' and whose service type has tipo_servico_os 'E'. Each line's
            // value times quantity is cast to numeric(12,2), and the discount is subtracted per
            // line before summing. An order with no such items gets null in that column.
            sqlTipoOSFat += TiposCampos +
                                    "   OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                                    " (select OCO.DES_CATEGORIA  from OFI_CATEGORIA_OS OCO " +
                                    "   where OCO.EMPRESA = OS.EMPRESA " +
                                    "     and OCO.REVENDA = OS.REVENDA " +
                                    "     and OCO.CATEGORIA_OS = OS.CATEGORIA_OS )CATEGORIA_OS, " +
                                    " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ") " +
                                    " from ofi_servico_os sos, ofi_tipo_servico ts " +
                                    " where sos.empresa = os.empresa " +
                                    "   and sos.revenda = os.revenda " +
                                    "   and sos.nro_os = os.nro_os " +
                                    "   and sos.situacao = 'N' " +
                                    "   and ts.empresa = sos.empresa " +
                                    "   and ts.revenda = sos.revenda " +
                                    "   and ts.tipo_servico = sos.tipo_servico " +
                                    "   and ts.tipo_servico_os = 'E') vlr_servico_ext_fat, " +
                                    "   (select sum(cast((sos.val_unitario * sos.quantidade) as numeric(12,2)) - " + subFranquia + ") " +
                                    "        from ofi_peca_os sos, ofi_tipo_servico ts " +
                                    "       where sos.empresa = os.empresa " +
                                    "         and sos.revenda = os.revenda " +
                                    "         and sos.nro_os = os.nro_os " +
                                    "         and sos.situacao = 'N' " +
                                    "         and ts.empresa = sos.empresa " +
                                    "         and ts.revenda = sos.revenda " +
                                    "         and ts.tipo_servico = sos.tipo_servico " +
                                    "         and ts.tipo_servico_os = 'E') vlr_peca_ext_fat, " +
                                    "  os.dta_emissao, os.dta_fim_externo, os.servico_externo " +
                                    "  from ofi_ordem_servico os, ofi_atendimento ate";

            // The left join is appended after the comma-separated from list, so it attaches to
            // ofi_atendimento (alias ate). Atendimentos without a matching vendor are kept, and
            // their vendor name comes back null.
            if (bancodados != "INTERBASE")
            {
                sqlTipoOSFat += "   left join fat_vendedor vend " +
                                "     on ( vend.empresa  = ate.empresa " +
                                "    and vend.revenda  = ate.revenda " +
                                "    and vend.vendedor = ate.vendedor)";
            }

            // Billed external orders are those with servico_externo 9 whose external end date lies
            // in the range, formatted for the detected dialect. The ate conditions tie each order
            // to its atendimento by company, dealer and contact, which completes the comma join.
            sqlTipoOSFat += " where os.servico_externo = 9 " +
                            "   and os.dta_fim_externo between " + FENLEMEXUtils.DataPSql(tLcDataIni, bancodados) +
                            "   and " + FENLEMEXUtils.DataPSql(tLcDataFim, bancodados) +
                            "   and ate.empresa = os.empresa " +
                            "   and ate.revenda = os.revenda " +
                            "   and ate.contato = os.contato";

            // The company/dealer clause is added only for a non-empty selection. With revenda
            // origem 0, the clause filters on the order's own company and dealer through
            // GeralUtils.SQLEmpresaRevenda, using the column names given. A nonzero origin chooses
            // between the billing-header test and the order's company/dealer, depending on whether
            // internal sales are considered.
            if (empresaRevenda != "" && empresaRevenda != "")
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                }
                else if (!bLcConsiderarVendasInternas)
                {
                    // The correlated subquery looks for FAT_MOVIMENTO_CAPA rows with the
                    // atendimento's company, dealer and contact. It keeps the order when any of
                    // those billing headers has an origin company/dealer inside the selected set,
                    // so the filter follows where the billing came from rather than where the
                    // order was opened.
                    sqlTipoOSFat += " and ATE.CONTATO in (select distinct FMC.CONTATO " +
                                  "                        from FAT_MOVIMENTO_CAPA FMC " +
                                  "                        where FMC.EMPRESA = ATE.EMPRESA " +
                                  "                       and FMC.REVENDA = ATE.REVENDA " +
                                  "                       and FMC.CONTATO = ATE.CONTATO " +
                                  "                       and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
                else
                {
                    // Considering internal sales with a nonzero origin falls back to filtering on
                    // the order's own company and dealer, as the origin-0 branch does.
                    sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                }
            }


            // The department filter is the last condition before ordering, so it narrows whichever
            // company/dealer clause was chosen above.
            if (sLcDepartamentosOficina != "")
            {
                sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
            }

            // Orders are read in order-number order. The query runs without parameters because
            // every value is already inlined into the text.
            sqlTipoOSFat += " order by os.nro_os";

            // GetData returns a DataSet. The loop below reads only its first table and is skipped
            // entirely when the result is null or has no tables.
            var dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);

            // Per-order detail table, with one column layout for both billed and open rows. It is
            // passed by ref to every helper call, but no TiposOS value returns it.
            var dtsOficinaTipoOS = new DataSet();
            dtsOficinaTipoOS.Tables.Add("OFICINA_TIPOOS");
            dtsOficinaTipoOS.Tables[0].Columns.Add("EMPRESA", typeof(int));
            dtsOficinaTipoOS.Tables[0].Columns.Add("REVENDA", typeof(int));
            dtsOficinaTipoOS.Tables[0].Columns.Add("NRO_OS", typeof(int));
            dtsOficinaTipoOS.Tables[0].Columns.Add("VENDEDOR", typeof(string));
            dtsOficinaTipoOS.Tables[0].Columns.Add("TIPO", typeof(string));
            dtsOficinaTipoOS.Tables[0].Columns.Add("SITUACAO", typeof(string));
            dtsOficinaTipoOS.Tables[0].Columns.Add("VAL_SERVICOS", typeof(float));
            dtsOficinaTipoOS.Tables[0].Columns.Add("VAL_PECAS", typeof(float));
            dtsOficinaTipoOS.Tables[0].Columns.Add("VAL_FRANQUIA", typeof(float));
            dtsOficinaTipoOS.Tables[0].Columns.Add("VAL_TOTAL", typeof(float));
            dtsOficinaTipoOS.Tables[0].Columns.Add("QTDE", typeof(int));
            dtsOficinaTipoOS.Tables[0].Columns.Add("PLACA", typeof(string));
            dtsOficinaTipoOS.Tables[0].Columns.Add("NOME", typeof(string));
            dtsOficinaTipoOS.Tables[0].Columns.Add("DTA_EMISSAO", typeof(DateTime));
            dtsOficinaTipoOS.Tables[0].Columns.Add("DTA_ENCERRAMENTO", typeof(DateTime));
            dtsOficinaTipoOS.Tables[0].Columns.Add("NRO_DIAS", typeof(int));
            dtsOficinaTipoOS.Tables[0].Columns.Add("VAL_LIQUIDO", typeof(float));
            dtsOficinaTipoOS.Tables[0].Columns.Add("CATEGORIA", typeof(int));
            dtsOficinaTipoOS.Tables[0].Columns.Add("DES_CATEGORIA", typeof(string));

            // Open orders summarised by type label. The primary key on TIPO_OS set below allows
            // one row per label or category description. DataTable raises a ConstraintException
            // when a second row with the same TIPO_OS is added, and Rows.Find can locate the
            // existing one.
            var dtsOficinaTipoOSAberta = new DataSet();
            dtsOficinaTipoOSAberta.Tables.Add("OFICINA_TIPOOS_ABERTA");
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("TIPO_OS", typeof(string));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_ACUMULADO", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_FRANQUIA_ACU", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_DIA", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_FRANQUIA_DIA", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_TOTAL", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_ACUMULADO", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_DIA", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_MAIOR1", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_MAIOR7", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_MAIOR15", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_MAIOR30", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_TOTAL", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_ACUMULADO_ANT", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("QTD_ACUMULADO_ANT", typeof(int));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("_ORDEMLINHA", typeof(string));
            // CATEGORIA is float here but int in the billed per-type table. Anything reading both
            // tables should convert rather than assume one type.
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("CATEGORIA", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_MO_DIA", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_PECA_DIA", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_MO_MES", typeof(float));
            dtsOficinaTipoOSAberta.Tables[0].Columns.Add("VLR_PECA_MES", typeof(float));

            // A one-column key on the first column, TIPO_OS. Columns[0] is positional, so
            // reordering the Columns.Add calls above would silently change the key.
            var primarykeysDtsOficinaTipoOSAberta = new DataColumn[1];
            primarykeysDtsOficinaTipoOSAberta[0] = dtsOficinaTipoOSAberta.Tables[0].Columns[0];
            dtsOficinaTipoOSAberta.Tables[0].PrimaryKey = primarykeysDtsOficinaTipoOSAberta;

            // Open orders per vendor. The two-column key on ORDEM and VENDEDOR allows the same
            // vendor name under different ORDEM values, but only once for each ORDEM.
            var dtsOficinaConTecAberta = new DataSet();
            dtsOficinaConTecAberta.Tables.Add("OFICINA_CONTECABERTA");
            dtsOficinaConTecAberta.Tables[0].Columns.Add("ORDEM", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VENDEDOR", typeof(string));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_ACUMULADO", typeof(float));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_FRANQUIA_ACU", typeof(float));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_DIA", typeof(float));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_FRANQUIA_DIA", typeof(float));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_TOTAL", typeof(float));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("QTD_ACUMULADO", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("QTD_DIA", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("QTD_TOTAL", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("COD_VENDEDOR", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("_ORDEMLINHA", typeof(string));
            // The four monthly and daily labour and part columns of this table are int, while the
            // per-type open table holds the same names as float, so values stored here are whole
            // numbers.
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_MO_DIA", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_PECA_DIA", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_MO_MES", typeof(int));
            dtsOficinaConTecAberta.Tables[0].Columns.Add("VLR_PECA_MES", typeof(int));

            // The key uses positions 0 and 1, which are ORDEM and VENDEDOR as added above; moving
            // either Columns.Add would change the key.
            DataColumn[] primarykeysDtsOficinaConTecAberta = new DataColumn[2];
            primarykeysDtsOficinaConTecAberta[0] = dtsOficinaConTecAberta.Tables[0].Columns[0];
            primarykeysDtsOficinaConTecAberta[1] = dtsOficinaConTecAberta.Tables[0].Columns[1];
            dtsOficinaConTecAberta.Tables[0].PrimaryKey = primarykeysDtsOficinaConTecAberta;

            // Billed totals per type label, keyed by TIPO_OS like the open table. It is separate
            // from dtsTipoOSFat, which only holds the raw result of the current query and is
            // replaced on every pass.
            var dtsTipoOSFat2 = new DataSet();
            dtsTipoOSFat2.Tables.Add("OFICINA_TIPOOS_FAT");
            dtsTipoOSFat2.Tables[0].Columns.Add("TIPO_OS", typeof(string));
            dtsTipoOSFat2.Tables[0].Columns.Add("VLR_ACUMULADO", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("VLR_DIA", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("VLR_TOTAL", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("QTD_ACUMULADO", typeof(int));
            dtsTipoOSFat2.Tables[0].Columns.Add("QTD_DIA", typeof(int));
            dtsTipoOSFat2.Tables[0].Columns.Add("QTD_TOTAL", typeof(int));
            dtsTipoOSFat2.Tables[0].Columns.Add("VLR_FRANQUIA_ACU", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("VLR_FRANQUIA_DIA", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("TICKET_MEDIO", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("_ORDEMLINHA", typeof(string));
            dtsTipoOSFat2.Tables[0].Columns.Add("CATEGORIA", typeof(int));
            dtsTipoOSFat2.Tables[0].Columns.Add("VLR_LIQUIDO", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("TICKET_MEDIOS", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("TICKET_MEDIOP", typeof(float));
            dtsTipoOSFat2.Tables[0].Columns.Add("QTD_PASSAGENS", typeof(int));

            // Keys the billed per-type table on TIPO_OS, so each label or category description
            // maps to at most one row.
            var primarykeysDtsTipoOSFat = new DataColumn[1];
            primarykeysDtsTipoOSFat[0] = dtsTipoOSFat2.Tables[0].Columns[0];
            dtsTipoOSFat2.Tables[0].PrimaryKey = primarykeysDtsTipoOSFat;

            // Billed totals per vendor, keyed by ORDEM and VENDEDOR. VLR_DIF_PECA and VLR_DIF_MO
            // are left empty during the passes and are filled by the closing loop from the parts
            // and services totals and the two objective columns.
            var dtsOficinaContec = new DataSet();
            dtsOficinaContec.Tables.Add("OFICINA_CONTECFAT");
            dtsOficinaContec.Tables[0].Columns.Add("ORDEM", typeof(int));
            dtsOficinaContec.Tables[0].Columns.Add("VENDEDOR", typeof(string));
            dtsOficinaContec.Tables[0].Columns.Add("COD_VENDEDOR", typeof(int));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_ACUMULADO", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_FRANQUIA_ACU", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_DIA", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_FRANQUIA_DIA", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_TOTAL", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_OBJETIVO", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_OBJETIVO_MO", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("QTD_ACUMULADO", typeof(int));
            dtsOficinaContec.Tables[0].Columns.Add("QTD_DIA", typeof(int));
            dtsOficinaContec.Tables[0].Columns.Add("QTD_TOTAL", typeof(int));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_PECAS", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_SERVICOS", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_DIF_PECA", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("VLR_DIF_MO", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("TICKET_MEDIO", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("_ORDEMLINHA", typeof(string));
            dtsOficinaContec.Tables[0].Columns.Add("TICKET_MEDIOS", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("TICKET_MEDIOP", typeof(float));
            dtsOficinaContec.Tables[0].Columns.Add("QTD_PASSAGENS", typeof(int));


            // Positions 0 and 1 are ORDEM and VENDEDOR here too, even though COD_VENDEDOR is added
            // between them and the values, because it comes third.
            var primarykeysDtsOficinaContec = new DataColumn[2];
            primarykeysDtsOficinaContec[0] = dtsOficinaContec.Tables[0].Columns[0];
            primarykeysDtsOficinaContec[1] = dtsOficinaContec.Tables[0].Columns[1];
            dtsOficinaContec.Tables[0].PrimaryKey = primarykeysDtsOficinaContec;

            // The three-part key on ABA, DATA and CHASSI lets a chassis appear once per tab and
            // day; a duplicate Add is rejected by the key. The table goes to every billed call by
            // ref but is not returned.
            var dtsOficinaPassagensChassiDia = new DataSet();
            dtsOficinaPassagensChassiDia.Tables.Add("OFICINA_PASSAGENS_CHASSI_DIA");
            dtsOficinaPassagensChassiDia.Tables[0].Columns.Add("ABA", typeof(string));
            dtsOficinaPassagensChassiDia.Tables[0].Columns.Add("DATA", typeof(DateTime));
            dtsOficinaPassagensChassiDia.Tables[0].Columns.Add("CHASSI", typeof(string));
            var primarykeysDtsOficinaPassagensChassiDia = new DataColumn[3];
            primarykeysDtsOficinaPassagensChassiDia[0] = dtsOficinaPassagensChassiDia.Tables[0].Columns[0];
            primarykeysDtsOficinaPassagensChassiDia[1] = dtsOficinaPassagensChassiDia.Tables[0].Columns[1];
            primarykeysDtsOficinaPassagensChassiDia[2] = dtsOficinaPassagensChassiDia.Tables[0].Columns[2];
            dtsOficinaPassagensChassiDia.Tables[0].PrimaryKey = primarykeysDtsOficinaPassagensChassiDia;

            // Billed external rows. Each row becomes one helper call, and the helper writes into
            // the shared tables passed by ref.
            if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
            {
                foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                {
                    // Selection 0 labels every row "EXTERNO" and sends category -1. Any other
                    // selection uses the category description as the label and the numeric
                    // COD_CATEGORIA_OS as the category.
                    if (iLcSelecaoTOS == 0)
                    {
                        // The arguments are, in order: label, vendor name and code, service value,
                        // part value, and franchise 0, since franchise only arrives through the
                        // franchise pass. Then come the billed date (DTA_FIM_EXTERNO), the range,
                        // the category, the order keys, the emission and closing dates, client,
                        // plate and chassis, and the logged company and dealer. The call ends with
                        // the four DataSets by ref and two false flags.
                        oficinaModulo.GravaTipoOSFat("EXTERNO",
                            row["NOME_VENDEDOR"].ToString(),
                            row["VENDEDOR"].ToString().ToInt(),
                            row["VLR_SERVICO_EXT_FAT"].ToString().ToFloat(),
                            row["VLR_PECA_EXT_FAT"].ToString().ToFloat(),
                            0,
                            row["DTA_FIM_EXTERNO"].ToString().ToDateTime(),
                            tLcDataIni,
                            tLcDataFim,
                            -1,
                            row["EMPRESA"].ToString().ToInt(),
                            row["REVENDA"].ToString().ToInt(),
                            row["NRO_OS"].ToString().ToInt(),
                            row["DTA_EMISSAO"].ToString().ToDateTime(),
                            row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                            row["NOME"].ToString(),
                            row["PLACA"].ToString(),
                            row["CHASSI"].ToString(),
                            iEmpresaLogada,
                            iRevendaLogada,
                            ref dtsOficinaTipoOS,
                            ref dtsOficinaContec,
                            ref dtsTipoOSFat2,
                            ref dtsOficinaPassagensChassiDia,
                            false,
                            false);
                    }
                    else
                    {
                        // CATEGORIA_OS is the description from OFI_CATEGORIA_OS. When the subquery
                        // finds no category, the column is DBNull, whose ToString is an empty
                        // string, so such orders share a blank label.
                        oficinaModulo.GravaTipoOSFat(
                            row["CATEGORIA_OS"].ToString(),
                            row["NOME_VENDEDOR"].ToString(),
                            row["VENDEDOR"].ToString().ToInt(),
                            row["VLR_SERVICO_EXT_FAT"].ToString().ToFloat(),
                            row["VLR_PECA_EXT_FAT"].ToString().ToFloat(),
                            0,
                            row["DTA_FIM_EXTERNO"].ToString().ToDateTime(),
                            tLcDataIni,
                            tLcDataFim,
                            row["COD_CATEGORIA_OS"].ToString().ToInt(),
                            row["EMPRESA"].ToString().ToInt(),
                            row["REVENDA"].ToString().ToInt(),
                            row["NRO_OS"].ToString().ToInt(),
                            row["DTA_EMISSAO"].ToString().ToDateTime(),
                            row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                            row["NOME"].ToString(),
                            row["PLACA"].ToString(),
                            row["CHASSI"].ToString(),
                            iEmpresaLogada,
                            iRevendaLogada,
                            ref dtsOficinaTipoOS,
                            ref dtsOficinaContec,
                            ref dtsTipoOSFat2,
                            ref dtsOficinaPassagensChassiDia,
                            false,
                            false);
                    }
                }
            }

            // External open pass. It uses the same select head, but the item sums take situacao
            // other than 'N'. The part sum multiplies value by quantity without the numeric(12,2)
            // cast used for services.
            if (bancodados == "INTERBASE")
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                               "(select vend.nome " +
                                   "from fat_vendedor vend " +
                                  "where vend.empresa  = ate.empresa " +
                                    "and vend.revenda  = ate.revenda " +
                                    "and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
            }
            else
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
            }
            // The aliases here end in _ABERTO instead of _FAT, and the loop below reads those
            // names, so the column aliases and the row indexers must change together.
            sqlTipoOSFat += TiposCampos +
                "   OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
               " (select OCO.DES_CATEGORIA  " +
                  " from OFI_CATEGORIA_OS OCO " +
                 "where OCO.EMPRESA = OS.EMPRESA " +
                   "and OCO.REVENDA = OS.REVENDA " +
                   "and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, " +
               " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ") " +
                 " from ofi_servico_os sos, ofi_tipo_servico ts " +
                " where sos.empresa = os.empresa " +
                  " and sos.revenda = os.revenda " +
                  " and sos.nro_os = os.nro_os " +
                  " and sos.situacao <> 'N' " +
                  " and ts.empresa = sos.empresa " +
                  " and ts.revenda = sos.revenda " +
                  " and ts.tipo_servico = sos.tipo_servico " +
                  " and ts.tipo_servico_os = 'E') vlr_servico_ext_aberto, " +
               " (select sum((sos.val_unitario * sos.quantidade) - " + subFranquia + ") " +
                  " from ofi_peca_os sos, ofi_tipo_servico ts " +
                 " where sos.empresa = os.empresa " +
                   " and sos.revenda = os.revenda " +
                   " and sos.nro_os = os.nro_os " +
                   " and sos.situacao <> 'N' " +
                   " and ts.empresa = sos.empresa " +
                    " and ts.revenda = sos.revenda " +
                    " and ts.tipo_servico = sos.tipo_servico " +
                     " and ts.tipo_servico_os = 'E') vlr_peca_ext_aberto, " +
                "       os.dta_emissao, os.dta_fim_externo, os.servico_externo " +
                "  from ofi_ordem_servico os, ofi_atendimento ate";


            if (bancodados != "INTERBASE")
            {
                sqlTipoOSFat += "   left join fat_vendedor vend " +
                                "     on ( vend.empresa  = ate.empresa " +
                                "    and vend.revenda  = ate.revenda " +
                                "    and vend.vendedor = ate.vendedor)";
            }

            // Open external orders have situacao_os other than 7 and servico_externo 1 or 8. There
            // is no end-date bound, so without bLcConsultarOSEmAberto every such order is read
            // regardless of date.
            sqlTipoOSFat += " where os.situacao_os <> 7 " +
                           "   and os.servico_externo in (1, 8) " +
                           "   and ate.empresa = os.empresa " +
                           "   and ate.revenda = os.revenda " +
                           "   and ate.contato = os.contato";
            // Optional emission window, from the start of tLcDataIni to 23:59:59 of tLcDataFim.
            // Example: a tLcDataFim at midnight becomes that day at 23:59:59, so orders issued at
            // any hour that day are included. The dialect string comes from DbContext.IsSqlServer,
            // giving "SQLSERVER" or "ORACLE", not from bancodados.
            sqlTipoOSFat += (bLcConsultarOSEmAberto) ?
                            " and OS.DTA_EMISSAO between " +
                            FENLEMEXUtils.DataHoraPSql(tLcDataIni + new TimeSpan(0, 0, 0), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") + " and\n" +
                            "                                                                                  " +
                            FENLEMEXUtils.DataHoraPSql(tLcDataFim + new TimeSpan(23, 59, 59), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") : "";

            // Open queries always filter by the order's own company and dealer;
            // iLcOfiRevendaOrigem and bLcConsiderarVendasInternas play no part in these clauses.
            if (empresaRevenda != "" && empresaRevenda != "")
            {
                sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
            }

            if (sLcDepartamentosOficina != "")
            {
                sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
            }
            sqlTipoOSFat += " order by os.nro_os";
            // Clears the billed result's tables before the variable is pointed at the open-order
            // result. The DataSet returned earlier is not reused.
            dtsTipoOSFat?.Reset();
            dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
            if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
            {
                foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                {
                    // Like the billed loop, selection 0 labels rows "EXTERNO" with category -1,
                    // and other selections use the category description and code.
                    if (iLcSelecaoTOS == 0)
                    {
                        // The open helper gets service plus part as one total, then franchise 0.
                        // The emission date goes in both as the reference date and as the order
                        // date, with no closing date or chassis. The last two arguments pass part
                        // and service separately, in that order. Example: service 120.5 and part
                        // 79.5 send 200, then 79.5, then 120.5.
                        oficinaModulo.GravaTipoOSAberta("EXTERNO",
                            row["NOME_VENDEDOR"].ToString(),
                            row["VENDEDOR"].ToString().ToInt(),
                            row["VLR_SERVICO_EXT_ABERTO"].ToString().ToFloat() + row["VLR_PECA_EXT_ABERTO"].ToString().ToFloat(),
                            0,
                            row["DTA_EMISSAO"].ToString().ToDateTime(),
                            tLcDataIni,
                            tLcDataFim,
                            -1,
                            row["EMPRESA"].ToString().ToInt(),
                            row["REVENDA"].ToString().ToInt(),
                            row["NRO_OS"].ToString().ToInt(),
                            row["DTA_EMISSAO"].ToString().ToDateTime(),
                            row["NOME"].ToString(),
                            row["PLACA"].ToString(),
                            ref dtsOficinaTipoOS,
                            ref dtsOficinaTipoOSAberta,
                            ref dtsOficinaConTecAberta,
                            false,
                            false,
                            row["VLR_PECA_EXT_ABERTO"].ToString().ToFloat(),
                            row["VLR_SERVICO_EXT_ABERTO"].ToString().ToFloat());
                    }
                    else
                    {
                        // Same call with the category description as label and COD_CATEGORIA_OS as
                        // the category. The remaining arguments, including the separate part and
                        // service values, match the labelled call above.
                        oficinaModulo.GravaTipoOSAberta(
                            row["CATEGORIA_OS"].ToString(),
                            row["NOME_VENDEDOR"].ToString(),
                            row["VENDEDOR"].ToString().ToInt(),
                            row["VLR_SERVICO_EXT_ABERTO"].ToString().ToFloat() + row["VLR_PECA_EXT_ABERTO"].ToString().ToFloat(),
                            0,
                            row["DTA_EMISSAO"].ToString().ToDateTime(),
                            tLcDataIni,
                            tLcDataFim,
                            row["COD_CATEGORIA_OS"].ToString().ToInt(),
                            row["EMPRESA"].ToString().ToInt(),
                            row["REVENDA"].ToString().ToInt(),
                            row["NRO_OS"].ToString().ToInt(),
                            row["DTA_EMISSAO"].ToString().ToDateTime(),
                            row["NOME"].ToString(),
                            row["PLACA"].ToString(),
                            ref dtsOficinaTipoOS,
                            ref dtsOficinaTipoOSAberta,
                            ref dtsOficinaConTecAberta,
                            false,
                            false,
                            row["VLR_PECA_EXT_ABERTO"].ToString().ToFloat(),
                            row["VLR_SERVICO_EXT_ABERTO"].ToString().ToFloat());
                    }

                }
            }

            // INTERNA
            if (bLcConsiderarVendasInternas)
            {
                // The internal pair runs only when internal sales are considered. It mirrors the
                // external pair, but uses item type 'I', the interno status and end-date columns,
                // and an extra exists test on the order's category.
                if (bancodados == "INTERBASE")
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                        " (select vend.nome " +
                                          " from fat_vendedor vend   " +
                                          " where vend.empresa  = ate.empresa  " +
                                          " and vend.revenda  = ate.revenda  " +
                                          " and vend.vendedor = ate.vendedor) nome_vendedor, " +
                                          " ate.vendedor, ";
                }
                else
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
                }

                // The internal billed sums cast both service and part lines to numeric(12,2)
                // before the discount, like the external billed pass, with items restricted to
                // situacao 'N' and type 'I'.
                sqlTipoOSFat += TiposCampos +
                        "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                        " (select OCO.DES_CATEGORIA     " +
                        "    from OFI_CATEGORIA_OS OCO    " +
                        "   where OCO.EMPRESA = OS.EMPRESA     " +
                        "     and OCO.REVENDA = OS.REVENDA     " +
                        "     and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, " +
                        " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")  " +
                        "  from ofi_servico_os sos, ofi_tipo_servico ts  " +
                        " where sos.empresa = os.empresa   " +
                        "  and sos.revenda = os.revenda   " +
                        "  and sos.nro_os = os.nro_os   " +
                        "  and sos.situacao = 'N'   " +
                        "  and ts.empresa = sos.empresa   " +
                        "  and ts.revenda = sos.revenda   " +
                        "  and ts.tipo_servico = sos.tipo_servico   " +
                        "  and ts.tipo_servico_os = 'I') vlr_servico_int_fat, " +
                        " (select sum(cast((sos.val_unitario * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")  " +
                        "  from ofi_peca_os sos, ofi_tipo_servico ts  " +
                        " where sos.empresa = os.empresa   " +
                        "  and sos.revenda = os.revenda   " +
                        "  and sos.nro_os = os.nro_os   " +
                        "  and sos.situacao = 'N'   " +
                        "  and ts.empresa = sos.empresa   " +
                        "  and ts.revenda = sos.revenda   " +
                        "  and ts.tipo_servico = sos.tipo_servico   " +
                        "  and ts.tipo_servico_os = 'I') vlr_peca_int_fat, " +
                        "os.dta_emissao, os.dta_fim_interno, os.servico_interno " +
                        "  from ofi_ordem_servico os, ofi_atendimento ate";


                if (bancodados != "INTERBASE")
                {
                    sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                    "     on ( vend.empresa  = ate.empresa    " +
                                    "    and vend.revenda  = ate.revenda    " +
                                    "    and vend.vendedor = ate.vendedor)";
                }

                // Besides servico_interno 9 and an end date in range, the exists clause keeps only
                // orders whose category row has a null TIPO_INDUSTRIALIZACAO. An order whose
                // category has no row in OFI_CATEGORIA_OS is dropped, which the external, warranty
                // and revision passes do not check.
                sqlTipoOSFat += " where os.servico_interno = 9   " +
                            "   and os.dta_fim_interno between " + FENLEMEXUtils.DataPSql(tLcDataIni, bancodados) +
                            "   and " + FENLEMEXUtils.DataPSql(tLcDataFim, bancodados) +
                               "   and ate.empresa = os.empresa   " +
                               "   and ate.revenda = os.revenda   " +
                               "   and ate.contato = os.contato   " +
                               "   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS" +
                                "               where EMPRESA = OS.EMPRESA" +
                                "                   and REVENDA = OS.REVENDA" +
                                "                   and CATEGORIA_OS = OS.CATEGORIA_OS" +
                                "                  and TIPO_INDUSTRIALIZACAO is null)";

                if (empresaRevenda != "" && empresaRevenda != "")
                {
                    // With origin 0, the clause filters on the order's company and dealer, like
                    // the other billed passes.
                    if (iLcOfiRevendaOrigem == 0)
                    {
                        sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                    }
                    else if (!bLcConsiderarVendasInternas)
                    {
                        sqlTipoOSFat += " and ATE.CONTATO in (select distinct FMC.CONTATO" +
                                     "                      from FAT_MOVIMENTO_CAPA FMC" +
                                     "                      where FMC.EMPRESA = ATE.EMPRESA" +
                                     "                        and FMC.REVENDA = ATE.REVENDA" +
                                     "                        and FMC.CONTATO = ATE.CONTATO" +
                                     "                        and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                    }
                    else
                    {
                        // For a nonzero origin in this pass, the atendimento's company and dealer
                        // are filtered directly instead of the order's or the billing header's.
                        sqlTipoOSFat += " and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "ate.EMPRESA", "ate.REVENDA", 2);
                    }
                }

                if (sLcDepartamentosOficina != "")
                {
                    sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
                }
                sqlTipoOSFat += " order by os.nro_os";
                // Clears the previous open result before the internal billed query replaces it.
                dtsTipoOSFat.Reset();
                dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
                if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
                {
                    foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                    {
                        // Selection 0 sends the fixed label "INTERNO" with category -1, and any
                        // other value sends the category description and code.
                        if (iLcSelecaoTOS == 0)
                        {
                            // In this labelled call the first flag is bLcConsiderarVendasInternas,
                            // which is always true inside this block. The category call below
                            // passes false, so the helper sees a different flag depending on the
                            // selection.
                            oficinaModulo.GravaTipoOSFat("INTERNO",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_INT_FAT"].ToString().ToFloat(),
                                row["VLR_PECA_INT_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_INTERNO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                bLcConsiderarVendasInternas,
                                false);
                        }
                        else
                        {
                            // Internal billed values by category, dated by DTA_FIM_INTERNO, with
                            // both flags false.
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_INT_FAT"].ToString().ToFloat(),
                                row["VLR_PECA_INT_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_INTERNO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                    }
                }

                // Internal open pass, using the interno status and type 'I' items whose situacao
                // is other than 'N'.
                if (bancodados == "INTERBASE")
                {
                    sqlTipoOSFat = " select os.empresa, os.revenda, os.nro_os, " +
                                        "(select vend.nome " +
                                           " from fat_vendedor vend " +
                                          " where vend.empresa  = ate.empresa " +
                                           " and vend.revenda  = ate.revenda " +
                                            "and vend.vendedor = ate.vendedor) nome_vendedor, " +
                                         "ate.vendedor, ";
                }
                else
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
                }

                // As in the external open pass, only the service lines are cast to numeric(12,2);
                // the part sum uses value times quantity directly.
                sqlTipoOSFat += TiposCampos +
                             "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                              " (select OCO.DES_CATEGORIA     " +
                              " from OFI_CATEGORIA_OS OCO    " +
                              "  where OCO.EMPRESA = OS.EMPRESA     " +
                              "   and OCO.REVENDA = OS.REVENDA     " +
                              "  and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, " +
                              " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")  " +
                              "  from ofi_servico_os sos, ofi_tipo_servico ts  " +
                              " where sos.empresa = os.empresa  " +
                               " and sos.revenda = os.revenda   " +
                               " and sos.nro_os = os.nro_os  " +
                                "and sos.situacao <> 'N'  " +
                                "and ts.empresa = sos.empresa  " +
                                "and ts.revenda = sos.revenda   " +
                                 "and ts.tipo_servico = sos.tipo_servico  " +
                                 "and ts.tipo_servico_os = 'I') vlr_servico_int_aberto, " +
                                 " (select sum((sos.val_unitario * sos.quantidade) - " + subFranquia + ")  " +
                                 " from ofi_peca_os sos, ofi_tipo_servico ts  " +
                                 "where sos.empresa = os.empresa " +
                                 "  and sos.revenda = os.revenda   " +
                                 "  and sos.nro_os = os.nro_os   " +
                                 "  and sos.situacao <> 'N'   " +
                                 "  and ts.empresa = sos.empresa   " +
                                 "  and ts.revenda = sos.revenda   " +
                                 "  and ts.tipo_servico = sos.tipo_servico   " +
                                 "  and ts.tipo_servico_os = 'I') vlr_peca_int_aberto, " +
                                 "os.dta_emissao, os.dta_fim_interno, os.servico_interno " +
                                 "  from ofi_ordem_servico os, ofi_atendimento ate";

                if (bancodados != "INTERBASE")
                {
                    sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                    "     on ( vend.empresa  = ate.empresa    " +
                                    "    and vend.revenda  = ate.revenda    " +
                                    "    and vend.vendedor = ate.vendedor)";
                }

                // Open internal orders have situacao_os other than 7 and servico_interno 1 or 8,
                // and share the category exists test of the internal billed pass.
                sqlTipoOSFat += " where os.situacao_os <> 7   " +
                                "    and os.servico_interno in (1, 8 )  " +
                                "    and ate.empresa = os.empresa   " +
                                "    and ate.revenda = os.revenda  " +
                                "    and ate.contato = os.contato " +
                                "    and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS" +
                                "                   where EMPRESA = OS.EMPRESA" +
                                "                   and REVENDA = OS.REVENDA" +
                                "                   and CATEGORIA_OS = OS.CATEGORIA_OS" +
                                "                   and TIPO_INDUSTRIALIZACAO is null)";
                // Same optional emission window as the external open pass, with the dialect chosen
                // through DbContext rather than bancodados.
                sqlTipoOSFat += (bLcConsultarOSEmAberto) ?
                                  " and OS.DTA_EMISSAO between " +
                                      FENLEMEXUtils.DataHoraPSql(tLcDataIni + new TimeSpan(0, 0, 0), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") + " and\n" +
                                      "                                                                                      " +
                                      FENLEMEXUtils.DataHoraPSql(tLcDataFim + new TimeSpan(23, 59, 59), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") : "";

                if (empresaRevenda != "" && empresaRevenda != "")
                {
                    sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                }

                if (sLcDepartamentosOficina != "")
                {
                    sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
                }
                sqlTipoOSFat += " order by os.nro_os";
                // Clears the internal billed result before the open query's result replaces it.
                dtsTipoOSFat.Reset();
                dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
                if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
                {
                    foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                    {
                        if (iLcSelecaoTOS == 0)
                        {
                            // The labelled open call again passes bLcConsiderarVendasInternas as
                            // the first flag, while the category call below passes false. The
                            // separate part and service values come from the _INT_ABERTO columns.
                            oficinaModulo.GravaTipoOSAberta("INTERNO",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_INT_ABERTO"].ToString().ToFloat() + row["VLR_PECA_INT_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                bLcConsiderarVendasInternas,
                                false,
                                row["VLR_PECA_INT_ABERTO"].ToString().ToFloat(),
                                row["VLR_SERVICO_INT_ABERTO"].ToString().ToFloat());
                        }
                        else
                        {
                            // Internal open values by category, with the combined service and part
                            // total plus the two separate values.
                            oficinaModulo.GravaTipoOSAberta(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_INT_ABERTO"].ToString().ToFloat() + row["VLR_PECA_INT_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                row["VLR_PECA_INT_ABERTO"].ToString().ToFloat(),
                                row["VLR_SERVICO_INT_ABERTO"].ToString().ToFloat());
                        }

                    }
                }
            }


            // garantia
            if (bancodados == "INTERBASE")
            {
                // The warranty pair runs whatever the flags are. It uses item type 'G' and the
                // garantia status and end-date columns, and it is the first pair whose service sum
                // depends on sLcMarca.
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                    "(select vend.nome " +
                                    "   from fat_vendedor vend " +
                                    "  where vend.empresa  = ate.empresa " +
                                    "    and vend.revenda  = ate.revenda " +
                                    "    and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
            }
            else
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
            }

            sqlTipoOSFat += TiposCampos +
            "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
            " (select OCO.DES_CATEGORIA     " +
            "    from OFI_CATEGORIA_OS OCO    " +
            "   where OCO.EMPRESA = OS.EMPRESA     " +
            "     and OCO.REVENDA = OS.REVENDA     " +
            "     and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, ";
            // For GM, the service sum skips the numeric(12,2) cast, so the database returns the
            // full value. The GM branches in the loop then round the service value to two places
            // in C#. Example: 123.456 becomes 123.46. Parts are cast in SQL either way.
            if (sLcMarca == "GM")
            {
                sqlTipoOSFat += " (select sum((sos.val_servico * sos.quantidade) - " + subFranquia + ")";
            }
            else
            {
                sqlTipoOSFat += " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")";
            }

            // The remainder of the service subquery is shared by both brand branches. It closes
            // the sum and aliases it vlr_servico_gar_fat, which the loop reads.
            sqlTipoOSFat += "  from ofi_servico_os sos, ofi_tipo_servico ts  " +
                            " where sos.empresa = os.empresa    " +
                            "   and sos.revenda = os.revenda    " +
                            "   and sos.nro_os = os.nro_os    " +
                            "   and sos.situacao = 'N'    " +
                            "   and ts.empresa = sos.empresa    " +
                            "   and ts.revenda = sos.revenda    " +
                            "   and ts.tipo_servico = sos.tipo_servico    " +
                            "   and ts.tipo_servico_os = 'G') vlr_servico_gar_fat, " +
                            " (select sum(cast((sos.val_unitario * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")  " +
                            "  from ofi_peca_os sos, ofi_tipo_servico ts  " +
                            " where sos.empresa = os.empresa " +
                            "   and sos.revenda = os.revenda  " +
                            "   and sos.nro_os = os.nro_os  " +
                            "   and sos.situacao = 'N' " +
                            "   and ts.empresa = sos.empresa " +
                            "   and ts.revenda = sos.revenda " +
                            "   and ts.tipo_servico = sos.tipo_servico  " +
                            "   and ts.tipo_servico_os = 'G') vlr_peca_gar_fat, os.dta_emissao, os.dta_fim_garantia, os.servico_garantia " +
                            "  from ofi_ordem_servico os, ofi_atendimento ate";

            if (bancodados != "INTERBASE")
            {
                sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                "     on ( vend.empresa  = ate.empresa    " +
                                "    and vend.revenda  = ate.revenda    " +
                                "    and vend.vendedor = ate.vendedor)";
            }

            // Billed warranty orders have servico_garantia 9 and a garantia end date within the
            // range.
            sqlTipoOSFat += " where os.servico_garantia = 9   " +
                           "   and os.dta_fim_garantia between " + FENLEMEXUtils.DataPSql(tLcDataIni, bancodados) +
                           "   and " + FENLEMEXUtils.DataPSql(tLcDataFim, bancodados) +
                            "   and ate.empresa = os.empresa   " +
                            "   and ate.revenda = os.revenda   " +
                            "   and ate.contato = os.contato";

            // Warranty, revision and billed franchise passes have only two branches. Origin 0
            // filters on the order's company and dealer, and any other origin uses the
            // billing-header subquery, whatever bLcConsiderarVendasInternas is.
            if (empresaRevenda != "" && empresaRevenda != "")
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                }
                else
                {
                    sqlTipoOSFat += " and ATE.CONTATO in (select distinct FMC.CONTATO" +
                                 "                      from FAT_MOVIMENTO_CAPA FMC" +
                                 "                      where FMC.EMPRESA = ATE.EMPRESA" +
                                 "                        and FMC.REVENDA = ATE.REVENDA" +
                                 "                        and FMC.CONTATO = ATE.CONTATO" +
                                 "                        and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
            }


            if (sLcDepartamentosOficina != "")
            {
                sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
            }
            sqlTipoOSFat += " order by os.nro_os";
            // Clears the previous result before the warranty billed query replaces it.
            dtsTipoOSFat.Reset();
            dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
            if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
            {
                foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                {
                    if (iLcSelecaoTOS == 0)
                    {
                        // The GM branches differ from the others only in the Math.Round applied to
                        // the service value. Parts, dates and keys are passed identically.
                        if (sLcMarca == "GM")
                        {
                            // Math.Round with two digits uses the default midpoint rule of
                            // System.Math, which rounds a midpoint to the even neighbour. The part
                            // value is passed unrounded.
                            oficinaModulo.GravaTipoOSFat("GARANTIA",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_GAR_FAT"].ToString().ToFloat(), 2),
                                row["VLR_PECA_GAR_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_GARANTIA"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                        else
                        {
                            // Same call without rounding, for brands other than GM, whose service
                            // sum was already cast to numeric(12,2) in SQL.
                            oficinaModulo.GravaTipoOSFat("GARANTIA",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_GAR_FAT"].ToString().ToFloat(),
                                row["VLR_PECA_GAR_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_GARANTIA"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);

                        }
                    }
                    else
                    {
                        if (sLcMarca == "GM")
                        {
                            // Category-grouped warranty call for GM, with the service value
                            // rounded to two places and the warranty end date as the billed date.
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_GAR_FAT"].ToString().ToFloat(), 2),
                                row["VLR_PECA_GAR_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_GARANTIA"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                        else
                        {
                            // Category-grouped warranty call for other brands, with values passed
                            // as read.
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_GAR_FAT"].ToString().ToFloat(),
                                row["VLR_PECA_GAR_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_GARANTIA"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                    }

                }
            }


            // Warranty open pass. It has the same brand switch on the service sum, items with
            // situacao other than 'N', and the part sum without a cast.
            if (bancodados == "INTERBASE")
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                "(select vend.nome " +
                                "   from fat_vendedor vend " +
                                "  where vend.empresa  = ate.empresa " +
                                "    and vend.revenda  = ate.revenda " +
                                "    and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
            }
            else
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
            }

            sqlTipoOSFat += TiposCampos +
                          "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                          " (select OCO.DES_CATEGORIA     " +
                           "  from OFI_CATEGORIA_OS OCO    " +
                          "  where OCO.EMPRESA = OS.EMPRESA     " +
                          "    and OCO.REVENDA = OS.REVENDA     " +
                           "   and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, ";
            if (sLcMarca == "GM")
            {
                sqlTipoOSFat += " (select sum((sos.val_servico * sos.quantidade) - " + subFranquia + ")";
            }
            else
            {
                sqlTipoOSFat += " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")";
            }
            sqlTipoOSFat += "  from ofi_servico_os sos, ofi_tipo_servico ts  " +
                             " where sos.empresa = os.empresa " +
                             "   and sos.revenda = os.revenda  " +
                             "   and sos.nro_os = os.nro_os  " +
                             "   and sos.situacao <> 'N'  " +
                             "   and ts.empresa = sos.empresa  " +
                             "   and ts.revenda = sos.revenda  " +
                             "   and ts.tipo_servico = sos.tipo_servico  " +
                             "   and ts.tipo_servico_os = 'G') vlr_servico_gar_aberto, " +
                            " (select sum((sos.val_unitario * sos.quantidade) - " + subFranquia + ")  " +
                            "  from ofi_peca_os sos, ofi_tipo_servico ts  " +
                            " where sos.empresa = os.empresa " +
                            "   and sos.revenda = os.revenda  " +
                            "   and sos.nro_os = os.nro_os  " +
                            "   and sos.situacao <> 'N' " +
                            "   and ts.empresa = sos.empresa " +
                            "   and ts.revenda = sos.revenda " +
                            "   and ts.tipo_servico = sos.tipo_servico  " +
                            "   and ts.tipo_servico_os = 'G') vlr_peca_gar_aberto, " +
                             "  os.dta_emissao, os.dta_fim_garantia, os.servico_garantia " +
                             "  from ofi_ordem_servico os, ofi_atendimento ate";

            if (bancodados != "INTERBASE")
            {
                sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                "     on ( vend.empresa  = ate.empresa    " +
                                "    and vend.revenda  = ate.revenda    " +
                                "    and vend.vendedor = ate.vendedor)";
            }


            // Open warranty orders have situacao_os other than 7 and servico_garantia 1 or 8, with
            // no date bound unless the emission window below is added.
            sqlTipoOSFat += " where os.situacao_os <> 7   " +
                            "   and os.servico_garantia in (1,  8) " +
                           "   and ate.empresa = os.empresa   " +
                           "   and ate.revenda = os.revenda   " +
                           "   and ate.contato = os.contato";
            sqlTipoOSFat += (bLcConsultarOSEmAberto) ?
                                " and OS.DTA_EMISSAO between " +
                                FENLEMEXUtils.DataHoraPSql(tLcDataIni + new TimeSpan(0, 0, 0), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") + " and\n" +
                                "                                                                                  " +
                                FENLEMEXUtils.DataHoraPSql(tLcDataFim + new TimeSpan(23, 59, 59), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") : "";

            if (empresaRevenda != "" && empresaRevenda != "")
            {
                sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
            }

            if (sLcDepartamentosOficina != "")
            {
                sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
            }

            sqlTipoOSFat += " order by os.nro_os";
            // Clears the warranty billed result before the open query replaces it.
            dtsTipoOSFat.Reset();
            dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
            if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
            {
                foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                {
                    if (iLcSelecaoTOS == 0)
                    {
                        if (sLcMarca == "GM")
                        {
                            // GM rounds only the service part before adding the parts. Example:
                            // service 100.005 may round to 100.0 or 100.01 depending on its binary
                            // value, and parts 50 are then added. The separate part and service
                            // arguments at the end stay unrounded.
                            oficinaModulo.GravaTipoOSAberta("GARANTIA",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat(), 2) + row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat());
                        }
                        else
                        {
                            // For other brands the total is the plain sum of the two columns, and
                            // the separate values follow in part, service order.
                            oficinaModulo.GravaTipoOSAberta("GARANTIA",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat() + row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat());
                        }
                    }
                    else
                    {
                        if (sLcMarca == "GM")
                        {
                            // Category-grouped open warranty call for GM, with the same rounding
                            // of the service part only.
                            oficinaModulo.GravaTipoOSAberta(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat(), 2) + row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat());
                        }
                        else
                        {
                            // Category-grouped open warranty call for other brands.
                            oficinaModulo.GravaTipoOSAberta(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat() + row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                row["VLR_PECA_GAR_ABERTO"].ToString().ToFloat(),
                                row["VLR_SERVICO_GAR_ABERTO"].ToString().ToFloat());
                        }

                    }
                }
            }


            // revisao
            if (bancodados == "INTERBASE")
            {
                // Revision billed pass, using item type 'R' and the revisao status and end-date
                // columns. It shares the GM switch on the service sum.
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                    "  (select vend.nome " +
                                    "   from fat_vendedor vend " +
                                    "  where vend.empresa  = ate.empresa " +
                                    " and vend.revenda  = ate.revenda " +
                                    " and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
            }
            else
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
            }

            sqlTipoOSFat += TiposCampos +
              "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
              " (select OCO.DES_CATEGORIA     " +
               "  from OFI_CATEGORIA_OS OCO    " +
               " where OCO.EMPRESA = OS.EMPRESA     " +
               "   and OCO.REVENDA = OS.REVENDA     " +
               "  and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, ";
            if (sLcMarca == "GM")
            {
                sqlTipoOSFat += " (select sum((sos.val_servico * sos.quantidade) - " + subFranquia + ")";
            }
            else
            {
                sqlTipoOSFat += " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")";
            }
            // Unlike the other billed passes, the revision part sum has no numeric(12,2) cast, so
            // part lines are summed at full precision after subtracting the discount.
            sqlTipoOSFat += "  from ofi_servico_os sos, ofi_tipo_servico ts  " +
                            " where sos.empresa = os.empresa    " +
                            "   and sos.revenda = os.revenda    " +
                            "   and sos.nro_os = os.nro_os    " +
                            "   and sos.situacao = 'N'    " +
                            "   and ts.empresa = sos.empresa    " +
                            "   and ts.revenda = sos.revenda    " +
                            "   and ts.tipo_servico = sos.tipo_servico    " +
                            "   and ts.tipo_servico_os = 'R') vlr_servico_rev_fat, " +
                            " (select sum((sos.val_unitario * sos.quantidade) - " + subFranquia + ")  " +
                            "  from ofi_peca_os sos, ofi_tipo_servico ts  " +
                            " where sos.empresa = os.empresa    " +
                            "   and sos.revenda = os.revenda    " +
                            "   and sos.nro_os = os.nro_os    " +
                            "   and sos.situacao = 'N'    " +
                            "   and ts.empresa = sos.empresa    " +
                            "   and ts.revenda = sos.revenda    " +
                            "   and ts.tipo_servico = sos.tipo_servico    " +
                            "   and ts.tipo_servico_os = 'R') vlr_peca_rev_fat, os.dta_emissao, os.dta_fim_revisao, os.servico_revisao " +
                            "  from ofi_ordem_servico os, ofi_atendimento ate";

            if (bancodados != "INTERBASE")
            {
                sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                "     on ( vend.empresa  = ate.empresa    " +
                                "    and vend.revenda  = ate.revenda    " +
                                "    and vend.vendedor = ate.vendedor)";
            }

            // Billed revision orders have servico_revisao 9 and a revisao end date within the
            // range.
            sqlTipoOSFat += " where os.servico_revisao = 9   " +
                           "   and os.dta_fim_revisao between " + FENLEMEXUtils.DataPSql(tLcDataIni, bancodados) +
                           "   and " + FENLEMEXUtils.DataPSql(tLcDataFim, bancodados) +
                            "   and ate.empresa = os.empresa   " +
                            "   and ate.revenda = os.revenda   " +
                            "   and ate.contato = os.contato";

            if (empresaRevenda != "" && empresaRevenda != "")
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                }
                else
                {
                    sqlTipoOSFat += " and ATE.CONTATO in (select distinct FMC.CONTATO" +
                                 "                      from FAT_MOVIMENTO_CAPA FMC" +
                                 "                      where FMC.EMPRESA = ATE.EMPRESA" +
                                 "                        and FMC.REVENDA = ATE.REVENDA" +
                                 "                        and FMC.CONTATO = ATE.CONTATO" +
                                 "                        and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                }
            }
            if (sLcDepartamentosOficina != "")
            {
                sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
            }

            sqlTipoOSFat += " order by os.nro_os";
            // Clears the warranty open result before the revision billed query replaces it.
            dtsTipoOSFat.Reset();
            dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
            if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
            {
                foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                {
                    if (iLcSelecaoTOS == 0)
                    {
                        // GM rounds the service value in C#, as in the warranty pass. Other brands
                        // pass it as read.
                        if (sLcMarca == "GM")
                        {
                            // Labelled revision billed call, dated by DTA_FIM_REVISAO, with
                            // category -1.
                            oficinaModulo.GravaTipoOSFat("REVISAO",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_REV_FAT"].ToString().ToFloat(), 2),
                                row["VLR_PECA_REV_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_REVISAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                        else
                        {
                            oficinaModulo.GravaTipoOSFat("REVISAO",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_REV_FAT"].ToString().ToFloat(),
                                row["VLR_PECA_REV_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_REVISAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                    }
                    else
                    {
                        if (sLcMarca == "GM")
                        {
                            // Category-grouped revision billed call for GM.
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_REV_FAT"].ToString().ToFloat(), 2),
                                row["VLR_PECA_REV_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_REVISAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                        else
                        {
                            // Category-grouped revision billed call for other brands.
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_REV_FAT"].ToString().ToFloat(),
                                row["VLR_PECA_REV_FAT"].ToString().ToFloat(),
                                0,
                                row["DTA_FIM_REVISAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                    }

                }
            }

            // Revision open pass, using items of type 'R' whose situacao is other than 'N'.
            if (bancodados == "INTERBASE")
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                "(select vend.nome " +
                                   "from fat_vendedor vend " +
                                  "where vend.empresa  = ate.empresa " +
                                    "and vend.revenda  = ate.revenda " +
                                    "and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
            }
            else
            {
                sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
            }

            sqlTipoOSFat += TiposCampos +
                           "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                           " (select OCO.DES_CATEGORIA     " +
                            "  from OFI_CATEGORIA_OS OCO    " +
                            " where OCO.EMPRESA = OS.EMPRESA     " +
                            "   and OCO.REVENDA = OS.REVENDA     " +
                            "  and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, ";
            if (sLcMarca == "GM")
            {
                sqlTipoOSFat += " (select sum((sos.val_servico * sos.quantidade) - " + subFranquia + ")";
            }
            else
            {
                sqlTipoOSFat += " (select sum(cast((sos.val_servico * sos.quantidade) as numeric(12,2)) - " + subFranquia + ")";
            }
            sqlTipoOSFat += "  from ofi_servico_os sos, ofi_tipo_servico ts  " +
                             " where sos.empresa = os.empresa    " +
                             "   and sos.revenda = os.revenda    " +
                             "   and sos.nro_os = os.nro_os    " +
                             "   and sos.situacao <> 'N'    " +
                             "   and ts.empresa = sos.empresa    " +
                             "   and ts.revenda = sos.revenda    " +
                             "   and ts.tipo_servico = sos.tipo_servico    " +
                             "   and ts.tipo_servico_os = 'R') vlr_servico_rev_aberto, " +
                            " (select sum((sos.val_unitario * sos.quantidade) - " + subFranquia + ")  " +
                            "  from ofi_peca_os sos, ofi_tipo_servico ts  " +
                            " where sos.empresa = os.empresa    " +
                            "   and sos.revenda = os.revenda    " +
                            "   and sos.nro_os = os.nro_os    " +
                            "   and sos.situacao <> 'N'    " +
                            "   and ts.empresa = sos.empresa    " +
                            "   and ts.revenda = sos.revenda    " +
                            "   and ts.tipo_servico = sos.tipo_servico    " +
                            "   and ts.tipo_servico_os = 'R') vlr_peca_rev_aberto, os.dta_emissao, os.dta_fim_revisao, os.servico_revisao " +
                            "  from ofi_ordem_servico os, ofi_atendimento ate";

            if (bancodados != "INTERBASE")
            {
                sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                "     on ( vend.empresa  = ate.empresa    " +
                                "    and vend.revenda  = ate.revenda    " +
                                "    and vend.vendedor = ate.vendedor)";
            }

            // Open revision orders have situacao_os other than 7 and servico_revisao 1 or 8.
            sqlTipoOSFat += " where os.situacao_os <> 7   " +
                           "   and os.servico_revisao in (1, 8 )  " +
                           "   and ate.empresa = os.empresa   " +
                           "   and ate.revenda = os.revenda   " +
                           "   and ate.contato = os.contato";
            sqlTipoOSFat += (bLcConsultarOSEmAberto) ?
                             " and OS.DTA_EMISSAO between " +
                             FENLEMEXUtils.DataHoraPSql(tLcDataIni + new TimeSpan(0, 0, 0), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") + " and\n" +
                             "                                                                                  " +
                             FENLEMEXUtils.DataHoraPSql(tLcDataFim + new TimeSpan(23, 59, 59), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") : "";

            if (empresaRevenda != "" && empresaRevenda != "")
            {
                sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
            }

            if (sLcDepartamentosOficina != "")
            {
                sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
            }
            sqlTipoOSFat += " order by os.nro_os";
            // Clears the revision billed result before the open query replaces it.
            dtsTipoOSFat.Reset();
            dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
            if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
            {
                foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                {
                    if (iLcSelecaoTOS == 0)
                    {
                        if (sLcMarca == "GM")
                        {
                            // Revision open calls pass 0 for the separate part and service values,
                            // so only the combined total reaches the helper for this type. The
                            // other three open passes send the real split.
                            oficinaModulo.GravaTipoOSAberta("REVISAO",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_REV_ABERTO"].ToString().ToFloat(), 2) + row["VLR_PECA_REV_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                0,
                                0);
                        }
                        else
                        {
                            // Same zero split for brands other than GM, with the service and part
                            // total unrounded.
                            oficinaModulo.GravaTipoOSAberta("REVISAO",
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_REV_ABERTO"].ToString().ToFloat() + row["VLR_PECA_REV_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                -1,
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                0,
                                0);
                        }
                    }
                    else
                    {
                        if (sLcMarca == "GM")
                        {
                            // Category-grouped revision open call for GM, with service rounded
                            // before adding parts and a zero split.
                            oficinaModulo.GravaTipoOSAberta(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                Math.Round(row["VLR_SERVICO_REV_ABERTO"].ToString().ToFloat(), 2) + row["VLR_PECA_REV_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                0,
                                0);
                        }
                        else
                        {
                            // Category-grouped revision open call for other brands, with a zero
                            // split.
                            oficinaModulo.GravaTipoOSAberta(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                row["VLR_SERVICO_REV_ABERTO"].ToString().ToFloat() + row["VLR_PECA_REV_ABERTO"].ToString().ToFloat(),
                                0,
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaTipoOSAberta,
                                ref dtsOficinaConTecAberta,
                                false,
                                false,
                                0,
                                0);
                        }
                    }

                }
            }

            // The franchise pair runs only when bLcNaoSubFranquiaOVD is false. That is the case
            // where the item sums above subtracted the full val_desconto, and franchise amounts
            // are then sent on their own with zero service and part values.
            if (!bLcNaoSubFranquiaOVD)
            {
                if (bancodados == "INTERBASE")
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                        "(select vend.nome " +
                                           "from fat_vendedor vend " +
                                          "where vend.empresa  = ate.empresa " +
                                            "and vend.revenda  = ate.revenda " +
                                            "and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
                }
                else
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
                }

                // Instead of item sums, this select reads the order's own franchise value, status,
                // end date and franchise discount (coalesced to 0), plus all four service
                // statuses, which decide the type of each row.
                sqlTipoOSFat += TiposCampos +
                            "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                            " (select OCO.DES_CATEGORIA     " +
                            "  from OFI_CATEGORIA_OS OCO    " +
                            " where OCO.EMPRESA = OS.EMPRESA     " +
                            "   and OCO.REVENDA = OS.REVENDA     " +
                            "  and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, " +
                            " os.val_franquia, os.situacao_franquia, os.dta_fim_franquia, coalesce(os.desconto_franquia, 0) desconto_franquia, os.dta_emissao, " +
                            "os.servico_externo, os.servico_interno, os.servico_garantia, os.servico_revisao " +
                            "from ofi_ordem_servico os, ofi_atendimento ate";

                if (bancodados != "INTERBASE")
                {
                    sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                    "     on ( vend.empresa  = ate.empresa    " +
                                    "    and vend.revenda  = ate.revenda    " +
                                    "    and vend.vendedor = ate.vendedor)";
                }

                // Billed franchises have situacao_franquia 9 and a franchise end date within the
                // range. The company/dealer clause below uses the same two branches as the
                // warranty pass.
                sqlTipoOSFat += " where os.situacao_franquia = 9   " +
                          "   and os.dta_fim_franquia between " + FENLEMEXUtils.DataPSql(tLcDataIni, bancodados) +
                          "   and " + FENLEMEXUtils.DataPSql(tLcDataFim, bancodados) +
                           "   and ate.empresa = os.empresa   " +
                           "   and ate.revenda = os.revenda   " +
                           "   and ate.contato = os.contato";
                if (empresaRevenda != "" && empresaRevenda != "")
                {
                    if (iLcOfiRevendaOrigem == 0)
                    {
                        sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                    }
                    else
                    {
                        sqlTipoOSFat += " and ATE.CONTATO in (select distinct FMC.CONTATO" +
                                     "                      from FAT_MOVIMENTO_CAPA FMC" +
                                     "                      where FMC.EMPRESA = ATE.EMPRESA" +
                                     "                        and FMC.REVENDA = ATE.REVENDA" +
                                     "                        and FMC.CONTATO = ATE.CONTATO" +
                                     "                        and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                    }
                }


                if (sLcDepartamentosOficina != "")
                {
                    sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
                }
                sqlTipoOSFat += " order by os.nro_os";
                // Clears the revision open result before the billed franchise query replaces it.
                dtsTipoOSFat.Reset();
                dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
                if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
                {
                    foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                    {
                        // The franchise amount is the order's franchise value minus its franchise
                        // discount. Example: 500 minus 50 gives 450. For GM, each side is rounded
                        // first, so 500.004 and 49.996 become 500.00 and 50.00, giving 450.00.
                        double FRANQUIA;
                        if (sLcMarca == "GM")
                        {
                            FRANQUIA = Math.Round(row["VAL_FRANQUIA"].ToString().ToFloat(), 2) - Math.Round(row["DESCONTO_FRANQUIA"].ToString().ToFloat(), 2);
                        }
                        else
                        {
                            FRANQUIA = row["VAL_FRANQUIA"].ToString().ToFloat() - row["DESCONTO_FRANQUIA"].ToString().ToFloat();
                        }


                        // An order with any positive external, warranty or revision status is
                        // recorded once. Only when none of those is positive does the internal
                        // status count, and then only if internal sales are considered. Both calls
                        // use the category description and code even when iLcSelecaoTOS is 0, send
                        // 0 for service and part, put FRANQUIA in the franchise slot, and date the
                        // row by DTA_FIM_FRANQUIA.
                        if ((row["SERVICO_EXTERNO"].ToString().ToInt() > 0) ||
                         (row["SERVICO_GARANTIA"].ToString().ToInt() > 0) ||
                         (row["SERVICO_REVISAO"].ToString().ToInt() > 0))
                        {
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                0,
                                0,
                                FRANQUIA,
                                row["DTA_FIM_FRANQUIA"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                false,
                                false);
                        }
                        else if ((row["SERVICO_INTERNO"].ToString().ToInt() > 0) && (bLcConsiderarVendasInternas == true))
                        {
                            // The internal branch passes bLcConsiderarVendasInternas, which is
                            // true here, as the first flag, while the branch above passes false.
                            oficinaModulo.GravaTipoOSFat(
                                row["CATEGORIA_OS"].ToString(),
                                row["NOME_VENDEDOR"].ToString(),
                                row["VENDEDOR"].ToString().ToInt(),
                                0,
                                0,
                                FRANQUIA,
                                row["DTA_FIM_FRANQUIA"].ToString().ToDateTime(),
                                tLcDataIni,
                                tLcDataFim,
                                row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                row["EMPRESA"].ToString().ToInt(),
                                row["REVENDA"].ToString().ToInt(),
                                row["NRO_OS"].ToString().ToInt(),
                                row["DTA_EMISSAO"].ToString().ToDateTime(),
                                row["DTA_ENCERRAMENTO"].ToString().ToDateTime(),
                                row["NOME"].ToString(),
                                row["PLACA"].ToString(),
                                row["CHASSI"].ToString(),
                                iEmpresaLogada,
                                iRevendaLogada,
                                ref dtsOficinaTipoOS,
                                ref dtsOficinaContec,
                                ref dtsTipoOSFat2,
                                ref dtsOficinaPassagensChassiDia,
                                bLcConsiderarVendasInternas,
                                false);
                        }
                    }
                }




                // Open franchise pass. It uses the same select as the billed franchise query, but
                // filters on open franchise statuses.
                if (bancodados == "INTERBASE")
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, " +
                                    "(select vend.nome " +
                                       "from fat_vendedor vend " +
                                      "where vend.empresa  = ate.empresa " +
                                        "and vend.revenda  = ate.revenda " +
                                        "and vend.vendedor = ate.vendedor) nome_vendedor, ate.vendedor, ";
                }
                else
                {
                    sqlTipoOSFat = "select os.empresa, os.revenda, os.nro_os, vend.nome nome_vendedor, ate.vendedor, ";
                }

                sqlTipoOSFat += TiposCampos +
                              "  OS.CATEGORIA_OS COD_CATEGORIA_OS, " +
                              " (select OCO.DES_CATEGORIA     " +
                              "  from OFI_CATEGORIA_OS OCO    " +
                              " where OCO.EMPRESA = OS.EMPRESA     " +
                              "   and OCO.REVENDA = OS.REVENDA     " +
                              "  and OCO.CATEGORIA_OS = OS.CATEGORIA_OS ) CATEGORIA_OS, " +
                              " os.val_franquia, os.situacao_franquia, os.dta_fim_franquia, coalesce(os.desconto_franquia,0) desconto_franquia, os.dta_emissao, " +
                              " os.servico_externo, os.servico_interno, os.servico_garantia, os.servico_revisao  " +
                              "from ofi_ordem_servico os, ofi_atendimento ate";

                if (bancodados != "INTERBASE")
                {
                    sqlTipoOSFat += "   left join fat_vendedor vend     " +
                                    "     on ( vend.empresa  = ate.empresa    " +
                                    "    and vend.revenda  = ate.revenda    " +
                                    "    and vend.vendedor = ate.vendedor)";
                }

                // Open franchises have situacao_franquia 1 or 8 and were issued no later than the
                // end of tLcDataFim. This upper bound uses bancodados for formatting, while the
                // optional window below uses the SQL Server/Oracle switch. This query does not
                // test situacao_os.
                sqlTipoOSFat += " where os.situacao_franquia in (1, 8) " +

                             "   and os.dta_emissao <= " + FENLEMEXUtils.DataHoraPSql(tLcDataFim + new TimeSpan(23, 59, 59), bancodados) +
                             "   and ate.empresa     = os.empresa   " +
                             "   and ate.revenda     = os.revenda   " +
                             "   and ate.contato     = os.contato";
                // When the emission window is on, it also sets a lower bound at the start of
                // tLcDataIni. Without it, every open franchise issued up to the end date is read.
                sqlTipoOSFat += (bLcConsultarOSEmAberto) ?
                                 " and OS.DTA_EMISSAO between " +
                                 FENLEMEXUtils.DataHoraPSql(tLcDataIni + new TimeSpan(0, 0, 0), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") + " and\n" +
                                 "                                                                                      " +
                                 FENLEMEXUtils.DataHoraPSql(tLcDataFim + new TimeSpan(23, 59, 59), (DbContext.IsSqlServer()) ? "SQLSERVER" : "ORACLE") : "";
                // Only the order's own company and dealer are filtered here, as in the other open
                // passes.
                if (empresaRevenda != "" && empresaRevenda != "")
                {
                    sqlTipoOSFat += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA", 2) + ")";
                }

                if (sLcDepartamentosOficina != "")
                {
                    sqlTipoOSFat += " and ate.departamento in (" + sLcDepartamentosOficina + ")";
                }

                sqlTipoOSFat += " order by os.nro_os";
                dtsTipoOSFat.Reset();
                // Clears the billed franchise result before the open franchise query replaces it.
                dtsTipoOSFat = Conexao.GetInstance().GetData(sqlTipoOSFat, null);
                if (dtsTipoOSFat != null && dtsTipoOSFat.Tables.Count > 0)
                {
                    foreach (DataRow row in dtsTipoOSFat.Tables[0].Rows)
                    {
                        // Computed the same way as in the billed franchise loop, with per-side
                        // rounding for GM.
                        double FRANQUIA;
                        if (sLcMarca == "GM")
                        {
                            FRANQUIA = Math.Round(row["VAL_FRANQUIA"].ToString().ToFloat(), 2) - Math.Round(row["DESCONTO_FRANQUIA"].ToString().ToFloat(), 2);
                        }
                        else
                        {
                            FRANQUIA = row["VAL_FRANQUIA"].ToString().ToFloat() - row["DESCONTO_FRANQUIA"].ToString().ToFloat();
                        }

                        // With selection 0, the label comes from the service statuses. With any
                        // other selection, the category description is used and the statuses are
                        // not consulted.
                        if (iLcSelecaoTOS == 0)
                        {
                            // The gate tests the raw VAL_FRANQUIA, not FRANQUIA. A franchise value
                            // of 300 with a discount of 300 still records an entry carrying 0,
                            // while a franchise value of 0 records nothing.
                            if (row["VAL_FRANQUIA"].ToString().ToFloat() > 0)
                            {
                                // The first positive status picks a single label in the order
                                // external, internal (only if considered), warranty, revision. An
                                // order with several positive statuses is counted once. Example:
                                // external 0, internal 1 with internal sales off, and warranty 8
                                // gives "GARANTIA".
                                if (row["SERVICO_EXTERNO"].ToString().ToInt() > 0)
                                {
                                    // A franchise-only open entry sends value 0, FRANQUIA in the
                                    // franchise slot, category -1, and 0 for both separate part
                                    // and service values.
                                    oficinaModulo.GravaTipoOSAberta("EXTERNO",
                                        row["NOME_VENDEDOR"].ToString(),
                                        row["VENDEDOR"].ToString().ToInt(),
                                        0,
                                        FRANQUIA,
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        tLcDataIni,
                                        tLcDataFim,
                                        -1,
                                        row["EMPRESA"].ToString().ToInt(),
                                        row["REVENDA"].ToString().ToInt(),
                                        row["NRO_OS"].ToString().ToInt(),
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        row["NOME"].ToString(),
                                        row["PLACA"].ToString(),
                                        ref dtsOficinaTipoOS,
                                        ref dtsOficinaTipoOSAberta,
                                        ref dtsOficinaConTecAberta,
                                        false,
                                        false,
                                        0,
                                        0);
                                }
                                else if ((row["SERVICO_INTERNO"].ToString().ToInt() > 0) && (bLcConsiderarVendasInternas == true))
                                {
                                    // The internal label sends bLcConsiderarVendasInternas as the
                                    // first flag, matching the other labelled internal calls.
                                    oficinaModulo.GravaTipoOSAberta("INTERNO",
                                        row["NOME_VENDEDOR"].ToString(),
                                        row["VENDEDOR"].ToString().ToInt(),
                                        0,
                                        FRANQUIA,
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        tLcDataIni,
                                        tLcDataFim,
                                        -1,
                                        row["EMPRESA"].ToString().ToInt(),
                                        row["REVENDA"].ToString().ToInt(),
                                        row["NRO_OS"].ToString().ToInt(),
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        row["NOME"].ToString(),
                                        row["PLACA"].ToString(),
                                        ref dtsOficinaTipoOS,
                                        ref dtsOficinaTipoOSAberta,
                                        ref dtsOficinaConTecAberta,
                                        bLcConsiderarVendasInternas,
                                        false,
                                        0,
                                        0);
                                }
                                else if (row["SERVICO_GARANTIA"].ToString().ToInt() > 0)
                                {
                                    // Warranty is reached only when external is not positive and
                                    // the internal branch did not apply.
                                    oficinaModulo.GravaTipoOSAberta("GARANTIA",
                                        row["NOME_VENDEDOR"].ToString(),
                                        row["VENDEDOR"].ToString().ToInt(),
                                        0,
                                        FRANQUIA,
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        tLcDataIni,
                                        tLcDataFim,
                                        -1,
                                        row["EMPRESA"].ToString().ToInt(),
                                        row["REVENDA"].ToString().ToInt(),
                                        row["NRO_OS"].ToString().ToInt(),
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        row["NOME"].ToString(),
                                        row["PLACA"].ToString(),
                                        ref dtsOficinaTipoOS,
                                        ref dtsOficinaTipoOSAberta,
                                        ref dtsOficinaConTecAberta,
                                        false,
                                        false,
                                        0,
                                        0);
                                }
                                else if (row["SERVICO_REVISAO"].ToString().ToInt() > 0)
                                {
                                    // Revision is the last choice. An order with no positive
                                    // service status and a positive franchise value produces no
                                    // entry under selection 0.
                                    oficinaModulo.GravaTipoOSAberta("REVISAO",
                                        row["NOME_VENDEDOR"].ToString(),
                                        row["VENDEDOR"].ToString().ToInt(),
                                        0,
                                        FRANQUIA,
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        tLcDataIni,
                                        tLcDataFim,
                                        -1,
                                        row["EMPRESA"].ToString().ToInt(),
                                        row["REVENDA"].ToString().ToInt(),
                                        row["NRO_OS"].ToString().ToInt(),
                                        row["DTA_EMISSAO"].ToString().ToDateTime(),
                                        row["NOME"].ToString(),
                                        row["PLACA"].ToString(),
                                        ref dtsOficinaTipoOS,
                                        ref dtsOficinaTipoOSAberta,
                                        ref dtsOficinaConTecAberta,
                                        false,
                                        false,
                                        0,
                                        0);
                                }
                            }
                        }
                        else
                        {

                            // The category branch records any positive franchise value regardless
                            // of the service statuses, so an order that selection 0 would skip is
                            // still counted here.
                            if (row["VAL_FRANQUIA"].ToString().ToFloat() > 0)
                            {
                                oficinaModulo.GravaTipoOSAberta(
                                    row["CATEGORIA_OS"].ToString(),
                                    row["NOME_VENDEDOR"].ToString(),
                                    row["VENDEDOR"].ToString().ToInt(),
                                    0,
                                    FRANQUIA,
                                    row["DTA_EMISSAO"].ToString().ToDateTime(),
                                    tLcDataIni,
                                    tLcDataFim,
                                    row["COD_CATEGORIA_OS"].ToString().ToInt(),
                                    row["EMPRESA"].ToString().ToInt(),
                                    row["REVENDA"].ToString().ToInt(),
                                    row["NRO_OS"].ToString().ToInt(),
                                    row["DTA_EMISSAO"].ToString().ToDateTime(),
                                    row["NOME"].ToString(),
                                    row["PLACA"].ToString(),
                                    ref dtsOficinaTipoOS,
                                    ref dtsOficinaTipoOSAberta,
                                    ref dtsOficinaConTecAberta,
                                    false,
                                    false,
                                    0,
                                    0);
                            }
                        }
                    }
                }

            }

            // Runs after every pass has written to the per-vendor billed table, so each difference
            // uses the final values. Rows are updated in place and no rows are added or removed.
            foreach (DataRow row in dtsOficinaContec.Tables[0].Rows)
            {
                // Example: VLR_SERVICOS 8000 against VLR_OBJETIVO_MO 10000 gives VLR_DIF_MO -2000.
                // A negative result means the services total is below its objective.
                row["VLR_DIF_MO"] = row["VLR_SERVICOS"].ToString().ToFloat() - row["VLR_OBJETIVO_MO"].ToString().ToFloat();
                // Parts are compared with VLR_OBJETIVO, not VLR_OBJETIVO_MO. Example: VLR_PECAS
                // 12000 against VLR_OBJETIVO 9000 gives VLR_DIF_PECA 3000.
                row["VLR_DIF_PECA"] = row["VLR_PECAS"].ToString().ToFloat() - row["VLR_OBJETIVO"].ToString().ToFloat();
            }

            // Only one of the four summary tables is returned, as the first table of its DataSet.
            // The per-order detail and chassis tables are filled but never returned.
            switch (tipo)
            {
                case TiposOS.ConTecAberta:
                    return dtsOficinaConTecAberta.Tables[0];
                case TiposOS.ConTecFat:
                    return dtsOficinaContec.Tables[0];
                case TiposOS.TipoOSAberta:
                    return dtsOficinaTipoOSAberta.Tables[0];
                case TiposOS.TipoOSFat:
                    return dtsTipoOSFat2.Tables[0];
            }
            // Reached only for a TiposOS value outside the four cases above, so callers must
            // handle null.
            return null;
        }

        /// <summary>
        /// Turns a comma-separated department list into text for an SQL in-clause. Numbers are
        /// written bare and everything else is written as a single-quoted literal. Example: the
        /// input 10, 'OF', abc, 'O''B' becomes 10, 'OF', 'abc', 'O''B'.
        /// </summary>
        private static string ListaDepartamentosSql(string departamentos)
        {
            // Split keeps empty entries. The input 10,,20 gives a middle item "", which fails the
            // number test and is written as ''.
            var itens = departamentos.Split(',');
            for (var i = 0; i < itens.Length; i++)
            {
                // Trimming first means spaces around commas or inside the list do not affect the
                // quote check or the number parse.
                var item = itens[i].Trim();
                // An item already wrapped in single quotes has the quotes stripped and its doubled
                // quotes collapsed. It is then escaped once below, so 'O''B' comes out as 'O''B'
                // rather than being escaped twice. A lone ' is shorter than two characters and is
                // escaped as data instead, producing ''''.
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                else if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numero))
                {
                    // NumberStyles.Integer accepts surrounding spaces and a leading sign. Example:
                    // 007 becomes 7 and -3 stays -3. A value beyond the range of long fails the
                    // parse and is quoted as text.
                    itens[i] = numero.ToString(CultureInfo.InvariantCulture);
                    // Skips the quoting step so numeric items stay unquoted in the in-clause.
                    continue;
                }
                // Every single quote is doubled and the item is wrapped in quotes. Example: abc
                // becomes 'abc', and O'B becomes 'O''B'.
                itens[i] = "'" + item.Replace("'", "''") + "'";
            }
            // Items are joined with ", ", and the caller places the result inside in (...).
            return string.Join(", ", itens);
        }
    }
}
