/*
 * Reads and maintains FAT_CLIENTE_BENS, the asset rows kept per client and identified by CLIENTE
 * plus SEQUENCIA. All four methods accept an optional transaction and pass it on to DbContext.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// No constructor is declared, so the implicit one calls BaseModulo's parameterless
    /// constructor.
    /// </summary>
    public class FatClienteBensModulo : BaseModulo
    {
        public List<FatClienteBensModel> ObterRegistroFatClienteBens(int cliente, IDbTransaction transaction = null)
        {
            // The column aliases match the model's property names, so each row maps onto
            // FatClienteBensModel.
            var SQL = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						TIPO Tipo,
						DESCRICAO Descricao,
						VALATUAL Valatual,
						VALONUS Valonus
					FROM FAT_CLIENTE_BENS 
					WHERE 
						CLIENTE = :cliente ";
            return DbContext.ObterLista<FatClienteBensModel>(SQL, new { cliente }, transaction);
        }
        public void CriaRegistroFatClienteBens(FatClienteBensModel registro, IDbTransaction transaction = null)
        {
            var SQL = @"INSERT INTO FAT_CLIENTE_BENS (
					CLIENTE,
					SEQUENCIA,
					TIPO,
					DESCRICAO,
					VALATUAL,
					VALONUS)
					VALUES (
					:Cliente,
					:Sequencia,
					:Tipo,
					:Descricao,
					:Valatual,
					:Valonus)";

            DbContext.Execute(SQL, registro, transaction);
        }
        /// <summary>
        /// The key columns can be rewritten. The row is found through OriginalCliente and
        /// OriginalSequencia, which the update model builds from identificadorRegistro.
        /// </summary>
        public void AlteraRegistroFatClienteBens(FatClienteBensModel registro, FatClienteBensBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var SQL = @"UPDATE FAT_CLIENTE_BENS SET 
						CLIENTE = :Cliente,
						SEQUENCIA = :Sequencia,
						TIPO = :Tipo,
						DESCRICAO = :Descricao,
						VALATUAL = :Valatual,
						VALONUS = :Valonus
					WHERE
						CLIENTE = :OriginalCliente
					AND SEQUENCIA = :OriginalSequencia";

            DbContext.Execute(SQL, new FatClienteBensUpdateModel(registro, identificadorRegistro), transaction);
        }
        public void ExcluiRegistroFatClienteBens(int cliente, int sequencia, IDbTransaction transaction = null)
        {
            var SQL = @"DELETE FROM FAT_CLIENTE_BENS WHERE CLIENTE = :Cliente
					AND SEQUENCIA = :Sequencia";

            // The model only carries the key parameters, and the row count is not checked, so
            // deleting a missing row does not fail.
            DbContext.Execute(SQL, new FatClienteBensModel { Cliente = cliente, Sequencia = sequencia }, transaction);
        }
    }
}
