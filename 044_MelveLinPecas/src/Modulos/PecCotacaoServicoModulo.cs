/*
 * Reads and writes the service lines of a parts quotation stored in PEC_COTACAO_SERVICO, where
 * each row is keyed by EMPRESA, REVENDA, COTACAO and SEQUENCIA. Every method builds a SQL
 * statement and passes it, with a parameter object and an optional transaction, to the inherited
 * DbContext. An insert first looks up the next sequence number for the same quotation, so lines
 * are numbered per quotation starting at 1. Inserts and updates store the description in upper
 * case. Update and delete wrap database errors in a BeltaroException whose message carries the
 * original exception text.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecCotacaoServicoModulo : BaseModulo
    {
        public PecCotacaoServicoModulo() : this(null) { }
        public PecCotacaoServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }    

        /// <summary>
        /// Returns every line of one quotation. The anonymous object's property names match the
        /// :empresa, :revenda and :cotacao placeholders. There is no ORDER BY, so the rows come
        /// back in whatever order the database returns them.
        /// </summary>
        public List<PecCotacaoServicoModel> ObterListaPecCotacaoServico(int empresa, int revenda, int cotacao, IDbTransaction transaction = null)
        {
            var sql =
                @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COTACAO Cotacao,
						SEQUENCIA Sequencia,
						DES_SERVICO DesServico,
						QUANTIDADE Quantidade
					FROM PEC_COTACAO_SERVICO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND COTACAO = :cotacao";

            return DbContext.ObterLista<PecCotacaoServicoModel>(sql, new { empresa, revenda, cotacao }, transaction);
        }

        /// <summary>
        /// Fetches a single line by its full four-column key, binding :Empresa, :Revenda, :Cotacao
        /// and :Sequencia from the properties of identificadorRegistro.
        /// </summary>
        public PecCotacaoServicoModel ObterRegistroPecCotacaoServico(PecCotacaoServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COTACAO Cotacao,
						SEQUENCIA Sequencia,
						DES_SERVICO DesServico,
						QUANTIDADE Quantidade
					FROM PEC_COTACAO_SERVICO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COTACAO = :Cotacao
					AND SEQUENCIA = :Sequencia";

            return DbContext.Obter<PecCotacaoServicoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Public entry point that computes the next sequence without a transaction.
        /// </summary>
        public int BuscaProximoNroCotacaoServico(int Empresa, int Revenda, int Cotacao)
        {
            return BuscaProximoNroCotacaoServico(Empresa, Revenda, Cotacao, null);
        }

        private int BuscaProximoNroCotacaoServico(int Empresa, int Revenda, int Cotacao, IDbTransaction transaction)
        {
            var sql = @"select max(pcs.SEQUENCIA) sequencia 
                          from PEC_COTACAO_SERVICO pcs
                         where pcs.EMPRESA = :Empresa
                           and pcs.REVENDA = :Revenda
                           and pcs.COTACAO = :Cotacao";

            // The query runs within the given transaction, if any, so rows already inserted in it
            // are counted.
            var numero = DbContext.ExecuteScalar<int?>(sql, new { Empresa, Revenda, Cotacao }, transaction);

            // MAX over no rows yields NULL, which is read as null, so an empty quotation gives 0 +
            // 1 = 1. If the highest existing SEQUENCIA is 3, the result is 4.
            return (numero ?? 0) + 1;
        }

        public string CriaRegistroPecCotacaoServico(PecCotacaoServicoModel registro, IDbTransaction transaction = null)
        {
            // The next sequence is read within the caller's transaction, so rows already inserted
            // in that transaction are counted; two concurrent inserts on one quotation can still
            // compute the same number.
            int sequencia = BuscaProximoNroCotacaoServico(registro.Empresa, registro.Revenda, registro.Cotacao, transaction);

            // DesServico must not be null here, since ToUpper is called on it directly. The
            // upper-cased value is also written back into the caller's object.
            registro.DesServico = registro.DesServico.ToUpper();

            // The computed sequence is written into the SQL text as an integer literal rather than
            // bound as a parameter, so registro.Sequencia plays no part in the insert.
            var sql =
                $@"INSERT INTO PEC_COTACAO_SERVICO (
					EMPRESA,
					REVENDA,
					COTACAO,
					SEQUENCIA,
					DES_SERVICO,
					QUANTIDADE)
					VALUES (
					:Empresa,
					:Revenda,
					:Cotacao,
					{sequencia},
					:DesServico,
					:Quantidade)";

            // Execute returns the affected row count. A database exception here is not caught and
            // reaches the caller unchanged.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return $"Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Finds the row by the key in identificadorRegistro and overwrites all six columns with
        /// registro's values, so the key itself, including SEQUENCIA, can be changed.
        /// </summary>
        public string AlteraRegistroPecCotacaoServico(PecCotacaoServicoModel registro, PecCotacaoServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            registro.DesServico = registro.DesServico.ToUpper();

            var sql = @"UPDATE PEC_COTACAO_SERVICO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						COTACAO = :Cotacao,
						SEQUENCIA = :Sequencia,
						DES_SERVICO = :DesServico,
						QUANTIDADE = :Quantidade
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND COTACAO = :OriginalCotacao
					AND SEQUENCIA = :OriginalSequencia";
            try
            {
                // The statement needs both the new values and the Original* values;
                // PecCotacaoServicoUpdateModel is built from registro and identificadorRegistro to
                // supply both sets of parameters.
                if (DbContext.Execute(sql, new PecCotacaoServicoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return $"Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including one from building the update model, is
                // rethrown with the full exception text appended to the message. The original
                // stack trace survives only as text.
                throw new BeltaroException($"Erro ao atualizar registro na tabela \'PEC_COTACAO_SERVICO\'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), 412);
            }
        }

        public string ExcluiRegistroPecCotacaoServico(int empresa, int revenda, int cotacao, int sequencia, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM PEC_COTACAO_SERVICO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND COTACAO = :Cotacao AND SEQUENCIA = :Sequencia";

            try
            {
                // A PecCotacaoServicoModel serves only as a parameter holder here; its four key
                // properties feed the :Empresa, :Revenda, :Cotacao and :Sequencia placeholders.
                var linhasAfetadas = DbContext.Execute(sql, new PecCotacaoServicoModel { Empresa = empresa, Revenda = revenda, Cotacao = cotacao, Sequencia = sequencia }, transaction);

                if (linhasAfetadas > 0)
                {
                    // The message reports the row count returned by Execute.
                    return $"{linhasAfetadas.ToString()} registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela \'PEC_COTACAO_SERVICO\'." + ex.ToString(), 412);
            }
        }
    }
}
