/*
 * Maintains GER_CONFIGURACAO_CMC7 rows keyed by NRO_BANCO. It lists them in bank-number order,
 * tests whether a number exists, and inserts, updates or deletes one row. Each write opens a
 * transaction with IniciaTransacao, runs any read-before and its SQL inside it, writes the audit
 * log, and commits. Any exception rolls the transaction back and is rethrown as a BeltaroException
 * with the original message added. Put and Delete read the current row first so that the log keeps
 * its earlier values. A caller can use VerificaNroBanco to test a number before Post.
 */
using MelveLin.DTO.Models.Configuracao.Cadastro;
using MelveLin.DTO.Requests.Configuracao.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Modulos.Configuracao.Cadastro
{
    /// <summary>
    /// Cadastro de Configurações de Cheques CMC7 (GER_CONFIGURACAO_CMC7): one row per bank number.
    /// </summary>
    public class ConfiguracaoCheques_CMC7Modulo : BaseModulo
    {
        /// <summary>
        /// This is the table name passed to the audit log; the SQL strings spell the table out
        /// themselves.
        /// </summary>
        private const string Tabela = "GER_CONFIGURACAO_CMC7";

        private readonly MelveLin.Geral.FuncoesGerais _funcoesGerais
            = new MelveLin.Geral.FuncoesGerais();

        /// <summary>
        /// Lets the module be created without a context. The overload below accepts an
        /// IMelveLinDbContext for callers that supply one.
        /// </summary>
        public ConfiguracaoCheques_CMC7Modulo() : this(null)
        {
        }

        public ConfiguracaoCheques_CMC7Modulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<ConfiguracaoCheques_CMC7Models> Get()
        {
            // There is no filter, so every configured bank is returned, sorted by number.
            var sql = GetSelectString() + " order by NRO_BANCO";
            return DbContext.ObterLista<ConfiguracaoCheques_CMC7Models>(sql);
        }

        public void Post(ConfiguracaoCheques_CMC7Models configuracao)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                var sql = @"insert into GER_CONFIGURACAO_CMC7 (NRO_BANCO, DES_BANCO, NRO_DIGITOS_CONTA)
                            values (:Nro_Banco, :Des_Banco, :Nro_Digitos_Conta)";
                // Only the three insert columns are bound, using names that match the :Nro_Banco,
                // :Des_Banco and :Nro_Digitos_Conta placeholders.
                DbContext.Execute(sql, new { configuracao.Nro_Banco, configuracao.Des_Banco, configuracao.Nro_Digitos_Conta }, transaction);
                // The log runs before the commit. If it throws, the catch rolls back the insert as
                // well.
                _funcoesGerais.GravaLogAlteracao(1, 1, "I", Tabela, configuracao.Nro_Banco.ToString(), configuracao, configuracao);

                // The commit is reached only after both the insert and the log have succeeded.
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception exception)
            {
                DbContext.RollbackTransaction(transaction);
                // The original message is appended directly after the fixed text, and the original
                // exception object is not attached.
                throw new BeltaroException("Não foi possível inserir o registro"
                                                + exception.Message);
            }
        }

        public bool VerificaNroBanco(int nroBanco)
        {
            var sql = "select count(*) from GER_CONFIGURACAO_CMC7 where NRO_BANCO = :nroBanco";
            // count > 0, so zero rows gives false and one or more rows gives true.
            return DbContext.ObterScalar<int>(sql, new { nroBanco }) > 0;
        }

        public void Delete(int nroBanco)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                var sql = GetSelectString() + " where NRO_BANCO = :nroBanco";
                // The row is read inside the same transaction as the delete, so the logged values
                // are the ones being removed.
                var anterior = DbContext.Obter<ConfiguracaoCheques_CMC7Models>(sql, new { nroBanco }, transaction);

                sql = "delete from GER_CONFIGURACAO_CMC7 where NRO_BANCO = :nroBanco";
                DbContext.Execute(sql, new { nroBanco }, transaction);
                // The key is the bank number as text, and the removed row is logged as both the
                // old and the new value.
                _funcoesGerais.GravaLogAlteracao(1, 1, "E", Tabela, nroBanco.ToString(), anterior, anterior);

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
        /// Nro_Banco_Alterado is the bank number of the row being changed; Nro_Banco, Des_Banco and
        /// Nro_Digitos_Conta are its new values.
        /// </summary>
        public void Put(ConfiguracaoCheques_CMC7Request configuracao)
        {
            var transaction = DbContext.IniciaTransacao();
            try
            {
                var sql = GetSelectString() + " where NRO_BANCO = :nroBanco";
                // The lookup uses Nro_Banco_Alterado, the row's current number, because Nro_Banco
                // may already hold the new one.
                var anterior = DbContext.Obter<ConfiguracaoCheques_CMC7Models>(sql, new { nroBanco = configuracao.Nro_Banco_Alterado }, transaction);

                sql = @"update GER_CONFIGURACAO_CMC7
                           set NRO_BANCO = :Nro_Banco,
                               DES_BANCO = :Des_Banco,
                               NRO_DIGITOS_CONTA = :Nro_Digitos_Conta
                         where NRO_BANCO = :Nro_Banco_Alterado";
                // For example, Nro_Banco_Alterado 1 with Nro_Banco 33 moves the row from bank 1 to
                // bank 33 and updates its other two columns.
                DbContext.Execute(sql, new { configuracao.Nro_Banco, configuracao.Des_Banco, configuracao.Nro_Digitos_Conta, configuracao.Nro_Banco_Alterado }, transaction);

                // The new values are copied into a model because the request type differs from the
                // type that is logged as the old value.
                var atual = new ConfiguracaoCheques_CMC7Models
                {
                    Nro_Banco = configuracao.Nro_Banco,
                    Des_Banco = configuracao.Des_Banco,
                    Nro_Digitos_Conta = configuracao.Nro_Digitos_Conta
                };
                // The log key is the old number, which is "1" in the example above, even when the
                // number itself changed.
                _funcoesGerais.GravaLogAlteracao(1, 1, "A", Tabela, configuracao.Nro_Banco_Alterado.ToString(), anterior, atual);

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException("Não foi possível atualizar o registro"
                                                + exception.Message);
            }
        }

        /// <summary>
        /// The aliases match the property names of ConfiguracaoCheques_CMC7Models, which Obter and
        /// ObterLista map the columns to.
        /// </summary>
        private static string GetSelectString() => @"select NRO_BANCO Nro_Banco,
                            DES_BANCO Des_Banco,
                            NRO_DIGITOS_CONTA Nro_Digitos_Conta
                     from GER_CONFIGURACAO_CMC7";
    }
}
