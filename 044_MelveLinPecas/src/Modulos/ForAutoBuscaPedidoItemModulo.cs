/*
 * Reads and writes item rows of FOR_AUTO_BUSCA_PEDIDO_ITEM through the DbContext inherited from
 * BaseModulo. Each SQL statement takes its named placeholders from the properties of the model
 * passed in. Items are fetched either for a whole order (company, dealer and order id) or as one
 * row by adding the SKU. Inserts and updates turn the affected-row count into a message string
 * rather than returning a flag.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class ForAutoBuscaPedidoItemModulo : BaseModulo
    {
        public List<ForAutoBuscaPedidoItemModel> ObterListaForAutoBuscaPedidoItem(ForAutoBuscaPedidoBaseModel identificadorRegistro)
	    {
            // A null key gives null rather than an empty list, so callers have to handle both
            // results.
            if (identificadorRegistro == null) return null;

            // Each column is aliased to the model's property name so the rows map onto
            // ForAutoBuscaPedidoItemModel.
            const string consulta = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ORDER_ID OrderId,
					SKU Sku,
					PRICE Price,
					QUANTITY Quantity,
					TOTAL_PRICE TotalPrice,
					ITEM_DISCOUNT_AMOUNT ItemDiscountAmount FROM FOR_AUTO_BUSCA_PEDIDO_ITEM  WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ORDER_ID = :OrderId";
            return DbContext.ObterLista<ForAutoBuscaPedidoItemModel>(consulta, identificadorRegistro);
		}

        public ForAutoBuscaPedidoItemModel ObterRegistroForAutoBuscaPedidoItem(ForAutoBuscaPedidoItemBaseModel identificadorRegistro)
        {
            const string consulta = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ORDER_ID OrderId,
					SKU Sku,
					PRICE Price,
					QUANTITY Quantity,
					TOTAL_PRICE TotalPrice,
					ITEM_DISCOUNT_AMOUNT ItemDiscountAmount FROM FOR_AUTO_BUSCA_PEDIDO_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ORDER_ID = :OrderId
					AND SKU = :Sku";
            return DbContext.Obter<ForAutoBuscaPedidoItemModel>(consulta, identificadorRegistro);
        }

        public string CriaRegistroForAutoBuscaPedidoItem(ForAutoBuscaPedidoItemModel registro)
        {
            const string comando = @"INSERT INTO FOR_AUTO_BUSCA_PEDIDO_ITEM (EMPRESA,
					REVENDA,
					ORDER_ID,
					SKU,
					PRICE,
					QUANTITY,
					TOTAL_PRICE,
					ITEM_DISCOUNT_AMOUNT) VALUES (:Empresa,
					:Revenda,
					:OrderId,
					:Sku,
					:Price,
					:Quantity,
					:TotalPrice,
					:ItemDiscountAmount)";

            return DbContext.Execute(comando, registro) > 0
                        ? "Registro gravado com sucesso"
				        : "Nenhum registro foi gravado";
        }

        public string AlteraRegistroForAutoBuscaPedidoItem(ForAutoBuscaPedidoItemModel registro, ForAutoBuscaPedidoItemBaseModel identificadorRegistro)
        {
            // The SET list also rewrites the key columns, so the row is found through the Original
            // placeholders. For example, to change an item's SKU from A to B, registro carries Sku
            // B and identificadorRegistro carries Sku A.
            const string comando = @"UPDATE FOR_AUTO_BUSCA_PEDIDO_ITEM SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					ORDER_ID = :OrderId,
					SKU = :Sku,
					PRICE = :Price,
					QUANTITY = :Quantity,
					TOTAL_PRICE = :TotalPrice,
					ITEM_DISCOUNT_AMOUNT = :ItemDiscountAmount WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ORDER_ID = :OriginalOrderId
					AND SKU = :OriginalSku";
            // Joins the new values and the old key into one object, so a single parameter source
            // supplies both the plain names and the Original-prefixed names.
            var modeloProcesso = new ForAutoBuscaPedidoItemUpdateModel(registro, identificadorRegistro);
            
            // A count of zero, as when no row has the original key, gives the "nothing updated"
            // message instead of failing.
            return DbContext.Execute(comando, modeloProcesso) > 0
                        ? "Registro atualizado com sucesso"
                        : "Nenhum registro foi atualizado";
        }
    }
}
