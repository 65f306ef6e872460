/*
 * Deletes the PEC_ITEM_ARMAZEM rows that match the full key of empresa, revenda, item, year, month
 * and warehouse client, and reports the outcome as a message rather than a count.
 */
using System.Data;
using Dapper;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Pecas.Modulos
{
    public class PecItemArmazemModulo : BaseModulo
    {
        #region Construtores
        public PecItemArmazemModulo() : this(null)
        {
        }

        public PecItemArmazemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        #endregion

        public string ExcluiItensPecItemArmazem(int Empresa, int Revenda, int ItemEstoque, int Ano, int Mes, int ClienteArmazem, IDbTransaction transaction = null)
        {
            var sqlItemEstoque = @"DELETE FROM PEC_ITEM_ARMAZEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque
					AND ANO = :Ano
					AND MES = :Mes
					AND CLIENTE_ARMAZEM = :ClienteArmazem";
            try
            {
                // The key travels as a PecItemArmazemModel so its properties bind to the named
                // placeholders, and the optional transaction is passed on.
                int _executeSql = DbContext.Execute(sqlItemEstoque, new PecItemArmazemModel { Empresa = Empresa, Revenda = Revenda, ItemEstoque = ItemEstoque, Ano = Ano, Mes = Mes, ClienteArmazem = ClienteArmazem }, transaction);
                // Two deleted rows give "2 item(ns) excluído(s) com sucesso", and none gives
                // "Nenhum item foi excluído.".
                return _executeSql > 0 ? _executeSql + " item(ns) excluído(s) com sucesso" : "Nenhum item foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as a BeltaroException whose message carries the full
                // text of the original exception.
                throw new BeltaroException("Erro ao excluir item na tabela 'PEC_ITEM_ARMAZEM'." + ex.ToString());
            }
        }
    }
}
