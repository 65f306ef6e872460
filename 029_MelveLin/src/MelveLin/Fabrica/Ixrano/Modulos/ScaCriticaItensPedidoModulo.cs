/*
 * Provides list, single-row, insert, update and delete access to the SCA_CRITICA_ITENS_PEDIDO
 * table, where a row is keyed by EMPRESA, REVENDA, SCA_PEDIDO and ITEM_ESTOQUE. Each statement
 * goes through the shared context with colon-prefixed named parameters, taken from an anonymous
 * object or a model. The optional transaction is passed on unchanged, so several of these calls
 * can commit or roll back together.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using System;
using MelveLin.ExceptionManager;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaCriticaItensPedidoModulo : BaseModulo
	{

		public ScaCriticaItensPedidoModulo() : this(null)
		{
		}

		public ScaCriticaItensPedidoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<ScaCriticaItensPedidoModel> ObterListaScaCriticaItensPedido(IDbTransaction transaction = null)
		{
			// The select list interleaves the five COD_ERRO columns with the data columns. The
			// aliases turn each into its model property name; for example, COD_ERRO3 becomes
			// CodErro3.
			string comando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SEGMENTO Segmento,
						COD_ERRO1 CodErro1,
						SCA_PEDIDO ScaPedido,
						COD_ERRO2 CodErro2,
						ITEM_ESTOQUE ItemEstoque,
						COD_ERRO3 CodErro3,
						QUANTIDADE Quantidade,
						COD_ERRO4 CodErro4,
						PENDENCIA Pendencia,
						COD_ERRO5 CodErro5
					FROM SCA_CRITICA_ITENS_PEDIDO ";

			// No parameters are bound, so the whole table is read without a filter.
			return DbContext.ObterLista<ScaCriticaItensPedidoModel>(comando, new { }, transaction);

		}

		public List<ScaCriticaItensPedidoModel> ObterListaScaCriticaItensPedido(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string comando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SEGMENTO Segmento,
						COD_ERRO1 CodErro1,
						SCA_PEDIDO ScaPedido,
						COD_ERRO2 CodErro2,
						ITEM_ESTOQUE ItemEstoque,
						COD_ERRO3 CodErro3,
						QUANTIDADE Quantidade,
						COD_ERRO4 CodErro4,
						PENDENCIA Pendencia,
						COD_ERRO5 CodErro5
					FROM SCA_CRITICA_ITENS_PEDIDO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			// Binding is by member name: the locals empresa and revenda feed :empresa and
			// :revenda.
			return DbContext.ObterLista<ScaCriticaItensPedidoModel>(comando, new { empresa, revenda }, transaction);

		}

		public ScaCriticaItensPedidoModel ObterRegistroScaCriticaItensPedido(ScaCriticaItensPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SEGMENTO Segmento,
						COD_ERRO1 CodErro1,
						SCA_PEDIDO ScaPedido,
						COD_ERRO2 CodErro2,
						ITEM_ESTOQUE ItemEstoque,
						COD_ERRO3 CodErro3,
						QUANTIDADE Quantidade,
						COD_ERRO4 CodErro4,
						PENDENCIA Pendencia,
						COD_ERRO5 CodErro5
					FROM SCA_CRITICA_ITENS_PEDIDO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido
					AND ITEM_ESTOQUE = :ItemEstoque";

			// The identifier must carry Empresa, Revenda, ScaPedido and ItemEstoque, the four
			// values that the WHERE clause binds.
			return DbContext.Obter<ScaCriticaItensPedidoModel>(comando, identificadorRegistro, transaction);

		}

		public string CriaRegistroScaCriticaItensPedido(ScaCriticaItensPedidoModel registro, IDbTransaction transaction = null)
		{
			// Each :Name placeholder is read from the model property with the same name. The
			// VALUES list only has to line up position by position with the column list above it.
			string comando = @"INSERT INTO SCA_CRITICA_ITENS_PEDIDO (
					EMPRESA,
					REVENDA,
					SEGMENTO,
					COD_ERRO1,
					SCA_PEDIDO,
					COD_ERRO2,
					ITEM_ESTOQUE,
					COD_ERRO3,
					QUANTIDADE,
					COD_ERRO4,
					PENDENCIA,
					COD_ERRO5)
					VALUES (
					:Empresa,
					:Revenda,
					:Segmento,
					:CodErro1,
					:ScaPedido,
					:CodErro2,
					:ItemEstoque,
					:CodErro3,
					:Quantidade,
					:CodErro4,
					:Pendencia,
					:CodErro5)";

			// A row count of zero yields the "Nenhum registro foi gravado" text instead of an
			// error, and database exceptions from this insert are not wrapped.
			if (DbContext.Execute(comando, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return $"Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaCriticaItensPedido(ScaCriticaItensPedidoModel registro, ScaCriticaItensPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key columns are in the SET list, so an update may move a row to a different
			// pedido or item. The old key arrives as the Original-prefixed parameters.
			string comando = @"UPDATE SCA_CRITICA_ITENS_PEDIDO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						SEGMENTO = :Segmento,
						COD_ERRO1 = :CodErro1,
						SCA_PEDIDO = :ScaPedido,
						COD_ERRO2 = :CodErro2,
						ITEM_ESTOQUE = :ItemEstoque,
						COD_ERRO3 = :CodErro3,
						QUANTIDADE = :Quantidade,
						COD_ERRO4 = :CodErro4,
						PENDENCIA = :Pendencia,
						COD_ERRO5 = :CodErro5
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND SCA_PEDIDO = :OriginalScaPedido
					AND ITEM_ESTOQUE = :OriginalItemEstoque";
			try
			{
				// For example, changing ItemEstoque from 10 to 12 binds :ItemEstoque = 12 and
				// :OriginalItemEstoque = 10 through the combined update model.
				if (DbContext.Execute(comando, new ScaCriticaItensPedidoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return $"Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				// Wraps any failure in BeltaroException with status 412 and appends the inner
				// exception's full text to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CRITICA_ITENS_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), statusCode: 412);
			}
		}

		public string ExcluiRegistroScaCriticaItensPedido(int Empresa, int Revenda, int ScaPedido, int ItemEstoque, IDbTransaction transaction = null)
		{
			string comando = @"DELETE FROM SCA_CRITICA_ITENS_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido
					AND ITEM_ESTOQUE = :ItemEstoque";
			try
			{
				// Only the four key properties are set on this model. Their names must match
				// :Empresa, :Revenda, :ScaPedido and :ItemEstoque exactly for the values to bind.
				var linhasAfetadas = DbContext.Execute(comando, new ScaCriticaItensPedidoModel { Empresa = Empresa, Revenda = Revenda, ScaPedido = ScaPedido, ItemEstoque = ItemEstoque }, transaction);
				if (linhasAfetadas > 0)
				{
					// Reports the actual affected count, which goes above one only when several
					// rows share these four key values.
					return $"{linhasAfetadas.ToString()} registro(s) excluído(s) com sucesso";
				}

				return $"Nenhum registro foi excluído.";
			}
			catch (Exception e)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CRITICA_ITENS_PEDIDO'." + e.ToString(), statusCode: 412);
			}
		}

	}
}
