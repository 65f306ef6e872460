/*
 * Sums VAL_DEVOLUCAO in FIN_DEVOLUCAO_CHEQUE for the title identified by a FinTituloChaveModel,
 * optionally inside the caller's transaction.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Financeiro.Modulos
{
    public class FinDevolucaoChequeModulo : BaseModulo
    {
        public FinDevolucaoChequeModulo() : this(null) { }

        public FinDevolucaoChequeModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public decimal ObterValDevolucaoCheque(FinTituloChaveModel titulo, IDbTransaction transaction = null)
        {
            string sql = @"SELECT SUM(VAL_DEVOLUCAO) VALOR 
                                   FROM FIN_DEVOLUCAO_CHEQUE     
                                  WHERE EMPRESA   = :Empresa
                                    AND REVENDA   = :Revenda
                                    AND TITULO    = :Titulo
                                    AND DUPLICATA = :Duplicata
                                    AND CLIENTE   = :Fornecedor
                                    AND TIPO      = :Tipo";

            // SUM yields NULL when no rows match, so the scalar is read as decimal? and ?? 0 turns
            // that into zero. CLIENTE is compared with the title's Fornecedor property.
            return DbContext.ObterScalar<decimal?>(sql, titulo, transaction) ?? 0;
        }
    }
}
