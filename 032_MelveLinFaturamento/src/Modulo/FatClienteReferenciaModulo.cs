/*
 * Reads and writes FAT_CLIENTE_REFERENCIA rows keyed by client and sequence, through the inherited
 * DbContext with an optional transaction. The class declares no constructor, so it is built
 * through the base class's parameterless constructor. Unlike the payment and replacement-interval
 * modules, its write methods return nothing and ignore the affected-row count. An update or delete
 * that matches no row therefore ends without an error.
 */
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteReferenciaModulo : MelveLin.Infra.Modulos.BaseModulo
	{
		public List<FatClienteReferenciaModel> ObterListaFatClienteReferencia(int cliente, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						TIPO Tipo,
						NOME Nome,
						DDD Ddd,
						TELEFONE Telefone,
						CONTATO Contato,
						PARECER Parecer
					FROM FAT_CLIENTE_REFERENCIA
						WHERE CLIENTE = :cliente ";
			// Returns all references of the client in whatever order the database produces, since
			// there is no ORDER BY.
			return base.DbContext.ObterLista<FatClienteReferenciaModel>(sql, new { cliente = cliente }, transaction);
		}

		/// <summary>
		/// Sequencia comes from the caller, because nothing here generates it.
		/// </summary>
		public void CriaRegistroFatClienteReferencia(FatClienteReferenciaModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO FAT_CLIENTE_REFERENCIA (
					CLIENTE,
					SEQUENCIA,
					TIPO,
					NOME,
					DDD,
					TELEFONE,
					CONTATO,
					PARECER)
					VALUES (
					:Cliente,
					:Sequencia,
					:Tipo,
					:Nome,
					:Ddd,
					:Telefone,
					:Contato,
					:Parecer)";
			base.DbContext.Execute(sql, registro, transaction);
		}
		
		public void AlteraRegistroFatClienteReferencia(FatClienteReferenciaModel registro, FatClienteReferenciaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Client and sequence are in the SET list too, so an update can renumber the row. The
			// Original* values locate the row as it was.
			string sql = @"UPDATE FAT_CLIENTE_REFERENCIA SET 
						CLIENTE = :Cliente,
						SEQUENCIA = :Sequencia,
						TIPO = :Tipo,
						NOME = :Nome,
						DDD = :Ddd,
						TELEFONE = :Telefone,
						CONTATO = :Contato,
						PARECER = :Parecer
					WHERE
						CLIENTE = :OriginalCliente
					AND SEQUENCIA = :OriginalSequencia";
			base.DbContext.Execute(sql, new FatClienteReferenciaUpdateModel(registro, identificadorRegistro), transaction);
		}
		
		public void ExcluiRegistroFatClienteReferencia(int cliente, int sequencia, IDbTransaction transaction = null) 
        {
			string sql = @"DELETE FROM FAT_CLIENTE_REFERENCIA WHERE CLIENTE = :Cliente
					AND SEQUENCIA = :Sequencia";
			// The model only carries the two key values used by the DELETE.
			base.DbContext.Execute(sql, new FatClienteReferenciaModel(){Cliente = cliente, Sequencia = sequencia}, transaction);
		}
	}
}
