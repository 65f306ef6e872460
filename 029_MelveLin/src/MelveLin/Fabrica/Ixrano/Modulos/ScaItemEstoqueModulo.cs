/*
 * Reads and writes rows of the SCA_ITEM_ESTOQUE table through the DbContext inherited from
 * BaseModulo, with one method per operation: list by company, fetch one row, insert, update and
 * delete. Every statement uses named bind parameters with a colon prefix, filled from the
 * properties of the object passed with the SQL, so property names must match the parameter names
 * exactly. Rows are addressed by EMPRESA plus ITEM_ESTOQUE. Writes return a Portuguese status
 * message rather than a row count, and each method passes its optional transaction through to
 * DbContext.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using MelveLin.DTO.Models.Helpers;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
namespace MelveLin.Fabrica.Ixrano.Modulos
{ 
	public class ScaItemEstoqueModulo: BaseModulo
	{
		public ScaItemEstoqueModulo() :
			this(null)
		{
		}
		
		/// <summary>
		/// The context is handed to BaseModulo, which exposes it as DbContext for every statement
		/// below.
		/// </summary>
		public ScaItemEstoqueModulo(IMelveLinDbContext dbContext) :
			base(dbContext)
		{
		}

		public List<ScaItemEstoqueModel> ObterListaScaItemEstoque(int empresa, IDbTransaction transaction = null)
		{
			// Column aliases match ScaItemEstoqueModel property names, so each column fills the
			// property of the same name. The only filter is the company, so every item of that
			// company is returned.
			var sql = $@"SELECT 
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						DATA_INI_VALIDADE DataIniValidade,
						DATA_FIM_VALIDADE DataFimValidade,
						PERC_DESC_PRECO PercDescPreco,
						IND_PRECO_CLIENTE IndPrecoCliente,
						ALIQ_PIS AliqPis,
						ALIQ_COFINS AliqCofins,
						PRECO_PUBLICO_BALCAO PrecoPublicoBalcao,
						TIPO_MARGEM_CONTR TipoMargemContr,
						COD_MARGEM_CONTR CodMargemContr,
						MARGEM_CONTR MargemContr,
						DES_MARGEM_CONTR DesMargemContr,
						MONOFASICO Monofasico
					FROM SCA_ITEM_ESTOQUE
						 WHERE EMPRESA = :empresa ";

			// The anonymous object supplies :empresa, and its property name matches the bind name.
			return DbContext.ObterLista<ScaItemEstoqueModel>(sql, new { empresa }, transaction);
		}

		public ScaItemEstoqueModel ObterRegistroScaItemEstoque(ScaItemEstoqueBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						DATA_INI_VALIDADE DataIniValidade,
						DATA_FIM_VALIDADE DataFimValidade,
						PERC_DESC_PRECO PercDescPreco,
						IND_PRECO_CLIENTE IndPrecoCliente,
						ALIQ_PIS AliqPis,
						ALIQ_COFINS AliqCofins,
						PRECO_PUBLICO_BALCAO PrecoPublicoBalcao,
						TIPO_MARGEM_CONTR TipoMargemContr,
						COD_MARGEM_CONTR CodMargemContr,
						MARGEM_CONTR MargemContr,
						DES_MARGEM_CONTR DesMargemContr,
						MONOFASICO Monofasico
					FROM SCA_ITEM_ESTOQUE
					WHERE EMPRESA = :Empresa
					  AND ITEM_ESTOQUE = :ItemEstoque";

			// Both key values come from the Empresa and ItemEstoque properties of
			// identificadorRegistro.
			return DbContext.Obter<ScaItemEstoqueModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroScaItemEstoque(ScaItemEstoqueModel registro, IDbTransaction transaction = null)
		{
			var sql = $@"INSERT INTO SCA_ITEM_ESTOQUE (
					EMPRESA,
					ITEM_ESTOQUE,
					DATA_INI_VALIDADE,
					DATA_FIM_VALIDADE,
					PERC_DESC_PRECO,
					IND_PRECO_CLIENTE,
					ALIQ_PIS,
					ALIQ_COFINS,
					PRECO_PUBLICO_BALCAO,
					TIPO_MARGEM_CONTR,
					COD_MARGEM_CONTR,
					MARGEM_CONTR,
					DES_MARGEM_CONTR,
					MONOFASICO)
					VALUES (
					:Empresa,
					:ItemEstoque,
					:DataIniValidade,
					:DataFimValidade,
					:PercDescPreco,
					:IndPrecoCliente,
					:AliqPis,
					:AliqCofins,
					:PrecoPublicoBalcao,
					:TipoMargemContr,
					:CodMargemContr,
					:MargemContr,
					:DesMargemContr,
					:Monofasico)";

			// A positive affected-row count means the insert took effect. Database errors are not
			// caught here, so they reach the caller unwrapped.
			if (DbContext.Execute(sql, registro, transaction, true) > 0) return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaItemEstoque(ScaItemEstoqueModel registro, ScaItemEstoqueBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET also rewrites EMPRESA and ITEM_ESTOQUE, so the key itself can change. For
			// example, if the original key is company 1, item 10, and registro.ItemEstoque is 12,
			// the row matched by the Original parameters becomes item 12.
			var sql = $@"UPDATE SCA_ITEM_ESTOQUE SET 
						EMPRESA = :Empresa,
						ITEM_ESTOQUE = :ItemEstoque,
						DATA_INI_VALIDADE = :DataIniValidade,
						DATA_FIM_VALIDADE = :DataFimValidade,
						PERC_DESC_PRECO = :PercDescPreco,
						IND_PRECO_CLIENTE = :IndPrecoCliente,
						ALIQ_PIS = :AliqPis,
						ALIQ_COFINS = :AliqCofins,
						PRECO_PUBLICO_BALCAO = :PrecoPublicoBalcao,
						TIPO_MARGEM_CONTR = :TipoMargemContr,
						COD_MARGEM_CONTR = :CodMargemContr,
						MARGEM_CONTR = :MargemContr,
						DES_MARGEM_CONTR = :DesMargemContr,
						MONOFASICO = :Monofasico
					WHERE EMPRESA = :OriginalEmpresa
					AND ITEM_ESTOQUE = :OriginalItemEstoque ";
			try
			{
				// ScaItemEstoqueUpdateModel combines the new values with the old key. The SQL
				// needs it to expose OriginalEmpresa and OriginalItemEstoque alongside the
				// new-value properties.
				if (DbContext.Execute(sql, new ScaItemEstoqueUpdateModel(registro, identificadorRegistro), transaction, true) > 0) return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado"; 
			}
			catch (System.Exception ex)
			{
				// Any failure is rethrown as a BeltaroException whose message ends with the full
				// text of the original exception, including its stack trace.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_ITEM_ESTOQUE '. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

		public string ExcluiRegistroScaItemEstoque(int Empresa, int ItemEstoque, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM SCA_ITEM_ESTOQUE WHERE EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque";
			try
			{
				// Only Empresa and ItemEstoque are set, and the other properties stay at their
				// defaults, because the DELETE binds only those two.
				var qtdRegistrosExcluidos = DbContext.Execute(sql, new ScaItemEstoqueModel
				{
					Empresa = Empresa,
					ItemEstoque = ItemEstoque
				}, transaction, true);

				// The count is put into the message, so one deleted row yields "1 registro(s)
				// excluído(s) com sucesso".
				if (qtdRegistrosExcluidos > 0) return $"{qtdRegistrosExcluidos} registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (System.Exception ex)
			{
				// The wrapping matches the update, but this constructor call passes only the
				// message.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_ITEM_ESTOQUE '." + ex.ToString());
			}
		}
	}
}
