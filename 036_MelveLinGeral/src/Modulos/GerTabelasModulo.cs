/*
 * Reads and updates rows of GER_TABELAS, mostly those with PROCESSO 'VW-REVISOES'. Rows are found
 * by an ID_PROCESSO ending in a hyphen, or by a prefix the caller gives; their description can be
 * changed, or checked for existence under CAMPO_OP1 'CR' or 'GR'. Every method except
 * VerificaDescricaoVw and RetornaProcessoVw takes an optional transaction for use inside a
 * caller's unit of work. RetornaProcessoVw also strips three accented capital letters from the
 * descriptions it returns.
 */
using MelveLin.DTO.Models.Updates;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Geral.Modulos
{
    public class GerTabelasModulo : BaseModulo
    {
        public bool VerificaDescricaoVw(string descricao)
        {
            // Returns true when any row with CAMPO_OP1 'CR' or 'GR' has exactly this description;
            // no match gives a null or empty value, and so false.
            string query = @"Select DESCRICAO
                               from GER_TABELAS
                               where CAMPO_OP1 in ('CR', 'GR')
                                 and DESCRICAO = :descricao ";

            return !string.IsNullOrEmpty(DbContext.ObterScalar<string>(query, new { descricao }));
        }

        public List<GerTabelasLista> RetornaSolicitacoesVw(IDbTransaction transaction = null)
        {

            // like '%-' keeps only IDs ending in a hyphen: "ABC-" matches, "ABC-1" does not.
            return DbContext.ObterLista<GerTabelasLista>(@"SELECT ID_PROCESSO IdProcesso,
                                                                   DESCRICAO Descricao,
                                                                   CAMPO_OP1 CampoOp1
                                                              from GER_TABELAS
                                                             where PROCESSO = 'VW-REVISOES'
                                                               and ID_PROCESSO like '%-'", new { }, transaction);
        }

        public GerTabelasLista RetornaSolicitacaoVwPorProcesso(string processo, IDbTransaction transaction = null)
        {
            // This is a prefix match: "ABC" becomes "ABC%", which matches "ABC-" and "ABC-1". A %
            // or _ inside processo also acts as a wildcard, and a null processo becomes "%", which
            // matches every VW-REVISOES row.
            processo = processo + "%";
            string query = @"SELECT ID_PROCESSO IdProcesso,
                               DESCRICAO Descricao,
                               CAMPO_OP1 CampoOp1
                          from GER_TABELAS
                         where PROCESSO = 'VW-REVISOES'
                           and ID_PROCESSO like :processo";

            // This uses the same filter as the list version below, read through Obter for a single
            // result.
            return DbContext.Obter<GerTabelasLista>(query, new { processo }, transaction);
        }

        public List<GerTabelasLista> RetornaListaSolicitacaoVwPorProcesso(string processo, IDbTransaction transaction = null)
        {
            // The same prefix rule applies, and every matching row is returned.
            processo = processo + "%";
            string query = @"SELECT ID_PROCESSO IdProcesso,
                               DESCRICAO Descricao,
                               CAMPO_OP1 CampoOp1
                          from GER_TABELAS
                         where PROCESSO = 'VW-REVISOES'
                           and ID_PROCESSO like :processo";

            return DbContext.ObterLista<GerTabelasLista>(query, new { processo }, transaction);
        }

        public void AtualizaDescricaoVw(string idProcesso, string descricao, IDbTransaction transaction = null)
        {
            // Filters by ID_PROCESSO within the VW-REVISOES process only.
            DbContext.Execute(@"UPDATE GER_TABELAS SET DESCRICAO = :descricao 
                                  where PROCESSO = 'VW-REVISOES'
                                    and ID_PROCESSO = :idProcesso", new { idProcesso, descricao }, transaction);
        }

        public List<IdProcessoDescricaoModel> RetornaProcessoVw()
        {
            string sql = @"select ID_PROCESSO IdProcesso, DESCRICAO Descricao
                         from GER_TABELAS 
                         where PROCESSO = 'VW-REVISOES'
                           and ID_PROCESSO like '%-'
                            order by ID_PROCESSO ";

            var lst = DbContext.ObterLista<IdProcessoDescricaoModel>(sql, new { });
            foreach (var t in lst)
            {
                // Only Ó, É and Ã are replaced; other accented letters, such as Í or Ç, stay as
                // they are.
                t.Descricao = t.Descricao.Replace('Ó', 'O').Replace('É', 'E').Replace('Ã', 'A');
            }
            return lst;
        }
    }
}
