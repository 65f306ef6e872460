/*
 * Lists service records from PEC_PECA_BALCAO whose SITUACAO is not 'F', in two forms: one summed
 * row per record, or every item row of one chosen record. Both public query methods get their SQL
 * from RetornaSQLAtendimento. That method builds a grouped query and an item query with the same
 * filters, then returns one of them. The filters are the contact date range, the
 * company/dealership text and the user's saved defaults, which are loaded under the route key.
 * ListaInSql turns the saved department list into a SQL IN list. The items method runs its query
 * for the whole period and then drops, in memory, the rows of other records.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace MelveLin.Gerencial.Modulos.Pecas
{
    public class PecasAtendimentosAbertosModulo
    {
        /// <summary>
        /// Key under which GerDefault stores and loads this user's saved filter defaults.
        /// </summary>
        public const string rota = "ConsultaGerencial/Pecas/AtendimentosAbertos";

        /// <summary>
        /// Chooses which of the two SQL strings RetornaSQLAtendimento returns.
        /// </summary>
        public enum PecasAtendimentosAbertosTipo
        {
            Atendimentos,
            Itens
        }

        /// <summary>
        /// Returns one row per EMPRESA, REVENDA and ATENDE_BALCAO with the summed VAL_TOTAL. A null
        /// result from the mapper becomes an empty list. With mock set and no rows, the list gets
        /// one default-constructed model, so the caller always receives at least one element.
        /// </summary>
        public List<PecasAtendimentosAbertosModel> ConsultaPecasAtendimentosAbertos(GerencialConsultaModel filtroGer, bool mock = false)
        {
            var sql = RetornaSQLAtendimento(filtroGer, PecasAtendimentosAbertosTipo.Atendimentos);
            var dt = Conexao.GetInstance().GetData(sql).Tables[0];
            var atendimentos = new DataTableMapper<PecasAtendimentosAbertosModel>().DataTableToClass(dt);
            if (atendimentos == null)
            {
                atendimentos = new List<PecasAtendimentosAbertosModel>();
            }
            if (mock && atendimentos.Count == 0)
            {
                atendimentos.Add(new PecasAtendimentosAbertosModel());
            }
            return atendimentos;
        }

        /// <summary>
        /// The item query brings every matching item of the period. The loop then marks as deleted
        /// each row whose EMPRESA, REVENDA or ATENDE_BALCAO differs from the record requested in
        /// filtroGer. The mapper receives the table with those rows in deleted state.
        /// </summary>
        public List<PecasAtendimentosAbertosAnaliticoModel> ConsultaPecasAtendimentosAbertosItens(ConsultaPecasAtendimentosAbertosItensModel filtroGer)
        {
            var sql = RetornaSQLAtendimento(filtroGer, PecasAtendimentosAbertosTipo.Itens);
            DataTable dt = Conexao.GetInstance().GetData(sql).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["EMPRESA"].ToString().ToInt() != filtroGer.empresa || dr["REVENDA"].ToString().ToInt() != filtroGer.revenda
                                                                          || dr["ATENDE_BALCAO"].ToString().ToInt() != filtroGer.atendeBalcao)
                {
                    dr.Delete();
                }
            }

            return new DataTableMapper<PecasAtendimentosAbertosAnaliticoModel>().DataTableToClass(dt);
        }

        /// <summary>
        /// Always builds both queries with identical WHERE filters, so a filter change must be made
        /// in both. A tipo outside the two enum values gives an empty string.
        /// </summary>
        public string RetornaSQLAtendimento(GerencialConsultaModel filtroGer, PecasAtendimentosAbertosTipo tipo)
        {
            // Obtendo Parâmetros
            var dataInicio = filtroGer.dataInicio;
            var dataFim = filtroGer.dataFim;

            // Empresa
            var empresaRevenda = filtroGer.empresaRevenda;
            // empresaAusente is true only for the empty string.
            var empresaAusente = empresaRevenda == "";

            // Parâmetros do Relatório
            var filtroUser = new GerDefault().ObterDefault<FiltrosPecasAtendimentosAbertos>(filtroGer.codigoFilial, rota, filtroGer.codigoUsuario);
            // When the user has no saved defaults, a fresh filter object supplies its default
            // values.
            if (filtroUser == null) filtroUser = new FiltrosPecasAtendimentosAbertos();
            var considerarRevenda = filtroUser.ConsiderarRevenda;
            var departamentos = filtroUser.Departamentos;

            var bancoDados = Conexao.BancoDados();

            // The range end is dataFim plus 23:59, so contacts on the last day count up to
            // 23:59:00. For example, a dataFim of 10/05 00:00 gives an end of 10/05 23:59. The
            // WHERE on CCO.DTA_CONTATO also drops records with no matching contact, because a NULL
            // date never satisfies BETWEEN.
            var sqlAtendimentos = " SELECT cast('' as varchar(20)) \"_ORDEMLINHA\", " +
            "        PPB.EMPRESA, " +
            "        PPB.REVENDA, " +
            "        PPB.ATENDE_BALCAO CONTATO, " +
            "        PPB.ATENDE_BALCAO CONTATO_ORD, " +
            "        PPB.ATENDE_BALCAO, " +
            "        CLI.NOME CLIENTE, " +
            "        CLI.NOME CLIENTE_ORD, " +
            "        USU.NOME NOME_VENDEDOR, " +
            "        USU.NOME NOME_VENDEDOR_ORD, " +
            "        CCO.DTA_CONTATO DTA_ABERTURA, " +
            "        USU.USUARIO, " +
            "        SUM(PPB.VAL_TOTAL) VALOR " +
            "   FROM PEC_PECA_BALCAO PPB " +
            "   LEFT OUTER JOIN GER_USUARIO USU ON (PPB.USUARIO = USU.USUARIO) " +
            "   LEFT OUTER JOIN CAC_CONTATO CCO ON (PPB.EMPRESA = CCO.EMPRESA) AND (PPB.REVENDA = CCO.REVENDA) AND (PPB.ATENDE_BALCAO = CCO.CONTATO) " +
            "   LEFT OUTER JOIN FAT_CLIENTE CLI ON (CCO.CLIENTE = CLI.CLIENTE) " +
            "  WHERE PPB.SITUACAO <> 'F' " +
            "    AND CCO.DTA_CONTATO BETWEEN " + CNPUtils.DataHoraPSql(dataInicio, bancoDados) +
            "   AND " + CNPUtils.DataHoraPSql(dataFim.AddHours(23).AddMinutes(59), bancoDados);
            if (empresaRevenda != "" && !empresaAusente)
            {
                sqlAtendimentos += " and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "PPB.EMPRESA", "PPB.REVENDA") + ")";
                // A nonzero considerarRevenda keeps only records whose PPB.USUARIO has a default
                // (PADRAO = 'S') GER_USUARIO_REVENDA row within the same company/dealership
                // filter.
                if (considerarRevenda != 0)
                {
                    sqlAtendimentos += " and PPB.USUARIO = (select USUARIO " +
            "                     from   GER_USUARIO_REVENDA GUR " +
            "                     where  GUR.PADRAO = 'S' and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "GUR.EMPRESA", "GUR.REVENDA") + ")" +
            "                      and    GUR.USUARIO = PPB.USUARIO )";
                }
            }
            if (departamentos != "")
            {
                sqlAtendimentos += " AND CCO.DEPARTAMENTO in (" + ListaInSql(departamentos) + ")";
            }

            // The GROUP BY repeats every non-aggregated column of the SELECT, so adding a column
            // to the select also requires adding it here.
            sqlAtendimentos +=
          " GROUP BY PPB.EMPRESA, PPB.REVENDA, PPB.ATENDE_BALCAO, USU.USUARIO, USU.NOME, CCO.DTA_CONTATO, CLI.NOME " +
          " ORDER BY PPB.EMPRESA, PPB.REVENDA, PPB.ATENDE_BALCAO ";


            // PEC_ITEM_RELACAO maps the public item code to the stock item that supplies its
            // description. PCT_DESC is the discount over the gross value times 100, to two
            // decimals: a discount of 15 on 2 units at 50 gives 15.00. It is 0 when the price or
            // quantity is not positive, which avoids dividing by zero.
            var sqlItens = "SELECT PPB.*,CCO.CONTATO, PIE.ITEM_ESTOQUE_PUB,PIE.DES_ITEM_ESTOQUE, PIE.GRUPO_DESCONTO, " +
                "      CASE WHEN PPB.VAL_UNITARIO > 0 AND PPB.QUANTIDADE > 0 " +
                "        THEN CAST((PPB.VAL_DESCONTO / (PPB.VAL_UNITARIO * PPB.QUANTIDADE)) * 100 AS NUMERIC(17,2)) " +
                "        ELSE 0.0 " +
            "      END PCT_DESC " +
            "  FROM PEC_PECA_BALCAO PPB " +
            "  LEFT OUTER JOIN CAC_CONTATO CCO ON (PPB.EMPRESA = CCO.EMPRESA " +
            "                                  AND PPB.REVENDA = CCO.REVENDA " +
            "                                  AND PPB.ATENDE_BALCAO = CCO.CONTATO) " +

            "  LEFT OUTER JOIN PEC_ITEM_RELACAO PIR ON (PPB.EMPRESA = PIR.EMPRESA AND PPB.ITEM_ESTOQUE = PIR.ITEM_PUBLICO)" +
            "  LEFT OUTER JOIN PEC_ITEM_ESTOQUE PIE ON (PIR.EMPRESA = PIE.EMPRESA AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)";
            sqlItens += "   WHERE PPB.SITUACAO <> 'F'" +
            "    AND CCO.DTA_CONTATO BETWEEN " + CNPUtils.DataHoraPSql(dataInicio, bancoDados) +
            "   AND " + CNPUtils.DataHoraPSql(dataFim.AddHours(23).AddMinutes(59), bancoDados);
            if (empresaRevenda != "" && !empresaAusente)
            {
                sqlItens += " and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "PPB.EMPRESA", "PPB.REVENDA") + ")";
                if (considerarRevenda != 0)
                {
                    sqlItens += " and PPB.USUARIO = (select USUARIO " +
            "                     from   GER_USUARIO_REVENDA GUR " +
            "                     where  GUR.PADRAO = 'S' and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "GUR.EMPRESA", "GUR.REVENDA") + ")" +
            "                      and    GUR.USUARIO = PPB.USUARIO )";
                }
            }
            if (departamentos != "")
            {
                sqlItens += " AND CCO.DEPARTAMENTO in (" + ListaInSql(departamentos) + ")";
            }
            // ORDEM sorts the items inside each record.
            sqlItens += " order by PPB.EMPRESA, PPB.REVENDA, PPB.ATENDE_BALCAO, PPB.ORDEM";
            switch (tipo)
            {
                case PecasAtendimentosAbertosTipo.Atendimentos:
                    return sqlAtendimentos;
                case PecasAtendimentosAbertosTipo.Itens:
                    return sqlItens;
            }

            return "";
        }

        /// <summary>
        /// Builds a comma list for SQL IN from a comma-separated string and skips empty parts.
        /// Parts that parse as a whole number are written in invariant form, so " 007" becomes 7.
        /// Other parts lose one pair of enclosing quotes and have doubled quotes undone, then get
        /// re-quoted with every quote doubled. For example, "3, 'A''B', X" gives 3,'A''B','X'. A
        /// null input gives an empty string.
        /// </summary>
        private static string ListaInSql(string valores)
        {
            var itens = new List<string>();
            if (valores == null) return "";
            foreach (var parte in valores.Split(','))
            {
                var item = parte.Trim();
                if (item.Length == 0) continue;
                if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numero))
                {
                    itens.Add(numero.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                        item = item.Substring(1, item.Length - 2).Replace("''", "'");
                    itens.Add("'" + item.Replace("'", "''") + "'");
                }
            }
            return string.Join(",", itens);
        }



    }
}
