/*
 * Reads, inserts and deletes rows of PEC_EQUALIZADOR_REVENDA. For a company, branch and stock
 * item, each row holds a quantity tied to another branch in REVENDA_EQUALIZADA. Reads and deletes
 * act on a whole company at once, inserts add a single row, and every method can join a caller's
 * transaction.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// PEC_EQUALIZADOR_REVENDA: for each equalized item of a branch, the quantity another branch
    /// (REVENDA_EQUALIZADA) can give it.
    /// </summary>
    public class PecEqualizadorRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the other constructor, which hands it on to BaseModulo.
        /// </summary>
        public PecEqualizadorRevendaModulo() : this(null)
        {

        }
        public PecEqualizadorRevendaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Returns every row of the company in no set order, since the query has no ORDER BY. The
        /// aliases map the columns onto the model properties.
        /// </summary>
        public List<PecEqualizadorRevendaModel> ObterListaPecEqualizadorRevenda(int empresa, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						REVENDA_EQUALIZADA RevendaEqualizada,
						QUANTIDADE Quantidade
					FROM PEC_EQUALIZADOR_REVENDA
						 WHERE EMPRESA = :empresa ";
            return DbContext.ObterLista<PecEqualizadorRevendaModel>(sql, new
            {
                empresa = empresa
            }, transaction);
        }

        public string CriaRegistroPecEqualizadorRevenda(PecEqualizadorRevendaModel registro, IDbTransaction transaction = null)
        {
            string sql = $@"INSERT INTO PEC_EQUALIZADOR_REVENDA (
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE,
					REVENDA_EQUALIZADA,
					QUANTIDADE)
					VALUES (
					:Empresa,
					:Revenda,
					:ItemEstoque,
					:RevendaEqualizada,
					:Quantidade)";
            // Success is any positive affected row count; otherwise the not-saved message is
            // returned instead of an exception.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Removes every row of the company, not a single item, and reports how many were deleted.
        /// Zero rows gives the not-deleted message.
        /// </summary>
        public string ExcluiPecEqualizadorRevenda(int Empresa, IDbTransaction transaction = null)
        {
            string sql = $@"DELETE FROM PEC_EQUALIZADOR_REVENDA WHERE EMPRESA = :Empresa";

            int numLinhasAfetadas = DbContext.Execute(sql, new
            {
                Empresa = Empresa
            }, transaction);

            if (numLinhasAfetadas > 0)
            {
                return numLinhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
            }
            return "Nenhum registro foi excluído.";
        }
    }
}
