/*
 * Reads contact statuses from CAC_STATUS_CONTATO for a company and shapes them for a fixed-list
 * record selector. A static builder produces the base SELECT. The list method adds company,
 * active-only and ordering clauses, and the selector method feeds that list into
 * SelRegistroListaFixa.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class CacStatusContatoModulo : BaseModulo
    {
        /// <summary>
        /// whereClause is appended with no separator, so it must start with a space. A null or
        /// empty value returns the unfiltered query over the whole table.
        /// </summary>
        public static string SqlCacStatusContato(string whereClause)
        {
            string sql = @"SELECT
                                    EMPRESA Empresa,    
                                    STATUS_CONTATO StatusContato,
                                    DES_STATUS_CONTATO DesStatusContato,
                                    ATIVO Ativo,
                                    TIPO_VISUALIZACAO TipoVisualizacao
                                FROM
                                    CAC_STATUS_CONTATO";

            if (!string.IsNullOrEmpty(whereClause))
            {
                sql += whereClause;
            }

            return sql;
        }

        public List<CacStatusContatoModel> ObterListaStatusContato(int empresa, bool somenteAtivos = true)
        {
            // For company 2 with somenteAtivos true, the result is " WHERE EMPRESA = :Empresa AND
            // ATIVO = 'S' ORDER BY DES_STATUS_CONTATO".
            string sqlWhere = " WHERE EMPRESA = :Empresa";

            if (somenteAtivos) 
            {
                sqlWhere += " AND ATIVO = 'S'";
            }
            sqlWhere += " ORDER BY DES_STATUS_CONTATO";

            string sql = SqlCacStatusContato(sqlWhere);
            return DbContext.ObterLista<CacStatusContatoModel>(sql, new { Empresa = empresa });
        }

        /// <summary>
        /// Configures a numeric-key selector keyed on "Status" with the caller's choice of multiple
        /// selection and preselected items. It then fills it from the filtered status list.
        /// </summary>
        public SelRegistroListaFixa<CacStatusContatoModel> SelRegistroStatusContato(CacStatusContatoSelRegistro pFiltro)
        {
            var retorno = new SelRegistroListaFixa<CacStatusContatoModel>()
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCampoChave = "Status",
                Colunas = new string[] { "Status", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var registros = ObterListaStatusContato(pFiltro.Empresa, pFiltro.SomenteAtivos);
            // Property names in this list pair by position with the "Status" and "Descrição"
            // headers in Colunas.
            var colunas = new List<string>()
            {
                nameof(CacStatusContatoModel.StatusContato), 
                nameof(CacStatusContatoModel.DesStatusContato)
            };
            return retorno.SelRegistroDadosMocados(registros, colunas, retorno);
        }
    }
}
