/*
 * Maintains the FIN_TRANSACAO transaction catalogue for one company and resale. It lists, inserts,
 * updates, deletes and checks entries, and offers paged and selection-dialog lookups. Each write
 * is followed by a change-log entry through FuncoesGerais, tagged "I", "A" or "E". The key string
 * is company-resale-transaction, e.g. "1-2-30". Update and delete first read the current row so
 * the log can hold the prior state. Most queries build on GetSelect, whose text already ends in a
 * WHERE clause for company and resale.
 */
using MelveLin.DTO;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Linq;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Financeiro.Modulos
{
    public class FinTransacaoModulo : BaseModulo
    {
        /// <summary>
        /// One helper instance serves every log write made by this module.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public FinTransacaoModel[] GetFinTransacao(int empresa, int revenda)
        {
            // GetSelect already ends with the company/resale filter, so only the ordering is
            // appended.
            string sql = GetSelect(empresa, revenda) + " order by TRANSACAO";

            return DbContext.ObterLista<FinTransacaoModel>(sql, true).ToArray();
        }
        public void PostFinTransacao(FinTransacaoModel model)
        {
            string sql = @"insert into FIN_TRANSACAO 
                            ( EMPRESA , REVENDA , TRANSACAO , DES_TRANSACAO ) values 
                            (:Empresa , :Revenda , :Transacao , :DesTransacao)";

            DbContext.Execute(sql, model);
            // On insert the model is passed as both the old and the new state, since no earlier
            // row exists.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FIN_TRANSACAO", $"{model.Empresa}-{model.Revenda}-{model.Transacao}", model, model);
        }
        public void PutFinTransacao(FinTransacaoModel model, int empresa, int revenda, int transacao)
        {
            // The row is read before the update runs so the log receives the values as they were,
            // not the new ones.
            var log = DbContext.Obter<FinTransacaoModel>(GetSelect(empresa, revenda) + $" and TRANSACAO = {transacao}");

            // The WHERE clause uses the method's key arguments, while SET takes TRANSACAO from the
            // model. This lets an update change the transaction code itself. The log key below is
            // then built from the model's new code.
            string sql = $@"update FIN_TRANSACAO set
                                TRANSACAO = :Transacao,
                                DES_TRANSACAO = :DesTransacao
                                where EMPRESA = {empresa} and REVENDA = {revenda}  and TRANSACAO = {transacao}";

            DbContext.Execute(sql, model);
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FIN_TRANSACAO", $"{model.Empresa}-{model.Revenda}-{model.Transacao}", log, model);
        }

        public void DeleteFinTransacao(int empresa, int revenda, int transacao)
        {
            var log = DbContext.Obter<FinTransacaoModel>(GetSelect(empresa, revenda) + $" and TRANSACAO = {transacao}");

            string sql = $@"delete from FIN_TRANSACAO where
                                    EMPRESA = {empresa} and 
                                    REVENDA = {revenda} and 
                                    TRANSACAO = {transacao}";

            DbContext.Execute(sql);

            // The row read before deletion is passed as both old and new state, because nothing
            // remains after the delete.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "FIN_TRANSACAO", $"{empresa}-{revenda}-{transacao}", log, log);
        }
        private string GetSelect(int empresa, int revenda)
        {
            // Returns text ending in the WHERE filter, so callers can append "and ..." conditions
            // or an "order by".
            return $@"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            TRANSACAO as Transacao,
                            DES_TRANSACAO as DesTransacao
                            from FIN_TRANSACAO where EMPRESA = {empresa} and REVENDA = {revenda}";
        }

        public bool VerificaBanco(int empresa, int revenda, int transacao)
        {
            // The query yields 1 when the row exists. The method returns true only in that case.
            return (DbContext.ObterScalar<int>($"select 1 from FIN_TRANSACAO where EMPRESA = {empresa} and REVENDA = {revenda} and TRANSACAO = {transacao}") == 1);
        }

        public SQLPaginacaoResultado<ObterTransacaoPaginadoResult> SelecionaTransacao(SQLPaginacaoRequest<ObterTransacaoFilterRequestModel, FiltroSelRegistrosModel> request)
        {
            string query = @"SELECT T.TRANSACAO Transacao, T.DES_TRANSACAO DesTransacao 
							FROM FIN_TRANSACAO T
							WHERE T.EMPRESA = :Empresa AND T.REVENDA = :Revenda ";

            var sqlPaginacao = new Utils.CNPComponentes.SQLPaginacao();
            // The base query filters by company and resale through named parameters.
            // T.DES_TRANSACAO is passed to the pagination helper along with the request's filter
            // and selection settings.
            return sqlPaginacao.SQLPaginationExecute<ObterTransacaoFilterRequestModel, FiltroSelRegistrosModel, ObterTransacaoPaginadoResult>(request, query.ToString(), true, "T.DES_TRANSACAO", false);
        }


        public SelRegistro SelRegistroTransacao(FinTransacaoSelRegistroModel filtro, bool multiplaEscolha = true)
        {
            SelRegistro selRegistro = new SelRegistro();
            // Keys are handled as strings. Selected entries are joined with "." between fields and
            // "," between records. "Cód." is the key column and "Descrição" the description
            // column, and the entries in filtro.Selecionados arrive preselected.
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fCaption = "Seleção de Transação";
            selRegistro.fCampoChave = "Cód.";
            selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
            // The two selected columns line up with the two captions in Colunas, in order.
            selRegistro.fCommandText = $@"SELECT TRANSACAO, 
                                                 DES_TRANSACAO
                                            FROM FIN_TRANSACAO 
                                           WHERE EMPRESA = {filtro.Empresa} 
                                             AND REVENDA = {filtro.Revenda}";

            selRegistro.execute();
            return selRegistro;
        }
    }
}
