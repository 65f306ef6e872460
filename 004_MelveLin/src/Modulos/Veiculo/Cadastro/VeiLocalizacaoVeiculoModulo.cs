/*
 * Manages vehicle locations in VEI_LOCALIZACAO, a table keyed by the LOCALIZACAO text with no
 * company column. Insert, update and delete each open a DbContext transaction and run their
 * statement and the audit log call inside it. They commit on success; on any exception they roll
 * back and rethrow a BeltaroException whose message is the fixed text followed directly by the
 * original message. VerificaBanco queries through Conexao instead and keeps its result in datasql.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;

namespace MelveLin.Modulos.Veiculo.Cadastro
{
    public class VeiLocalizacaoVeiculoModulo : BaseModulo
    {
        private readonly MelveLin.Geral.FuncoesGerais _funcoesGerais
            = new MelveLin.Geral.FuncoesGerais();

        public VeiLocalizacaoVeiculoModulo() : this(null)
        {
        }

        public VeiLocalizacaoVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Holds the DataSet from the latest VerificaBanco call, so callers can read the matched
        /// rows after the check.
        /// </summary>
        public DataSet datasql { get; private set; }

        public List<VeiLocalizacaoVeiculoModels> GetLocalizacaoVeiculo()
        {
            var sql = GetSelectString() + " where LOCALIZACAO is not null";
            return DbContext.ObterLista<VeiLocalizacaoVeiculoModels>(sql);
        }

        /// <summary>
        /// The location is upper-cased before the insert, so "a1" is stored as "A1", but the log
        /// key and images keep the caller's spelling. A null Localizacao throws inside the try,
        /// which ends in a rollback and a BeltaroException.
        /// </summary>
        public void Post(VeiLocalizacaoVeiculoModels localizacaoVeiculo)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                var sql = @"insert into VEI_LOCALIZACAO (LOCALIZACAO , DES_LOCALIZACAO) values (:localizacao , :desLocalizacao)";
                DbContext.Execute(sql, new { localizacao = localizacaoVeiculo.Localizacao.ToUpper(), desLocalizacao = localizacaoVeiculo.Des_localizacao }, transaction);
                _funcoesGerais.GravaLogAlteracao(1, 1, "I", "VEI_LOCALIZACAO", localizacaoVeiculo.Localizacao ?? "", localizacaoVeiculo, localizacaoVeiculo);

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException($@"Não foi possível inserir o registro"
                                                + exception.Message);
            }
        }

        public bool VerificaBanco(string localizacao)
        {

            // Single quotes are doubled so the value stays one SQL string: D'A becomes 'D''A'. A
            // null location is compared against an empty string. The method returns true when at
            // least one row matches.
            var sql = @"select * from VEI_LOCALIZACAO where LOCALIZACAO = '" + localizacao?.Replace("'", "''") + "'";
            datasql = Conexao.GetInstance().GetData(sql);
            return datasql.Tables[0].Rows.Count > 0;
        }

        public void Delete(string localizacao)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                var sql = GetSelectString() + @" WHERE LOCALIZACAO = :localizacao";
                var locAnterior = DbContext.Obter<VeiLocalizacaoVeiculoModels>(sql, new { localizacao }, transaction);

                sql = @" delete from VEI_LOCALIZACAO  where LOCALIZACAO  = :localizacao";
                DbContext.Execute(sql, new { localizacao }, transaction);
                _funcoesGerais.GravaLogAlteracao(1, 1, "E", "VEI_LOCALIZACAO", localizacao ?? "", locAnterior, locAnterior);
                DbContext.CommitTransaction(transaction);

            }
            catch (Exception exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException("Não foi possível excluir o registro"
                                                + exception.Message);
            }
        }

        /// <summary>
        /// LocalizacaoAlterada is the current key and selects both the before image and the row to
        /// update, while Localizacao holds the new key. For example, renaming A1 to B2 reads and
        /// updates the A1 row and logs under key B2. The after image carries Localizacao A1 with
        /// the new description.
        /// </summary>
        public void Update(VeiLocalizacaoVeiculoRequest localizacao)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                var veiLocalizacaoVeiculoModels = new VeiLocalizacaoVeiculoModels();
                var sql = GetSelectString() + @" WHERE LOCALIZACAO = :localizacao";
                var locAnterior = DbContext.Obter<VeiLocalizacaoVeiculoModels>(sql, new { localizacao = localizacao.LocalizacaoAlterada }, transaction);

                sql = "update VEI_LOCALIZACAO set LOCALIZACAO = :Localizacao, DES_LOCALIZACAO = :Des_localizacao where LOCALIZACAO = :LocalizacaoAlterada";
                // The request object itself supplies :Localizacao, :Des_localizacao and
                // :LocalizacaoAlterada.
                DbContext.Execute(sql, localizacao, transaction);

                veiLocalizacaoVeiculoModels.Localizacao = localizacao.LocalizacaoAlterada;
                veiLocalizacaoVeiculoModels.Des_localizacao = localizacao.Des_localizacao;
                _funcoesGerais.GravaLogAlteracao(1, 1, "A", "VEI_LOCALIZACAO", localizacao.Localizacao ?? "", locAnterior, veiLocalizacaoVeiculoModels);
                DbContext.CommitTransaction(transaction);

            }
            catch (Exception exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException("Não foi possível atualizar o registro"
                                                + exception.Message);
            }
        }

        private static string GetSelectString() => @"select LOCALIZACAO Localizacao,
                            DES_LOCALIZACAO Des_Localizacao
                     from VEI_LOCALIZACAO";
    }
}
