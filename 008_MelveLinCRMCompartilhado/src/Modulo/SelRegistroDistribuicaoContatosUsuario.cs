/*
 * Builds a SelRegistro for a multi-select list of active salespeople (user code and name) in one
 * company, limited to the given revenda list. The list is filtered by department identification
 * and, optionally, by sales team. The caller fills the filter properties and receives the
 * configured selector, including its SQL text and any preselected keys.
 */
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class SelRegistroDistribuicaoContatosUsuario
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string OrigemVendedor { get; set; }
        public string TimeDeVendas { get; set; }
        public string Selecionados { get; set; }

        public static SelRegistro SelRegistroUsuario(SelRegistroDistribuicaoContatosUsuario pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();
            // The key is the numeric "Usuario" column. Selected records use "." between fields and
            // "," between records.
            selRegistro.fChaveTipoString = false;

            selRegistro.fCampoChave = "Usuario";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[] { "Usuário", "Nome" };

            var sql = "SELECT USU.USUARIO, " +
                            "USU.NOME " +
                        "FROM GER_USUARIO USU, " +
                            "FAT_VENDEDOR FV, " +
                            "GER_DEPARTAMENTO DEP " +
                        "WHERE FV.USUARIO = USU.USUARIO " +
                        "AND FV.EMPRESA = DEP.EMPRESA " +
                        "AND FV.REVENDA = DEP.REVENDA " +
                        "AND FV.DEPARTAMENTO = DEP.DEPARTAMENTO ";

            if(!string.IsNullOrEmpty(pFiltro.OrigemVendedor))
            {
                // Single quotes are doubled before the value is placed in the literal; an empty
                // origin falls back to 'V' and 'O'.
                sql += "AND DEP.IDENTIFICACAO = '" + pFiltro.OrigemVendedor.Replace("'", "''") + "' ";
            }
            else
            {
                sql += "AND DEP.IDENTIFICACAO in ('V', 'O') ";
            }

            if (!string.IsNullOrEmpty(pFiltro.TimeDeVendas))
            {
                var functionGerais = new FuncoesGerais();
                // SQLChaveCompostaCNPUtilsV2 matches the team string against the pair
                // FV.REVENDA;FV.TIME_VENDA, using the same "." and "," separators.
                sql += $"and ({functionGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.TimeDeVendas, "FV.REVENDA;FV.TIME_VENDA", ".", ",", "")}) ";
            }

            // Revenda is placed inside IN (...). A null ATIVO counts as active.
            sql += $"AND FV.EMPRESA = {pFiltro.Empresa} " +
                     $"AND FV.REVENDA IN ({pFiltro.Revenda}) " +
                     $"AND coalesce (USU.ATIVO, 'S') = 'S' order by USU.USUARIO";

            selRegistro.fCommandText = sql;
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            // Keys already chosen, given in the separator format set above.
            selRegistro.fSelecionados = pFiltro.Selecionados;

            return selRegistro;
        }
    }
}
