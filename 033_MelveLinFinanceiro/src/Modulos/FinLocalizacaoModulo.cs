/*
 * Maintains the FIN_LOCALIZACAO table, which pairs a LOCALIZACAO code with a description, through
 * list, insert, update, delete, existence-check and paged-lookup methods. Single-row reads and
 * writes build on GetSelectString and interpolate the code into the SQL. Each write logs through
 * FuncoesGerais after it runs, and update and delete read the stored row first so the log gets the
 * prior state.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;


namespace MelveLin.Financeiro.Modulos
{

    public class FinLocalizacaoModulo : BaseModulo
    {

        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<FinLocalizacaoModel> GetFinMntLocalizacao()
        {

            // GetSelectString ends with a trailing space, so 'order by' can be appended directly;
            // the where clauses below add their own space as well.
            string sqlString = GetSelectString() + "order by LOCALIZACAO";
            return DbContext.ObterLista<FinLocalizacaoModel>(sqlString);

        }

        private static string GetSelectString()
        {

            return @"select 
                        LOCALIZACAO as Localizacao,
                        DES_LOCALIZACAO as DesLocalizacao
                    from FIN_LOCALIZACAO ";

        }

        public void PostFinLocalizacao(FinLocalizacaoModel model)
        {
            const string sql = @"insert into FIN_LOCALIZACAO 
                                    (LOCALIZACAO, DES_LOCALIZACAO)
                                values
                                    (:Localizacao, :DesLocalizacao)";

            DbContext.Execute(sql, model);

            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FIN_LOCALIZACAO", model.Localizacao.ToString(), model, model);
        }

        public void PutFinLocalizacao(FinLocalizacaoModel model, int Localizacao)
        {
            // Read before the update so the log gets the stored values. The model may carry a new
            // LOCALIZACAO, and the log entry is keyed by that new value.
            var FinLocalizacaoAntigo = DbContext.Obter<FinLocalizacaoModel>($"{GetSelectString()} where LOCALIZACAO = {Localizacao}");

            var sql = $@"update FIN_LOCALIZACAO set
                                    LOCALIZACAO = :Localizacao,
                                    DES_LOCALIZACAO = :DesLocalizacao
                                where
                                    LOCALIZACAO = {Localizacao}";

            DbContext.Execute(sql, model);

            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FIN_LOCALIZACAO", model.Localizacao.ToString(), FinLocalizacaoAntigo, model);
        }

        public void DeleteFinLocalizacao(int Localizacao)
        {
            // Captured before the delete, because the row can no longer be read afterwards.
            var FinLocalizacao = DbContext.Obter<FinLocalizacaoModel>($"{GetSelectString()} where LOCALIZACAO = {Localizacao}");

            var sql = $@"delete from FIN_LOCALIZACAO 
                                where
                                    LOCALIZACAO = {Localizacao}";

            DbContext.Execute(sql);

            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FIN_LOCALIZACAO", Localizacao.ToString(), FinLocalizacao, FinLocalizacao);
        }

        public bool VerificaBanco(int Localizacao)
        {
            // True only when the scalar comes back as 1, that is, when a row with this code
            // exists.
            return DbContext.ObterScalar<int>($"select 1 from FIN_LOCALIZACAO where LOCALIZACAO = {Localizacao}") == 1;
        }
        public SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterLocalizacaoPaginado(SQLPaginacaoRequest<FinLocalizacaoFiltro, SQLPaginacaoDadosAdicionaisVazio> request) {
            // The columns are aliased codigo and descricao to fill SelRegistroListaFixaModel. The
            // table alias L must stay, because 'L.DES_LOCALIZACAO' is passed to
            // SQLPaginationExecute under that name.
            var sql = @"SELECT L.LOCALIZACAO codigo, L.DES_LOCALIZACAO descricao FROM FIN_LOCALIZACAO L ";
            return new SQLPaginacao().SQLPaginationExecute<FinLocalizacaoFiltro, SQLPaginacaoDadosAdicionaisVazio, SelRegistroListaFixaModel>(request, sql, false, "L.DES_LOCALIZACAO");
        }

    }
}
