/*
 * Reads and deletes JUN_PEDIDO_ITEM rows, either by EMPRESA and REVENDA or, more narrowly, by one
 * PEDIDO under them, through the DbContext inherited from BaseModulo. Each method forwards an
 * optional DbTransaction unchanged.
 */
using MelveLin.DTO.Models;

namespace MelveLin.Recapagem.Modulos
{
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Diagnostics.CodeAnalysis;
	using MelveLin.DTO.Models.Recapagem;
	using Infra.Modulos;
	using Infra.Interfaces;

	public partial class JunPedidoItemModulo : BaseModulo
	{
		/// <summary>
		/// Returns every item of every order under the EMPRESA and REVENDA pair.
		/// </summary>
		public List<JunPedidoItemModel> ObterListaJunPedidoItem(int empresa, int revenda, DbTransaction transaction = null)
		{
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PEDIDO Pedido,
                               ITEM Item,
                               COD_PRODUTO CodProduto,
                               QUANTIDADE Quantidade,
                               PRC_UNITARIO PrcUnitario
                          FROM JUN_PEDIDO_ITEM
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";
			return DbContext.ObterLista<JunPedidoItemModel>(sqlCommand: query, parameters: new { Empresa = empresa, Revenda = revenda }, transaction: transaction);
		}

		/// <summary>
		/// Returns the items of a single order; adding PEDIDO to the filter is the only difference
		/// from the list above.
		/// </summary>
		public List<JunPedidoItemModel> ObterListaJunPedidoItemPorPedido(int empresa, int revenda, int pedido, DbTransaction transaction = null)
		{
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PEDIDO Pedido,
                               ITEM Item,
                               COD_PRODUTO CodProduto,
                               QUANTIDADE Quantidade,
                               PRC_UNITARIO PrcUnitario
                          FROM JUN_PEDIDO_ITEM
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND PEDIDO = :Pedido";
			return DbContext.ObterLista<JunPedidoItemModel>(sqlCommand: query, parameters: new { Empresa = empresa, Revenda = revenda, Pedido = pedido }, transaction: transaction);
		}

		/// <summary>
		/// Despite its name, this runs a DELETE that removes every item row of the given order,
		/// then reports using the update message strings. An order with no items yields the
		/// no-update message even though nothing failed.
		/// </summary>
		public string AlteraRegistroJunPedidoItemPorPedido(int empresa, int revenda, int pedido, DbTransaction transaction = null)
		{
			string query = @"DELETE FROM JUN_PEDIDO_ITEM
                          WHERE EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and PEDIDO = :Pedido";
			if (DbContext.Execute(sqlCommand: query, parameters: new
			{
				Empresa = empresa,
				Revenda = revenda,
				Pedido = pedido,
			}, transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			return "Nenhum registro foi atualizado";
		}
	}
}
