/*
 * Reads, inserts, updates and deletes rows of the GMC_GWM_RECLAMACAO table, where RECLAMACAO is
 * the key and DESCRICAO its text. All queries go through the shared connection, and the listing
 * and existence check reuse one select string.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Fabrica.GM.Modulo
{
    /// <summary>
    /// Busca as descrições de Reclamações de dados do GWM
    /// </summary>
    public class ReclamacoesGWMModulo : BaseModulo
    {
        /// <summary>
        /// Busca as descrições de Reclamações de dados do GWM
        /// </summary>
        public List<ReclamacoesGWMModel> GetReclamacoesGWM()
        {
            var sql = GetSelectString() + " order by RECLAMACAO";
            return Conexao.GetInstance().ObterLista<ReclamacoesGWMModel>(sql);
        }
        /// <summary>
        /// Cria a string da busca de reclamações do GWM
        /// </summary>
        static string GetSelectString()
        {
            // Columns are aliased to the lower-case names the model is filled from. Callers append
            // an order or where clause right after the table name.
            return @"select 
                        RECLAMACAO as reclamacao,
                        DESCRICAO as descricao
                    from GMC_GWM_RECLAMACAO";            
        }
        /// <summary>
        /// Insere uma nova reclamação
        /// </summary>
        public void PostReclamacao(ReclamacoesGWMModel model)
        {
            // The :reclamacao and :descricao parameters are bound from the model's properties.
            string select = @"insert into GMC_GWM_RECLAMACAO (RECLAMACAO, DESCRICAO) values (:reclamacao,:descricao)";
            Conexao.GetInstance().Execute<ReclamacoesGWMModel>(select, model);
        }
        /// <summary>
        /// Deleta uma reclamação
        /// </summary>
        public void DeleteReclamacao(string reclamacao)
        {
            // Each single quote is doubled so the key stays inside the literal, e.g. O'K becomes
            // 'O''K'. A null key yields '' here.
            string select = @"delete from GMC_GWM_RECLAMACAO 
                                where
                                    RECLAMACAO = " + "'" + reclamacao?.Replace("'", "''") + "'";
            Conexao.GetInstance().ManipulasiData(select);
        }
        /// <summary>
        /// Verifica se a descrição ja existe no banco de dados
        /// </summary>
        public bool VerificaBanco(string reclamacoes)
        {
            // Returns true when a row exists with that exact key.
            var select = GetSelectString() + " WHERE RECLAMACAO = '" + reclamacoes?.Replace("'", "''") + "'";
            return Conexao.GetInstance().Obter<ReclamacoesGWMModel>(select) != null;
        }
        /// <summary>
        /// Atualiza uma reclamação cadastrada
        /// </summary>
        public void UpdateReclamacao(ReclamacoesGWMModel model, string reclamacoes)
        {
            // The where clause uses the old key while the set clause takes the model's key, so a
            // row can be renamed.
            var sql = @"update GMC_GWM_RECLAMACAO
                               set RECLAMACAO = :reclamacao,
                                    DESCRICAO = :descricao
                               where RECLAMACAO = " + "'" + reclamacoes?.Replace("'", "''") + "'";

            Conexao.GetInstance().Execute(sql, model);
        }

        public List<ConsultaProblemaModel> BuscaReclamacoesGWM(string where, object request)
        {
            
            // The where text is appended verbatim, so it must start with a space or line break.
            // Its parameters come from request.
            var sql = @"SELECT RECLAMACAO Nro,
                                     DESCRICAO Solicitacao
                                FROM GMC_GWM_RECLAMACAO 
                              " + where;
            
            return DbContext.ObterLista<ConsultaProblemaModel>(sql, request);
        }
    }
}
