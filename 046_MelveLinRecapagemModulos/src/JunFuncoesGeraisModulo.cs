using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data.Common;
using System.Collections.Generic;
using System;
using MelveLin.Geral;
using MelveLin.Pecas;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Partner-code lookups and phone cleanup for the retreading integration; every query can join
    /// a caller's transaction, or run on its own when none is passed.
    /// </summary>
    public class JunFuncoesGeraisModulo : BaseModulo
    {
        public JunFuncoesGeraisModulo() : this(null)
        {
        }

        public JunFuncoesGeraisModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// Função responsável por buscar a Cliente Código alvodor e retornar o código. Caso não exista um cliente com esse código, será retornado 0.
        /// </summary>
        /// <param name="codigoClienteAlvodor">Parâmetro que recebe o código do cliente da alvodor para realizar a busca.</param>
        public int RetornaClienteCodigoAlvoDor(int codigoClienteAlvodor, DbTransaction transaction = null)
        {
            // No matching customer gives a null scalar, which becomes 0, so callers must treat 0
            // as "not found" rather than as a customer code.
            int ret = DbContext.ObterScalar<int?>("SELECT CLIENTE FROM FAT_CLIENTE WHERE CODIGO_CLIENTE_ALVODOR = :codigoClienteAlvodor", new { codigoClienteAlvodor }, transaction: transaction).GetValueOrDefault();

            return ret;
        }

        /// <summary>
        /// Função responsável por remover os caracteres de um telefone que vem da alvodor.
        /// </summary>
        /// <param name="telefone">Paramêtro que recebe o telefone para que seja removido os caracteres.</param>
        public string RemoveCaracterTelefone(string telefone)
        {
            // Only parentheses, hyphens and spaces are removed; "(11) 9876-5432" becomes
            // "1198765432". Dots, plus signs and other characters stay.
            return telefone.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
        }

        /// <summary>
        /// Função responsável por retornar o código do item no estoque da revenda que será enviado na integração alvodor
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="codigoItemAlvodor">Código de item alvodor</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public int RetornaItemEstoqueCodAlvoDor(int empresa, int revenda, long codigoItemAlvodor, DbTransaction transaction = null)
        {
            // COALESCE covers a row with an empty ITEM_ESTOQUE, and GetValueOrDefault covers no
            // row at all, so both cases return 0.
            string strSql = @"SELECT COALESCE(PIR.ITEM_ESTOQUE,0)
                              FROM PEC_ITEM_REVENDA PIR
                             WHERE PIR.EMPRESA = :empresa
                               AND PIR.REVENDA = :revenda
                               AND PIR.CODIGO_ITEM_ALVODOR = :codigoItemAlvodor";

            var ItemEstoqueAlvodor = DbContext.ExecuteScalar<int?>(strSql, new { empresa, revenda, codigoItemAlvodor }, transaction: transaction);
            return ItemEstoqueAlvodor.GetValueOrDefault();
        }
    }
}
