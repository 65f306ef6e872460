/*
 * Builds a detailed workshop sales report for one branch and period and returns it as
 * OficinaVendasDetalhadoModel rows. ConsultaVendasDetalhado loads the saved report options and
 * department parameters first. It then runs SQL statements in a fixed order: services per
 * category, parts per group joined by union all with invoice cost rows, optional counter sales,
 * parts cost, part returns and, when enabled, a franchise line. Each step adds rows to one
 * in-memory DataTable keyed by ORDEM and CATEGORIA, or merges into rows already there, so later
 * steps rely on rows that earlier steps created. At the end the table is mapped to the model list.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Gerencial.Modulos.Oficina
{
    /// <summary>
    /// The only state it keeps is a SelPecaPaiModulo, which is used solely to turn the stored list
    /// of non-moving transactions into codes for the returns query. Each call to
    /// ConsultaVendasDetalhado builds its own SQL text and result table from scratch.
    /// </summary>
    public class OficinaVendasDetalhadoModulo
    {
        /// <summary>
        /// This is the key under which the report's saved defaults are stored.
        /// ConsultaVendasDetalhado passes it to GerDefault.ObterDefault together with the branch
        /// and the user, so renaming it detaches any defaults already saved under the old key.
        /// </summary>
        public const string rota = "ConsultaGerencial/Oficina/VendasDetalhado";

        private readonly SelPecaPaiModulo selPecaPaiModulo;

        public OficinaVendasDetalhadoModulo()
        {
            selPecaPaiModulo = new SelPecaPaiModulo();
        }

        /// <summary>
        /// Returns one model per report line. The mock flag appends 1=0 to the parts, counter,
        /// cost, returns and franchise queries so that they match no source rows; the services
        /// query never receives it.
        /// </summary>
        public List<OficinaVendasDetalhadoModel> ConsultaVendasDetalhado(GerencialConsultaModel parametros, bool mock = false)
        {
            // The database name returned here picks the SQL dialect used below. INTERBASE gets its
            // own shapes for services and parts, and ORACLE gets its own counter-sales query.
            string banco = Conexao.BancoDados();
            GeralUtils db = new GeralUtils();

            int empresa, revenda;

            // Fills empresa and revenda from codigoFilial. They drive the brand lookup and the
            // PEC_PARAMETRO lookup, while the report's own company filter is built from
            // parametros.empresaRevenda.
            db.DesmontaEmpRev(parametros.codigoFilial, out empresa, out revenda);

            // Both bounds come straight from the request. Every date test places them in a
            // between, formatted for the current database by CNPUtils.DataPSql, so both ends of
            // the period are included.
            DateTime dataInicio = parametros.dataInicio;
            DateTime dataFim = parametros.dataFim;

            // Reads MARCA from GER_REVENDA for this company and resale. Indexing Tables[0].Rows[0]
            // requires that row to exist; an empty result throws before any report SQL runs. The
            // value is compared with "GM" throughout to switch how warranty and revision amounts
            // are rounded.
            var marcaRevenda = new FuncoesGerais().BuscaParametros(new string[] { "MARCA" }, "GER_REVENDA", new String[] { "EMPRESA = " + empresa, " REVENDA = " + revenda }).Tables[0].Rows[0]["MARCA"].ToString();
            var empresaRevenda = parametros.empresaRevenda;
            var empresaSQL = empresa.ToString();

            // This flag is true exactly when empresaRevenda is empty. Every later test of
            // empresaRevenda != "" && !telaPermissaoEmpresa therefore reduces to empresaRevenda
            // being non-empty, and only then is a company/resale condition from
            // GeralUtils.SQLEmpresaRevenda appended.
            var telaPermissaoEmpresa = parametros.empresaRevenda == "";

            // One GerDefault instance serves both default lookups below.
            GerDefault gerDefault = new GerDefault();

            // These are the report options saved for this branch and user. When none are stored, a
            // fresh FiltrosOficinaVendasDetalhado with its own defaults is used, so the flags read
            // below never come from a null object.
            var filtros = gerDefault.ObterDefault<FiltrosOficinaVendasDetalhado>(parametros.codigoFilial, rota, parametros.codigoUsuario);
            if (filtros == null)
            {
                filtros = new FiltrosOficinaVendasDetalhado();
            }

            // These five flags are copied once and steer the rest of the method. They set the
            // discount formula, the ISS deduction, whether internal sales are included, whether
            // counter sales are included, and whether returns sit in section 2 or section 3.
            var naoSubtrairValFranquiaItens = filtros.naoSubtrairValFranquiaItens;
            var considerarValIssRetVlrExterno = filtros.considerarValIssRetVlrExterno;
            var considerarVendasInternas = filtros.considerarVendasInternas;
            var somarVendasNoBalcao = filtros.somarVendasNoBalcao;
            var subtrairDevolLinhaTotPecas = filtros.subtrairDevolLinhaTotPecas;

            // The department selection is read under the workshop parameters route, not stored
            // with this report's own options. A missing entry falls back to a new
            // FiltrosOficinaParametros.
            var filtrosParametros = gerDefault.ObterDefault<FiltrosOficinaParametros>(parametros.codigoFilial, "ConsultaGerencial/Oficina/Parametros", parametros.codigoUsuario);
            if (filtrosParametros == null)
            {
                filtrosParametros = new FiltrosOficinaParametros();
            }
            // departamentos is spliced as text into SQL IN (...) clauses, so it must already be a
            // comma-separated list of department codes, such as 1,2,3. An empty string turns
            // department filtering off in every query.
            var departamentos = filtrosParametros.departamentos;

            int servicoOrPeca = 0;
            // Holds the SQL expression that each line subtracts from its gross value as discount.
            // It is rebuilt before the parts queries because the INTERBASE parts SQL reads pos
            // columns instead of tmp.
            string SQLNFixo = "";

            // Every report line lives in this table until the final mapping. VLR_PECAS is filled
            // only by counter sales and returns. CUSTO_TOTAL is set by services, the parts cost
            // step and returns, and the franchise line sets it to 0. _ORDEMLINHA holds the section
            // label that matches ORDEM.
            DataTable dtRetorno = new DataTable("OFI_VENDAS_DETALHADO");
            dtRetorno.Columns.Add("ORDEM", typeof(int));
            dtRetorno.Columns.Add("CATEGORIA", typeof(string));
            dtRetorno.Columns.Add("VLR_EXTERNO", typeof(double));
            dtRetorno.Columns.Add("VLR_INTERNO", typeof(double));
            dtRetorno.Columns.Add("VLR_REVISAO", typeof(double));
            dtRetorno.Columns.Add("VLR_GARANTIA", typeof(double));
            dtRetorno.Columns.Add("VLR_PECAS", typeof(double));
            dtRetorno.Columns.Add("VLR_TOTAL", typeof(double));
            dtRetorno.Columns.Add("CUSTO_TOTAL", typeof(double));
            dtRetorno.Columns.Add("_ORDEMLINHA", typeof(string));

            // The key (ORDEM, CATEGORIA) lets Rows.Find merge values into an existing line, and
            // the same name may appear once in section 1 and once in section 2. Adding a second
            // row with a pair that already exists throws ConstraintException, so later steps look
            // a row up before adding one.
            dtRetorno.PrimaryKey = new DataColumn[] { dtRetorno.Columns["ORDEM"], dtRetorno.Columns["CATEGORIA"] };

            //Obtém o valor de serviço:
            if (naoSubtrairValFranquiaItens)
            {
                // Example with val_servico 100, quantidade 2, val_desconto 30 and
                // val_desconto_franquia 10: this form gives 200 - (30 - 10) = 180, while the other
                // form gives 200 - 30 = 170. coalesce stops a missing discount from turning the
                // whole line into null.
                SQLNFixo = " (coalesce(tmp.val_desconto,0) - coalesce(tmp.val_desconto_franquia,0)) ";
            }
            else
            {
                SQLNFixo = "  coalesce(tmp.val_desconto,0) ";
            }

            string cmplVlrIss = "";

            if (!considerarValIssRetVlrExterno)
            {
                // Unless retained ISS is to be kept, it is subtracted as well, but only in the
                // external sum. Continuing the example with VAL_ISS_RETIDO 5, the external value
                // becomes 170 - 5 = 165. The internal, revision and warranty sums never subtract
                // it.
                cmplVlrIss = " -  coalesce(tmp.VAL_ISS_RETIDO,0) ";
            }

            string SQL = "";

            // Only non-INTERBASE databases get the full services query below. It yields one row
            // per des_categoria, with four sales sums and four labour cost sums.
            if (banco != "INTERBASE")
            {
                // Each sum repeats its type letter and its own end date because the inner query
                // admits an OS when any of its four end dates is in range. Without the repeat, an
                // 'E' line on an OS whose only in-range date is dta_fim_interno would be counted.
                // Lines that fail the test add 0, so the category still appears in the result.
                SQL = "Select cat.des_categoria, " +
                                " sum(case when tmp.tipo_servico_os = 'E' " +
                                            "and tmp.dta_fim_externo between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                           "then cast((tmp.val_servico * tmp.quantidade) as numeric(12, 2)) - " + SQLNFixo +
                                                cmplVlrIss +
                                           "else 0 end) vlr_externo,";
                // With internal sales off, a literal 0 is selected under the same alias. This
                // keeps the column list, and the loop that reads it, unchanged. The labour cost
                // columns below follow the same rule.
                if (considerarVendasInternas)
                {

                    SQL += " sum(case when tmp.tipo_servico_os = 'I' " +
                                        "and tmp.dta_fim_interno between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                       "then cast((tmp.val_servico * tmp.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                                       "else 0 end) vlr_interno,";
                }
                else
                {
                    SQL += " cast('0' as numeric) vlr_interno,";
                }

                // For GM, the revision and warranty sums skip the numeric(12,2) cast and keep the
                // product at full precision. Later, in C#, only the GM warranty value goes through
                // Trunca(2); the GM revision value is stored as parsed.
                if (marcaRevenda == "GM")
                {
                    SQL += " sum(case when tmp.tipo_servico_os = 'R' " +
                                        "and tmp.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                       "then (tmp.val_servico * tmp.quantidade) - " + SQLNFixo + " " +
                                       "else 0 end) vlr_revisao,";
                }
                else
                {
                    SQL += " sum(case when tmp.tipo_servico_os = 'R' " +
                                        "and tmp.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                       "then cast((tmp.val_servico * tmp.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                                       "else 0 end) vlr_revisao,";
                }

                if (marcaRevenda == "GM")
                {
                    SQL += " sum(case when tmp.tipo_servico_os = 'G' " +
                                        "and tmp.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                       "then (tmp.val_servico * tmp.quantidade) - " + SQLNFixo +
                                       "else 0 end) vlr_garantia,";
                }
                else
                {
                    SQL += " sum(case when tmp.tipo_servico_os = 'G' " +
                                        "and tmp.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                       "then cast((tmp.val_servico * tmp.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                                       "else 0 end) vlr_garantia,";
                }

                // Labour cost per type is quantity times the workshop parameter custo_maodeobra,
                // with a missing cost counted as 0. These four columns feed CUSTO_TOTAL of the
                // service line.
                SQL += " sum(case when tmp.tipo_servico_os = 'E' " +
                                    "and tmp.dta_fim_externo between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then tmp.quantidade * coalesce(tmp.custo_maodeobra, 0) " +
                                   "else 0 end) vlr_custo_ext,";

                if (considerarVendasInternas)
                {
                    SQL += " sum(case when tmp.tipo_servico_os = 'I' " +
                                        "and tmp.dta_fim_interno between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                       "then tmp.quantidade * coalesce(tmp.custo_maodeobra, 0) " +
                                       "else 0 end) vlr_custo_int,";
                }
                else
                {
                    SQL += " cast('0' as numeric) vlr_custo_int,";
                }

                // The warranty and revision costs close the select list. ofi_categoria_servico is
                // the left side of the outer join, so categories without lines still produce a
                // row, with null sums.
                SQL += " sum(case when tmp.tipo_servico_os = 'G' " +
                                    "and tmp.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then tmp.quantidade * coalesce(tmp.custo_maodeobra, 0) " +
                                   "else 0 end) vlr_custo_gar, " +
                       " sum(case when tmp.tipo_servico_os = 'R' " +
                                    "and tmp.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then tmp.quantidade * coalesce(tmp.custo_maodeobra, 0) " +
                                   "else 0 end) vlr_custo_rev" +
                         " from ofi_categoria_servico cat ";

                //esse tinha inner join - mudei pq tinha servico cadastrado como outras categorias que n existiam na tabela ofi_servico_os
                SQL += "     left outer join (select serv.empresa, serv.categoria_servico, " +
                                                "ts.tipo_servico_os, sos.val_servico, " +
                                                "sos.quantidade, sos.val_desconto, sos.val_desconto_franquia,  " +
                                                "par.custo_maodeobra, os.dta_fim_externo, " +
                                                "os.dta_fim_interno, os.dta_fim_garantia, " +
                                                "os.dta_fim_revisao, sos.VAL_ISS_RETIDO  " +
                                                "from ofi_servico_os sos, ofi_tipo_servico ts, " +
                                                    "ofi_servico serv, ofi_ordem_servico os,  " +
                                                    "ofi_atendimento ate, ofi_parametro par " +
                                                "where sos.situacao = 'N' " +
                                                "and os.empresa = sos.empresa " +
                                                "and os.revenda = sos.revenda " +
                                                "and os.nro_os = sos.nro_os " +
                                                "and ((os.dta_fim_externo between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ") or " +
                                                    "(os.dta_fim_interno between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ") or " +
                                                    "(os.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ") or " +
                                                    "(os.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ")) " +
                                                "and os.situacao_os <> 7 " + //Falta faturar
                                                "and ate.empresa = sos.empresa " +
                                                "and ate.revenda = sos.revenda " +
                                                "and ate.contato = sos.contato";

                // Restricts service lines to the selected companies and resales through the OS
                // columns. The condition returned by SQLEmpresaRevenda is wrapped in parentheses,
                // so it acts as a single term of the surrounding AND chain.
                if (empresaRevenda != "" && !telaPermissaoEmpresa)
                {
                    if (servicoOrPeca == 0)
                    {
                        SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA") + ")";
                    }
                    else
                    {
                        SQL += " and ATE.CONTATO in (select distinct FMC.CONTATO " +
                                     "from FAT_MOVIMENTO_CAPA FMC " +
                                     "where FMC.EMPRESA = ATE.EMPRESA " +
                                       "and FMC.REVENDA = ATE.REVENDA " +
                                       "and FMC.CONTATO = ATE.CONTATO " +
                                       "and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                    }
                }

                // Keeps only an OS whose category has a row in OFI_CATEGORIA_OS with
                // TIPO_INDUSTRIALIZACAO null. An OS whose category has no row there is excluded,
                // not treated as null.
                SQL += "  and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
                               "where EMPRESA = OS.EMPRESA " +
                                  "and REVENDA = OS.REVENDA " +
                                  "and CATEGORIA_OS = OS.CATEGORIA_OS " +
                                 "and TIPO_INDUSTRIALIZACAO is null)";

                // The department test is on the attendance contact of the service line,
                // ate.departamento, not on the OS itself.
                if (departamentos != "")//filtra por departmamento
                {
                    SQL += " and ate.departamento in (" + departamentos + ")";
                }

                //so pra preencher a cat quando a ordem n teve venda (tem q ter a cat vinha nula e aparecia na brirazo ordem mo)
                SQL += "                      and ts.empresa = sos.empresa " +
                                            "and ts.revenda = sos.revenda " +
                                            "and ts.tipo_servico = sos.tipo_servico " +
                                            "and serv.empresa = sos.empresa " +
                                            "and serv.servico = sos.servico " +
                                            "and par.empresa = sos.empresa " +
                                            "and par.revenda = sos.revenda) TMP on " +
                                                                               "(TMP.empresa = cat.empresa " +
                                                                            "and TMP.categoria_servico = cat.categoria_servico)";
            }
            else
            {
                if (empresaSQL != "")
                {
                    SQL += "   where cat.empresa in (" + empresaSQL + ")";
                }
                else
                {
                    SQL += "   where cat.empresa > 0";
                }
            }
            // Grouping only by des_categoria merges categories from different companies that share
            // a description into one line.
            SQL += " group by cat.des_categoria";

            // GetData runs the text exactly as built, and the loop below reads the first table of
            // the result.
            DataSet DSAux = Conexao.GetInstance().GetData(SQL);
            DataRow DRAux;
            foreach (DataRow DR in DSAux.Tables[0].Rows)
            {

                // Looks up section 1 by category description. Because the query groups by
                // des_categoria, each name normally arrives once, so this lookup normally finds
                // nothing and a new line is created.
                DRAux = dtRetorno.Rows.Find(new object[] { 1, DR["DES_CATEGORIA"].ToString() });
                if (DRAux == null)
                {
                    // A category is listed only when at least one of its four sales values is
                    // above zero. Categories with only cost, only zeros or only negative net
                    // values are left out, and so is their labour cost.
                    if (DR["VLR_EXTERNO"].ToString().ToFloat() > 0
                     || DR["VLR_INTERNO"].ToString().ToFloat() > 0
                     || DR["VLR_REVISAO"].ToString().ToFloat() > 0
                     || DR["VLR_GARANTIA"].ToString().ToFloat() > 0)
                    {
                        DRAux = dtRetorno.NewRow();
                        DRAux["_ORDEMLINHA"] = "1 - SERVIÇOS";
                        DRAux["ORDEM"] = 1;
                        DRAux["CATEGORIA"] = DR["DES_CATEGORIA"].ToString();
                        DRAux["VLR_EXTERNO"] = DR["VLR_EXTERNO"].ToString().ToFloat();
                        DRAux["VLR_INTERNO"] = DR["VLR_INTERNO"].ToString().ToFloat();
                        DRAux["VLR_REVISAO"] = DR["VLR_REVISAO"].ToString().ToFloat();
                        // For GM, the warranty sum that SQL left uncast is parsed as double and
                        // passed through Trunca(2) before it is stored and added into VLR_TOTAL.
                        // Other brands use the value already cast in SQL.
                        if (marcaRevenda == "GM")
                        {
                            DRAux["VLR_GARANTIA"] = (DR["VLR_GARANTIA"].ToString().ToDouble()).Trunca(2);
                            DRAux["VLR_TOTAL"] = DR["VLR_EXTERNO"].ToString().ToFloat() +
                                              DR["VLR_INTERNO"].ToString().ToFloat() +
                                              DR["VLR_REVISAO"].ToString().ToFloat() +
                                             (DR["VLR_GARANTIA"].ToString().ToDouble()).Trunca(2);
                        }
                        else
                        {
                            DRAux["VLR_GARANTIA"] = DR["VLR_GARANTIA"].ToString().ToFloat();
                            DRAux["VLR_TOTAL"] = DR["VLR_EXTERNO"].ToString().ToFloat() +
                                                 DR["VLR_INTERNO"].ToString().ToFloat() +
                                                 DR["VLR_REVISAO"].ToString().ToFloat() +
                                                 DR["VLR_GARANTIA"].ToString().ToFloat();
                        }
                        // The labour cost total is the sum of the four type costs; for example,
                        // 40, 0, 15 and 5 give 60. VLR_PECAS is left unset on service lines.
                        DRAux["CUSTO_TOTAL"] = DR["VLR_CUSTO_EXT"].ToString().ToFloat() +
                                              DR["VLR_CUSTO_INT"].ToString().ToFloat() +
                                              DR["VLR_CUSTO_REV"].ToString().ToFloat() +
                                              DR["VLR_CUSTO_GAR"].ToString().ToFloat();

                        dtRetorno.Rows.Add(DRAux);
                    }
                }
            }


            //Obtém o valor de peças
            if (banco != "INTERBASE")
            {
                // Parts lines use the same discount choice as services. The ISS deduction is never
                // applied to parts.
                if (naoSubtrairValFranquiaItens)
                {
                    SQLNFixo = " (coalesce(tmp.val_desconto,0) - coalesce(tmp.val_desconto_franquia,0)) ";
                }
                else
                {
                    SQLNFixo = "  coalesce(tmp.val_desconto,0) ";
                }

                // Uses the same per-type gating as services, now on val_unitario. Because of the
                // left join, every pec_grupo row comes back, with null sums when none of its parts
                // matched.
                SQL = "Select grp.des_grupo, " +
                       "sum(case when TMP.tipo_servico_os = 'E' and " +
                                     "tmp.dta_fim_externo between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then cast((TMP.val_unitario * TMP.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                                   "else 0 end) vlr_externo,";
                if (considerarVendasInternas)
                {

                    SQL += "       sum(case when TMP.tipo_servico_os = 'I' and " +
                                    "tmp.dta_fim_interno between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then cast((TMP.val_unitario * TMP.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                                   "else 0 end) vlr_interno,";
                }
                else
                {
                    SQL += " cast('0' as numeric) vlr_interno,";
                }

                SQL += "       sum(case when TMP.tipo_servico_os = 'R' and " +
                                "tmp.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                               "then cast((TMP.val_unitario * TMP.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                               "else 0 end) vlr_revisao,";

                if (marcaRevenda == "GM")
                {
                    SQL += "       sum(case when TMP.tipo_servico_os = 'G' and " +
                                    "tmp.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then (TMP.val_unitario * TMP.quantidade) - " + SQLNFixo + " " +
                                   "else 0 end) vlr_garantia";
                }
                else
                {
                    SQL += "       sum(case when TMP.tipo_servico_os = 'G' and " +
                                    "tmp.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                                   "then cast((TMP.val_unitario * TMP.quantidade) as numeric(12, 2)) - " + SQLNFixo + " " +
                                   "else 0 end) vlr_garantia";
                }
                // The constant 0 VAL_CUSTO_MEDIO gives this select six columns, matching the union
                // all part appended later.
                SQL += "  , 0 VAL_CUSTO_MEDIO" +
                       "   from pec_grupo grp " +
                       "       left outer join (select pos.val_unitario, pos.quantidade, pos.val_desconto, pos.val_desconto_franquia, " +
                       "ie.marca, ie.grupo, ts.tipo_servico_os, " +
                       "os.dta_fim_externo, os.dta_fim_interno, os.dta_fim_revisao, os.dta_fim_garantia " +
                       "  from ofi_peca_os pos, ofi_tipo_servico ts, " +
                       "pec_item_estoque ie, ofi_ordem_servico os, ofi_atendimento ate " +
                       "where pos.situacao = 'N' " +
                       "and os.empresa = pos.empresa " +
                       "and os.revenda = pos.revenda " +
                       "and os.nro_os = pos.nro_os " +

                      "and ((os.dta_fim_externo between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ") or " +
                        "(os.dta_fim_interno between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ") or " +
                        "(os.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ") or " +
                        "(os.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + ")) " +

                       "and os.situacao_os <> 7 " + //Falta Faturar
                       "and ate.empresa = pos.empresa " +
                       "and ate.revenda = pos.revenda " +
                       "and ate.contato = pos.contato";
                // Parts use the same company/resale rule as services, applied to the OS of each
                // part line.
                if (empresaRevenda != "" && !telaPermissaoEmpresa)
                {
                    if (servicoOrPeca == 0)
                    {
                        SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA") + ")";
                    }
                    else
                    {
                        SQL += " and ATE.CONTATO in (select distinct FMC.CONTATO " +
                                     "from FAT_MOVIMENTO_CAPA FMC " +
                                     "where FMC.EMPRESA = ATE.EMPRESA " +
                                       "and FMC.REVENDA = ATE.REVENDA " +
                                       "and FMC.CONTATO = ATE.CONTATO " +
                                       "and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                    }
                }

                SQL += "  and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
                               "where EMPRESA = OS.EMPRESA " +
                                  "and REVENDA = OS.REVENDA " +
                                  "and CATEGORIA_OS = OS.CATEGORIA_OS " +
                                 "and TIPO_INDUSTRIALIZACAO is null)";

                if (departamentos != "")
                {//filtra por departmamento
                    SQL += "   and ate.departamento in (" + departamentos + ")";
                }

                //mock é pra n trazer nada e meio q zerar
                if (mock)
                {
                    // The 1=0 sits inside the joined subquery, so pec_grupo rows still come back,
                    // each with null sums.
                    SQL += "   and 1=0 ";
                }


                // Parts are matched to pec_grupo by both marca and grupo of the stock item and
                // then grouped by description. Groups of different brands that share a description
                // therefore become one line.
                SQL += "   and ts.empresa = pos.empresa " +
                            "and ts.revenda = pos.revenda " +
                            "and ts.tipo_servico = pos.tipo_servico " +
                            "and ie.empresa = pos.empresa " +
                            "and ie.item_estoque = pos.item_estoque) TMP on (TMP.marca = grp.marca " +
                                                                     "and TMP.grupo = grp.grupo) group by grp.des_grupo";
            }
            else
            {
                //Sql do interbase.
                if (naoSubtrairValFranquiaItens)
                {
                    // The INTERBASE parts SQL reads ofi_peca_os directly as pos, so the discount
                    // expression is rebuilt on pos columns.
                    SQLNFixo = " (coalesce(pos.val_desconto,0) - coalesce(pos.val_desconto_franquia,0)) ";
                }
                else
                {
                    SQLNFixo = "  coalesce(pos.val_desconto,0) ";
                }
                // Here each value is a correlated subquery per pec_grupo row, filtered by its own
                // end date and type letter, in place of one joined subquery with case expressions.
                SQL = "Select grp.des_grupo, " +
                       "(select sum(cast((pos.val_unitario * pos.quantidade) as numeric(12,2)) - " + SQLNFixo + ") " +
                        "from ofi_peca_os pos, ofi_tipo_servico ts, " +
                        "pec_item_estoque ie, ofi_ordem_servico os, ofi_atendimento ate " +
                       "where pos.situacao = 'N' " +
                         "and os.empresa = pos.empresa " +
                         "and os.revenda = pos.revenda " +
                         "and os.nro_os = pos.nro_os " +
                         "and os.dta_fim_externo between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                         "and os.situacao_os <> 7 " + //Falta faturar
                         "and ate.empresa = pos.empresa " +
                         "and ate.revenda = pos.revenda " +
                         "and ate.contato = pos.contato";
                if (empresaRevenda != "" && !telaPermissaoEmpresa)
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "os.EMPRESA", "os.REVENDA") + ")";
                }

                if (departamentos != "")
                {//filtra por departmamento
                    SQL += " and ate.departamento in (" + departamentos + ")";
                }

                SQL += "         and ts.empresa = pos.empresa " +
                         "and ts.revenda = pos.revenda " +
                         "and ts.tipo_servico = pos.tipo_servico " +
                         "and ts.tipo_servico_os = 'E' " +
                         "and ie.empresa = pos.empresa " +
                         "and ie.item_estoque = pos.item_estoque " +
                         "and ie.marca = grp.marca " +
                          " and ie.grupo = grp.grupo) vlr_externo,";

                //seria necessario um dt ent no interno nao filtra
                //por isso se nao considerar vendas internas mostra o zerado
                if (considerarVendasInternas)
                {
                    SQL += "      (select sum(cast((pos.val_unitario * pos.quantidade) as numeric(12,2)) - " + SQLNFixo + ") " +
                        "from ofi_peca_os pos, ofi_tipo_servico ts, " +
                        "pec_item_estoque ie, ofi_ordem_servico os, ofi_atendimento ate " +
                       "where pos.situacao = 'N' " +
                         "and os.empresa = pos.empresa " +
                         "and os.revenda = pos.revenda " +
                         "and os.nro_os = pos.nro_os " +
                         "and os.dta_fim_interno between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                         "and os.situacao_os <> 7 " + //Falta faturar
                         "and ate.empresa = pos.empresa " +
                         "and ate.revenda = pos.revenda " +
                         "and ate.contato = pos.contato";
                    if (empresaRevenda != "" && !telaPermissaoEmpresa)
                    {
                        SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "os.EMPRESA", "os.REVENDA") + ")";
                    }

                    if (departamentos != "")
                    {//filtra por departmamento
                        SQL += " and ate.departamento in (" + departamentos + ")";
                    }
                    SQL += "  and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
                                  "where EMPRESA = OS.EMPRESA " +
                                     "and REVENDA = OS.REVENDA " +
                                     "and CATEGORIA_OS = OS.CATEGORIA_OS " +
                                    "and TIPO_INDUSTRIALIZACAO is null)";
                    SQL += "         and ts.empresa = pos.empresa " +
                             "and ts.revenda = pos.revenda " +
                             "and ts.tipo_servico = pos.tipo_servico " +
                             "and ts.tipo_servico_os = 'I' " +
                             "and ie.empresa = pos.empresa " +
                             "and ie.item_estoque = pos.item_estoque " +
                             "and ie.marca = grp.marca " +
                              " and ie.grupo = grp.grupo) vlr_interno,";
                }
                else
                {
                    SQL += " cast('0' as numeric) vlr_interno,";
                }

                SQL += "      (select sum(cast((pos.val_unitario * pos.quantidade) as numeric(12,2)) - " + SQLNFixo + ") " +
                        "from ofi_peca_os pos, ofi_tipo_servico ts, " +
                        "pec_item_estoque ie, ofi_ordem_servico os, ofi_atendimento ate " +
                       "where pos.situacao = 'N' " +
                         "and os.empresa = pos.empresa " +
                         "and os.revenda = pos.revenda " +
                         "and os.nro_os = pos.nro_os " +
                         "and os.dta_fim_revisao between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                         "and os.situacao_os <> 7 " + //Falta faturar
                         "and ate.empresa = pos.empresa " +
                         "and ate.revenda = pos.revenda " +
                         "and ate.contato = pos.contato";
                if (empresaRevenda != "" && !telaPermissaoEmpresa)
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "os.EMPRESA", "os.REVENDA") + ")";
                }
                if (departamentos != "")
                {//filtra por departmamento
                    SQL += " and ate.departamento in (" + departamentos + ")";
                }
                SQL += "         and ts.empresa = pos.empresa " +
                         "and ts.revenda = pos.revenda " +
                         "and ts.tipo_servico = pos.tipo_servico " +
                         "and ts.tipo_servico_os = 'R' " +
                         "and ie.empresa = pos.empresa " +
                         "and ie.item_estoque = pos.item_estoque " +
                         "and ie.marca = grp.marca " +
                          " and ie.grupo = grp.grupo) vlr_revisao,";

                // As in the other dialect, the GM warranty sum skips the numeric(12,2) cast.
                if (marcaRevenda == "GM")
                {
                    SQL += "      (select sum((pos.val_unitario * pos.quantidade) - " + SQLNFixo + ")";
                }
                else
                {
                    SQL += "      (select sum(cast((pos.val_unitario * pos.quantidade) as numeric(12,2)) - " + SQLNFixo + ")";
                }

                SQL += "         from ofi_peca_os pos, ofi_tipo_servico ts, " +
                        "pec_item_estoque ie, ofi_ordem_servico os, ofi_atendimento ate " +
                       "where pos.situacao = 'N' " +
                         "and os.empresa = pos.empresa " +
                         "and os.revenda = pos.revenda " +
                         "and os.nro_os = pos.nro_os " +
                         "and os.dta_fim_garantia between " + CNPUtils.DataPSql(dataInicio, banco) + " and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                         "and os.situacao_os <> 7 " + //Falta faturar
                         "and ate.empresa = pos.empresa " +
                         "and ate.revenda = pos.revenda " +
                         "and ate.contato = pos.contato";
                if (empresaRevenda != "" && !telaPermissaoEmpresa)
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "os.EMPRESA", "os.REVENDA") + ")";
                }
                if (departamentos != "")
                {//filtra por departmamento
                    SQL += " and ate.departamento in (" + departamentos + ")";
                }
                SQL += "         and ts.empresa = pos.empresa " +
                         "and ts.revenda = pos.revenda " +
                         "and ts.tipo_servico = pos.tipo_servico " +
                         "and ts.tipo_servico_os = 'G' " +
                         "and ie.empresa      = pos.empresa " +
                         "and ie.item_estoque = pos.item_estoque " +
                         "and ie.marca = grp.marca " +
                          " and ie.grupo = grp.grupo) vlr_garantia  " +
                       " , 0 VAL_CUSTO_MEDIO" +
                        "   from pec_grupo grp";
            }

            // The finished parts query is kept aside so that the invoice cost query can be
            // appended to it as the second half of a union all.
            string SQLPeca = SQL;



            SQL = "";
            // Second half of the union: one row per TT.TIPO and PIE.GRUPO, with zero sales and the
            // summed average cost of invoice items. Result column names come from the first
            // select, and because all four value columns here are literal zeros, their order does
            // not matter. These rows give a group that has invoice cost but no OS parts sales a
            // section 2 line, which the cost step further down needs to find.
            SQL = " union all " +
                   " select MAX((select DES_GRUPO " +
                   "              from   PEC_GRUPO " +
                   "              where  PIE.MARCA = MARCA " +
                   "                and  PIE.GRUPO = GRUPO)) DES_GRUPO, " +
                   " 0 VLR_INTERNO,  " +
                   " 0 VLR_EXTERNO,  " +
                   " 0 VLR_REVISAO,  " +
                   " 0 VLR_GARANTIA,  " +
                   "       sum(FMI.VAL_CUSTO_MEDIO) VAL_CUSTO_MEDIO " +
                   "  from FAT_MOVIMENTO_CAPA FMC, " +
                   "        FAT_MOVIMENTO_ITEM FMI, " +
                   "       PEC_ITEM_ESTOQUE PIE, " +
                   "        FAT_TIPO_TRANSACAO TT, " +
                   "       GER_DEPARTAMENTO DPT " +
                   "   where FMC.EMPRESA            = FMI.EMPRESA " +
                   "   and FMC.REVENDA            = FMI.REVENDA " +
                   "   and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
                   "   and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL " +
                   "   and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO " +
                   "   and FMC.CONTADOR           = FMI.CONTADOR " +

                   "   and FMI.EMPRESA            = PIE.EMPRESA " +
                   "   and FMI.ITEM_ESTOQUE       = PIE.ITEM_ESTOQUE " +

                   "   and FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO " +

                   "   and DPT.EMPRESA            = FMC.EMPRESA " +
                   "   and DPT.REVENDA            = FMC.REVENDA " +
                   "   and DPT.DEPARTAMENTO       = FMC.DEPARTAMENTO";

            // With counter sales on, departments identified as 'B' and 'T' count as well as 'O'.
            // This must match the choice in the cost step, so that the same groups get lines.
            if (somarVendasNoBalcao)
            {
                SQL += " and DPT.IDENTIFICACAO in ('O', 'B', 'T')";
            }
            else
            {
                SQL += " and DPT.IDENTIFICACAO = 'O'";
            }

            // Stock items that have a TIPO_INDUSTRIALIZACAO are excluded, just as the OS queries
            // exclude categories that have one.
            SQL += " and PIE.TIPO_INDUSTRIALIZACAO is null";

            // Only invoices with STATUS 'F', transaction type 'S' with subtype 'N' or 'I', and
            // DTA_ENTRADA_SAIDA in the period contribute cost.
            SQL += "   and FMC.STATUS             = 'F' " +
                      "and TT.TIPO                = 'S' " +
                      "and TT.SUBTIPO_TRANSACAO in ('N', 'I') " +
                      "and FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, banco) + " " +
                       "and " + CNPUtils.DataPSql(dataFim, banco) + "";
            // Invoice cost is restricted by the invoice's own company and resale, since no OS is
            // involved here.
            if (empresaRevenda != "" && !telaPermissaoEmpresa)
            {
                if (servicoOrPeca == 0)
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ")";
                }
                else
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }
            // Here the department is the invoice's FMC.DEPARTAMENTO, reached through DPT. The OS
            // queries filter on the attendance department instead.
            if (departamentos != "")
            {//filtra por departmamento
                SQL += " and DPT.DEPARTAMENTO in (" + departamentos + ")";
            }

            // When internal sales are off, invoices tied to an OS of type 'I' are dropped. The
            // explicit is null test keeps invoices with no TIPO_OS, which the <> comparison alone
            // would reject.
            if (!considerarVendasInternas)
            {
                SQL += " and (FMC.TIPO_OS <> 'I' or fmc.tipo_os is null)";
            }

            if (mock)
            {
                SQL += " and 1=0 ";
            }
            // The order by 1 applies to the whole union and sorts all rows by group description.
            SQL += " group by TT.TIPO, PIE.GRUPO order by 1";

            // SQLPeca now holds both halves, and the combined text runs as one statement.
            SQLPeca += SQL;
            SQL = SQLPeca;


            // DSAux is reused because the service rows have already been copied into dtRetorno.
            DSAux = Conexao.GetInstance().GetData(SQL);

            foreach (DataRow DR in DSAux.Tables[0].Rows)
            {
                // A row counts when any sales value or the invoice cost is above zero. This is
                // what lets cost-only rows from the union create or reach a line.
                if (DR["VLR_EXTERNO"].ToString().ToFloat() > 0
                 || DR["VLR_INTERNO"].ToString().ToFloat() > 0
                 || DR["VLR_REVISAO"].ToString().ToFloat() > 0
                 || DR["VLR_GARANTIA"].ToString().ToFloat() > 0
                 || DR["VAL_CUSTO_MEDIO"].ToString().ToFloat() > 0)
                {
                    // Section 2 lines are keyed by description. A group reaches this point more
                    // than once when both halves of the union return it, and each later row adds
                    // onto the line the first one created.
                    DataRow DRTemp = dtRetorno.Rows.Find(new object[] { 2, DR["DES_GRUPO"].ToString() });
                    if (DRTemp != null)
                    {
                        DRTemp["CATEGORIA"] = DR["DES_GRUPO"].ToString();
                        // Merging adds the new amounts to the stored ones and to VLR_TOTAL. For
                        // example, a line with VLR_EXTERNO 300 and VLR_TOTAL 300 that meets a
                        // cost-only row stays at 300 and 300, while a row with 50 external brings
                        // it to 350 and 350.
                        DRTemp["VLR_EXTERNO"] = DRTemp["VLR_EXTERNO"].ToString().ToFloat() + DR["VLR_EXTERNO"].ToString().ToFloat();
                        DRTemp["VLR_INTERNO"] = DRTemp["VLR_INTERNO"].ToString().ToFloat() + DR["VLR_INTERNO"].ToString().ToFloat();
                        DRTemp["VLR_REVISAO"] = DRTemp["VLR_REVISAO"].ToString().ToFloat() + DR["VLR_REVISAO"].ToString().ToFloat();
                        if (marcaRevenda == "GM")
                        {
                            DRTemp["VLR_GARANTIA"] = DRTemp["VLR_GARANTIA"].ToString().ToFloat() + (DR["VLR_GARANTIA"].ToString().ToDouble()).Trunca(2);
                            DRTemp["VLR_TOTAL"] = DRTemp["VLR_TOTAL"].ToString().ToFloat() +
                                                  DR["VLR_EXTERNO"].ToString().ToFloat() +
                                                  DR["VLR_INTERNO"].ToString().ToFloat() +
                                                  DR["VLR_REVISAO"].ToString().ToFloat() +
                                                 (DR["VLR_GARANTIA"].ToString().ToDouble()).Trunca(2);
                        }
                        else
                        {
                            DRTemp["VLR_GARANTIA"] = DRTemp["VLR_GARANTIA"].ToString().ToFloat() + DR["VLR_GARANTIA"].ToString().ToFloat();
                            DRTemp["VLR_TOTAL"] = DRTemp["VLR_TOTAL"].ToString().ToFloat() +
                                                       DR["VLR_EXTERNO"].ToString().ToFloat() +
                                                       DR["VLR_INTERNO"].ToString().ToFloat() +
                                                       DR["VLR_REVISAO"].ToString().ToFloat() +
                                                       DR["VLR_GARANTIA"].ToString().ToFloat();
                        }
                    }
                    else
                    {
                        // A new section 2 line. CUSTO_TOTAL and VLR_PECAS are not set here; they
                        // are filled, if at all, by the counter, cost and returns steps.
                        DRTemp = dtRetorno.NewRow();
                        DRTemp["_ORDEMLINHA"] = "2 - PEÇAS";
                        DRTemp["ORDEM"] = 2;
                        DRTemp["CATEGORIA"] = DR["DES_GRUPO"].ToString();
                        DRTemp["VLR_EXTERNO"] = DR["VLR_EXTERNO"].ToString().ToFloat();
                        DRTemp["VLR_INTERNO"] = DR["VLR_INTERNO"].ToString().ToFloat();
                        DRTemp["VLR_REVISAO"] = DR["VLR_REVISAO"].ToString().ToFloat();
                        if (marcaRevenda == "GM")
                        {
                            DRTemp["VLR_GARANTIA"] = (DR["VLR_GARANTIA"].ToString().ToDouble()).Trunca(2);
                            DRTemp["VLR_TOTAL"] = DR["VLR_EXTERNO"].ToString().ToFloat() +
                                                  DR["VLR_INTERNO"].ToString().ToFloat() +
                                                  DR["VLR_REVISAO"].ToString().ToFloat() +
                                                 (DR["VLR_GARANTIA"].ToString().ToDouble()).Trunca(2);
                        }
                        else
                        {
                            DRTemp["VLR_GARANTIA"] = DR["VLR_GARANTIA"].ToString().ToFloat();
                            DRTemp["VLR_TOTAL"] = DR["VLR_EXTERNO"].ToString().ToFloat() +
                                                 DR["VLR_INTERNO"].ToString().ToFloat() +
                                                 DR["VLR_REVISAO"].ToString().ToFloat() +
                                                 DR["VLR_GARANTIA"].ToString().ToFloat();
                        }

                        dtRetorno.Rows.Add(DRTemp);
                    }
                }
            }


            //Obtém o valor de vendas no balcao
            if (somarVendasNoBalcao)
            {
                // Counter sales are fetched per group, including return transactions (TIPO 'E'
                // with subtype 'D'), and are later added to or subtracted from section 2 lines.
                // Oracle joins GER_DEPARTAMENTO and groups the rows. The other dialect reads
                // IDENTIFICACAO through a scalar subquery and returns one row per invoice item.
                if (banco == "ORACLE")
                {
                    SQL = "select  MAX((select DES_GRUPO " +
                                        "from   PEC_GRUPO " +
                                      "where  PIE.MARCA = MARCA " +
                                      "and    PIE.GRUPO = GRUPO)) DES_GRUPO, " +
                           "PIE.GRUPO, " +
                           "FMC.DTA_ENTRADA_SAIDA, " +
                           "TT.TIPO, " +
                           "DPT.IDENTIFICACAO, " +
                           "sum (FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0)) VALOR_VENDA, " +
                          "sum (FMI.VAL_FRETE) VAL_FRETE " +
                     "from FAT_MOVIMENTO_ITEM FMI, " +
                           "FAT_MOVIMENTO_CAPA FMC, " +
                              "PEC_ITEM_ESTOQUE PIE, " +
                           "FAT_TIPO_TRANSACAO TT, " +
                          "GER_DEPARTAMENTO DPT " +
                       "where FMC.EMPRESA            = FMI.EMPRESA " +
                       "and FMC.REVENDA            = FMI.REVENDA " +
                       "and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
                      "and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL " +
                      "and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO " +
                       "and FMC.CONTADOR           = FMI.CONTADOR " +
                      "and FMI.EMPRESA            = PIE.EMPRESA " +
                        "and FMI.ITEM_ESTOQUE       = PIE.ITEM_ESTOQUE " +
                         "and FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO " +
                       "and DPT.EMPRESA = FMC.EMPRESA " +
                       "and DPT.REVENDA = FMC.REVENDA " +
                       "and DPT.DEPARTAMENTO = FMC.DEPARTAMENTO " +
                       "and FMC.STATUS             = 'F' " +
                     "and ((TT.TIPO              = 'S' " +
                          "and TT.SUBTIPO_TRANSACAO in ('N','I')) " +
                      "or  (TT.TIPO = 'E' " +
                          "and TT.SUBTIPO_TRANSACAO   = 'D')) " +

                   "and FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, banco) + " " +
                       "and " + CNPUtils.DataPSql(dataFim, banco) + "";
                    if (empresaRevenda != "" && !telaPermissaoEmpresa)
                    {
                        if (servicoOrPeca == 0)
                        {
                            SQL += " and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + "";
                        }
                        else
                        {
                            SQL += " and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + "";
                        }
                    }

                    SQL += " and PIE.TIPO_INDUSTRIALIZACAO is null";

                    if (mock)
                    {
                        SQL += " and 1=0 ";
                    }
                    // Grouping by group, date, transaction type and identification keeps returns
                    // and each department kind in separate rows. The sign and the 'B'/'T' filter
                    // can then be applied row by row.
                    SQL += "   group by PIE.GRUPO, FMC.DTA_ENTRADA_SAIDA, " +
                                "TT.TIPO, DPT.IDENTIFICACAO";
                }

                else
                {
                    SQL = "select (select DES_GRUPO " +
                                    "  from   PEC_GRUPO " +
                                "  where  PIE.MARCA = MARCA " +
                                   " and  PIE.GRUPO = GRUPO) DES_GRUPO, " +
                           "PIE.GRUPO,  " +
                          " FMC.DTA_ENTRADA_SAIDA, " +
                           "TT.TIPO, " +
                           "(SELECT IDENTIFICACAO FROM GER_DEPARTAMENTO DPT " +
                        " WHERE  DPT.EMPRESA = FMC.EMPRESA " +
                        " AND    DPT.REVENDA = FMC.REVENDA " +
                        " AND    DPT.DEPARTAMENTO = FMC.DEPARTAMENTO) IDENTIFICACAO, " +
                           "FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0) VALOR_VENDA, " +
                          "coalesce(FMI.VAL_FRETE,0) VAL_FRETE " +
                      "from FAT_MOVIMENTO_ITEM FMI, " +
                           "FAT_MOVIMENTO_CAPA FMC, " +
                          "PEC_ITEM_ESTOQUE PIE,  " +
                            "FAT_TIPO_TRANSACAO TT " +
                       "where FMC.EMPRESA            = FMI.EMPRESA " +
                       "and FMC.REVENDA            = FMI.REVENDA " +
                       "and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
                      "and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL " +
                      "and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO " +
                       "and FMC.CONTADOR           = FMI.CONTADOR " +
                      "and FMI.EMPRESA            = PIE.EMPRESA " +
                        "and FMI.ITEM_ESTOQUE       = PIE.ITEM_ESTOQUE " +
                       "and FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO " +
                       "and FMC.STATUS             = 'F' " +
                     "and ((TT.TIPO              = 'S' " +
                                          "and TT.SUBTIPO_TRANSACAO in ('N','I')) " +
                              "or  (TT.TIPO = 'E' " +
                                   "and TT.SUBTIPO_TRANSACAO   = 'D')) " +
                      "and FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, banco) + " " +
                       "and " + CNPUtils.DataPSql(dataFim, banco) + "";

                    SQL += " and PIE.TIPO_INDUSTRIALIZACAO is null";

                    if (empresaRevenda != "" && !telaPermissaoEmpresa)
                    {
                        if (servicoOrPeca == 0)
                        {
                            SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ")";
                        }
                        else
                        {
                            SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                        }
                    }

                    // mock makes this query return nothing, so no counter amounts are applied.
                    if (mock)
                    {
                        SQL += " and 1=0 ";
                    }
                }

                // Department filtering happens in memory: DataTable.Select keeps only rows
                // identified as 'B' or 'T', so rows identified as 'O' that the query returns are
                // discarded here.
                DataRow[] balcao = Conexao.GetInstance().GetData(SQL).Tables[0].Select("(IDENTIFICACAO = 'B') or (IDENTIFICACAO = 'T')");

                foreach (DataRow DR in balcao)
                {
                    // Counter amounts go only to VLR_PECAS and VLR_TOTAL, never to the external,
                    // internal, revision or warranty columns.
                    DRAux = dtRetorno.Rows.Find(new object[] { 2, DR["DES_GRUPO"].ToString() });
                    if (DRAux != null)
                    {
                        // Rows with TIPO 'E' are returns and are subtracted; any other row is
                        // added. The amount is VALOR_VENDA plus VAL_FRETE. Example: a sale of 120
                        // with freight 10 opens a line at VLR_PECAS 130 and VLR_TOTAL 130, and a
                        // later return of 50 with freight 0 brings both to 80.
                        if (DR["TIPO"].ToString() == "E")
                        {
                            DRAux["VLR_PECAS"] = DRAux["VLR_PECAS"].ToString().ToFloat() -
                                (DR["VALOR_VENDA"].ToString().ToFloat() +
                                DR["VAL_FRETE"].ToString().ToFloat());
                            DRAux["VLR_TOTAL"] = DRAux["VLR_TOTAL"].ToString().ToFloat() - (
                                (DR["VALOR_VENDA"].ToString().ToFloat() +
                                DR["VAL_FRETE"].ToString().ToFloat()));
                        }
                        else
                        {
                            DRAux["VLR_PECAS"] = DRAux["VLR_PECAS"].ToString().ToFloat() +
                                 (DR["VALOR_VENDA"].ToString().ToFloat() +
                                 DR["VAL_FRETE"].ToString().ToFloat());
                            DRAux["VLR_TOTAL"] = DRAux["VLR_TOTAL"].ToString().ToFloat() +
                                 (DR["VALOR_VENDA"].ToString().ToFloat() +
                                 DR["VAL_FRETE"].ToString().ToFloat());
                        }
                    }
                    else
                    {
                        // A group sold only at the counter gets its own section 2 line. If that
                        // group's first row is a return, the line starts negative, for example at
                        // -50.
                        DRAux = dtRetorno.NewRow();
                        DRAux["_ORDEMLINHA"] = "2 - PEÇAS";
                        DRAux["ORDEM"] = 2;
                        DRAux["CATEGORIA"] = DR["DES_GRUPO"].ToString();
                        if (DR["TIPO"].ToString() == "E")
                        {
                            DRAux["VLR_PECAS"] = -1 * ((DR["VALOR_VENDA"].ToString().ToFloat() +
                                 DR["VAL_FRETE"].ToString().ToFloat()));
                            DRAux["VLR_TOTAL"] = -1 * ((DR["VALOR_VENDA"].ToString().ToFloat() +
                                 DR["VAL_FRETE"].ToString().ToFloat()));
                        }
                        else
                        {
                            DRAux["VLR_PECAS"] = (DR["VALOR_VENDA"].ToString().ToFloat() +
                                DR["VAL_FRETE"].ToString().ToFloat());
                            DRAux["VLR_TOTAL"] = (DR["VALOR_VENDA"].ToString().ToFloat() +
                                DR["VAL_FRETE"].ToString().ToFloat());
                        }

                        dtRetorno.Rows.Add(DRAux);
                    }
                }
            }

            //Obtém o valor de Custo de Vendas de peças
            SQL = "select MAX((select DES_GRUPO " +
                             "  from   PEC_GRUPO " +
                             "  where  PIE.MARCA = MARCA " +
                             "  and  PIE.GRUPO = GRUPO)) DES_GRUPO, " +
                    "       sum(FMI.VAL_CUSTO_MEDIO) VAL_CUSTO_MEDIO" +
                    "  from FAT_MOVIMENTO_CAPA FMC, " +
                    "        FAT_MOVIMENTO_ITEM FMI, " +
                    "       PEC_ITEM_ESTOQUE PIE, " +
                    "        FAT_TIPO_TRANSACAO TT, " +
                    "       GER_DEPARTAMENTO DPT  " +
                    " where FMC.EMPRESA            = FMI.EMPRESA " +
                    "   and FMC.REVENDA            = FMI.REVENDA " +
                    "   and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
                    "   and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL " +
                    "   and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO " +
                    "   and FMC.CONTADOR           = FMI.CONTADOR " +

                    "   and FMI.EMPRESA            = PIE.EMPRESA " +
                    "   and FMI.ITEM_ESTOQUE       = PIE.ITEM_ESTOQUE " +
                    "   and FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO " +
                    "   and DPT.EMPRESA            = FMC.EMPRESA " +
                    "   and DPT.REVENDA            = FMC.REVENDA " +
                    "   and DPT.DEPARTAMENTO       = FMC.DEPARTAMENTO ";
            // Parts cost step: sums VAL_CUSTO_MEDIO per TT.TIPO and PIE.GRUPO. It uses the same
            // department identification, status, transaction and period rules as the cost half of
            // the union above.
            if (somarVendasNoBalcao)
            {
                SQL += "   and DPT.IDENTIFICACAO in ('O', 'B', 'T')";
            }
            else
            {
                SQL += "   and DPT.IDENTIFICACAO = 'O'";
            }
            SQL += "   and FMC.STATUS             = 'F' " +
                      "and TT.TIPO                = 'S' " +
                      "and TT.SUBTIPO_TRANSACAO in ('N','I') " +
                      "and FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, banco) + " " +
                       "and " + CNPUtils.DataPSql(dataFim, banco) + "";
            if (empresaRevenda != "" && !telaPermissaoEmpresa)
            {
                if (servicoOrPeca == 0)
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + ")";
                }
                else
                {
                    SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }
            SQL += " and FMC.TIPO_INDUSTRIALIZACAO is null";

            if (departamentos != "")
            {//filtra por departmamento
                SQL += " and DPT.DEPARTAMENTO in (" + departamentos + ")";
            }

            // This is the same internal-OS exclusion as in the cost half of the union, so cost is
            // taken from the same invoices.
            if (!considerarVendasInternas)
            {
                SQL += " and (FMC.TIPO_OS <> 'I' or fmc.tipo_os is null)";
            }

            // With mock, no cost rows return and CUSTO_TOTAL stays as the earlier steps left it.
            if (mock)
            {
                SQL += " and 1=0 ";
            }
            // Grouping by PIE.GRUPO without marca means groups of different brands with the same
            // code share one row. That row is named by the highest DES_GRUPO that MAX finds.
            SQL += " group by TT.TIPO, PIE.GRUPO";

            DSAux = Conexao.GetInstance().GetData(SQL);

            foreach (DataRow DR in DSAux.Tables[0].Rows)
            {
                // Cost is added only to section 2 lines that already exist, and a group without a
                // line is skipped. The union above creates lines for cost-only groups for this
                // reason.
                DataRow DRTemp = dtRetorno.Rows.Find(new object[] { 2, DR["DES_GRUPO"].ToString() });
                if (DRTemp != null)
                {
                    DRTemp["CUSTO_TOTAL"] = DRTemp["CUSTO_TOTAL"].ToString().ToFloat() + DR["VAL_CUSTO_MEDIO"].ToString().ToFloat();
                }
            }


            //Obtém o valor de devolução de vendas de peças
            string pecaTransacaoNaoMovimenta = Conexao.GetInstance().GetData("select TRANSACOES_NAO_MOVIMENTA from PEC_PARAMETRO " +
             " where EMPRESA = " + empresa + " " +
               "and REVENDA = " + revenda + "").Tables[0].Rows[0]["TRANSACOES_NAO_MOVIMENTA"].ToString();


            // Part returns total: one sum of item value minus discount plus freight, and one sum
            // of average cost, over invoices of type 'E' with subtype 'D'. The
            // FATOPERACAO_ORIGINAL test keeps a return only when its original operation is the
            // highest FATOPERACAO for that company and resale among movements of the contact found
            // on the original operation. That inner select distinct must yield a single contact.
            // pecaTransacaoNaoMovimenta comes from PEC_PARAMETRO for this company and resale, and
            // that row must exist.
            SQL = "select sum(FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO,0) + coalesce(FMI.VAL_FRETE,0)) VALOR_VENDA,  " +
                     "  sum(FMI.VAL_CUSTO_MEDIO) VALOR_CUSTO" +
                    "  from FAT_MOVIMENTO_ITEM FMI, " +
                    "        FAT_MOVIMENTO_CAPA FMC, " +
                    "        FAT_TIPO_TRANSACAO TT,  " +
                    "       GER_DEPARTAMENTO DPT   " +
                    "  where FMC.EMPRESA            = FMI.EMPRESA " +
                    "   and FMC.REVENDA            = FMI.REVENDA " +
                    "   and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL " +
                    "   and FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL " +
                    "   and FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO " +
                    "   and FMC.CONTADOR           = FMI.CONTADOR " +
                    "   and FMC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO " +
                    "   and FMC.EMPRESA            = DPT.EMPRESA " +
                    "   and FMC.REVENDA            = DPT.REVENDA " +
                    "   and FMC.DEPARTAMENTO       = DPT.DEPARTAMENTO " +
                    "   and FMC.STATUS             = 'F' " +
                    "   and TT.TIPO                = 'E' " +
                    "   and TT.SUBTIPO_TRANSACAO   = 'D' " +
                    "   and DPT.IDENTIFICACAO      = 'O' " + //Devolução é somente da loja!!!
                    "   and FMC.FATOPERACAO_ORIGINAL = (select max(FMC1.FATOPERACAO) " +
                                                        "from FAT_MOVIMENTO_CAPA FMC1 " +
                                                       "where FMC1.EMPRESA = FMC.EMPRESA " +
                                                         "and FMC1.REVENDA = FMC.REVENDA " +
                                                         "and FMC1.CONTATO = (select distinct FMC2.CONTATO " +
                                                                               "from FAT_MOVIMENTO_CAPA FMC2 " +
                                                                              "where FMC2.EMPRESA = FMC.EMPRESA " +
                                                                                "and FMC2.REVENDA = FMC.REVENDA " +
                                                                                "and FMC2.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL))" +
                    "   and FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(dataInicio, banco) + " " +
                    "   and " + CNPUtils.DataPSql(dataFim, banco) + "";
            // Returns are filtered on the invoice department, fmc.departamento; DPT is joined only
            // to test the 'O' identification.
            if (departamentos != "")
            {//filtra por departmamento
                SQL += " and fmc.departamento in (" + departamentos + ")";
            }
            if (empresaRevenda != "" && !telaPermissaoEmpresa)
            {
                if (servicoOrPeca == 0)
                {
                    SQL += " and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA") + "";
                }
                else
                {
                    SQL += " and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + "";
                }
            }

                // When PEC_PARAMETRO lists transactions, selPecaPaiModulo.SeparaCodigos turns the
                // stored text into the NOT IN list. An empty value adds no exclusion.
                if (pecaTransacaoNaoMovimenta != "")
                {
                    SQL += " and FMC.TIPO_TRANSACAO NOT IN (" + selPecaPaiModulo.SeparaCodigos(pecaTransacaoNaoMovimenta, "FORNECEDOR") + ") ";
                }

                // When internal sales are off, returns tied to an OS of type 'I' are dropped, the
                // same as for sales and cost.
                if (!considerarVendasInternas)
                {
                    SQL += " and (fmc.tipo_os <> 'I' or fmc.tipo_os is null)";
                }

                if (mock)
                {
                    SQL += " and 1=0 ";
                }

                // The query uses sum without group by, so it always returns exactly one row, even
                // when nothing matched or mock added 1=0. One returns line is therefore always
                // appended.
                DSAux = Conexao.GetInstance().GetData(SQL);

                foreach (DataRow DR in DSAux.Tables[0].Rows)
                {
                    DataRow DRTemp = dtRetorno.NewRow();
                    // When subtrairDevolLinhaTotPecas is set, the returns line goes into section 2
                    // alongside the groups; otherwise it forms section 3 on its own.
                    if (subtrairDevolLinhaTotPecas)
                    {
                        DRTemp["_ORDEMLINHA"] = "2 - PEÇAS";
                        DRTemp["ORDEM"] = 2;
                    }
                    else
                    {
                        DRTemp["_ORDEMLINHA"] = "3 - DEVOL. DE PEÇAS";
                        DRTemp["ORDEM"] = 3;
                    }
                    DRTemp["CATEGORIA"] = "DEVOLUÇÕES DE PEÇAS (-)";
                    DRTemp["VLR_EXTERNO"] = 0;
                    DRTemp["VLR_INTERNO"] = 0;
                    DRTemp["VLR_REVISAO"] = 0;
                    // Returns are stored as negative values. For example, VALOR_VENDA 250 and
                    // VALOR_CUSTO 180 give VLR_PECAS and VLR_TOTAL of -250 and CUSTO_TOTAL of
                    // -180, so adding up a section nets them out.
                    DRTemp["VLR_PECAS"] = DR["VALOR_VENDA"].ToString().ToFloat() * -1;
                    DRTemp["VLR_GARANTIA"] = 0;
                    DRTemp["VLR_TOTAL"] = DR["VALOR_VENDA"].ToString().ToFloat() * -1;
                    DRTemp["CUSTO_TOTAL"] = DR["VALOR_CUSTO"].ToString().ToFloat() * -1;

                    dtRetorno.Rows.Add(DRTemp);
                }


                // The franchise line is built only when the item queries used
                // coalesce(val_desconto,0) alone, that is, when naoSubtrairValFranquiaItens is
                // false.
                if (!naoSubtrairValFranquiaItens)
                {
                    //Obtém o valor da franquia
                    SQL = "select sum(coalesce(os.val_franquia,0) - coalesce(os.desconto_franquia, 0)) val_franquia " +
                        "from ofi_ordem_servico os, ofi_atendimento ate " +
                      "where os.situacao_franquia = 9 " +
                        "and os.dta_fim_franquia between " + CNPUtils.DataPSql(dataInicio, banco) + " " +
                        "and " + CNPUtils.DataPSql(dataFim, banco) + " " +
                        "and ate.empresa = os.empresa " +
                        "and ate.revenda = os.revenda " +
                        "and ate.contato = os.contato";
                    // The company/resale and department filters mirror the service query and work
                    // through the OS and its attendance contact.
                    if (empresaRevenda != "" && !telaPermissaoEmpresa)
                    {
                        if (servicoOrPeca == 0)
                        {
                            SQL += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "OS.EMPRESA", "OS.REVENDA") + ")";
                        }
                        else
                        {
                            SQL += " and ATE.CONTATO in (select distinct FMC.CONTATO " +
                                         "from FAT_MOVIMENTO_CAPA FMC " +
                                         "where FMC.EMPRESA = ATE.EMPRESA " +
                                           "and FMC.REVENDA = ATE.REVENDA " +
                                           "and FMC.CONTATO = ATE.CONTATO " +
                                           "and " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                        }
                    }
                    if (departamentos != "")
                    {//filtra por departmamento
                        SQL += " and ate.departamento in (" + departamentos + ")";
                    }

                    //mock é pra n trazer nada e meio q zerar
                    if (mock)
                    {
                        SQL += " and 1=0 ";
                    }

                    // A sum without group by always yields one row, so Rows[0] is present even
                    // when there are no franchises or mock is set.
                    DataRow dr = Conexao.GetInstance().GetData(SQL).Tables[0].Rows[0];
                    if (dr != null)
                    {
                        DataRow DRTemp = dtRetorno.NewRow();
                        DRTemp["_ORDEMLINHA"] = "5 - FRANQUIA";
                        DRTemp["ORDEM"] = 5;
                        DRTemp["CATEGORIA"] = "FRANQUIA";
                        // ORDEM 5 line: the franchise value minus its discount, over OS with
                        // situacao_franquia 9 whose franchise ended in the period. For one OS with
                        // 1000 and 200, both VLR_EXTERNO and VLR_TOTAL get 800.
                        DRTemp["VLR_EXTERNO"] = dr["VAL_FRANQUIA"].ToString().ToFloat();
                        DRTemp["VLR_INTERNO"] = 0;
                        DRTemp["VLR_REVISAO"] = 0;
                        DRTemp["VLR_GARANTIA"] = 0;
                        DRTemp["VLR_TOTAL"] = dr["VAL_FRANQUIA"].ToString().ToFloat();
                        DRTemp["CUSTO_TOTAL"] = 0;

                        // The franchise line has CUSTO_TOTAL 0 and leaves VLR_PECAS unset.
                        dtRetorno.Rows.Add(DRTemp);
                    }
                }

            // dtRetorno holds rows in insertion order: service categories, parts groups,
            // counter-only groups, returns, then franchise. The section of each row is carried by
            // ORDEM and _ORDEMLINHA.
            var mapper = new DataTableMapper<OficinaVendasDetalhadoModel>();

            return mapper.DataTableToClass(dtRetorno);
        }
    }
}
