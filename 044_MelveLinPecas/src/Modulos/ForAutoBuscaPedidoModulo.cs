/*
 * Persists order headers of FOR_AUTO_BUSCA_PEDIDO through the inherited DbContext: a listing for
 * one company and dealer, a single read by company, dealer and order id, an insert and a keyed
 * update. Every query aliases each column to the matching property name, so rows map straight onto
 * ForAutoBuscaPedidoModel. The insert and the update both write all 33 columns, in the same order
 * in their column lists and placeholders. Writes report their outcome as a message string built
 * from the affected-row count.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class ForAutoBuscaPedidoModulo : BaseModulo
    {
        public List<ForAutoBuscaPedidoModel> ObterListaForAutoBuscaPedido(int empresa, int revenda)
	    {
            // No order filter is applied, so every order of the company and dealer comes back. The
            // anonymous object's lowercase names match the lowercase :empresa and :revenda
            // placeholders, unlike the capitalised names used elsewhere in this class.
            const string consulta = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ORDER_ID OrderId,
					PUBLIC_ID PublicId,
					ORDER_STATUS OrderStatus,
					ORDER_TOTAL_PRICE OrderTotalPrice,
					ORDER_DISCOUNT_AMOUNT OrderDiscountAmount,
					ORDER_SHIPMENT_PRICE OrderShipmentPrice,
					ORDER_PRICE OrderPrice,
					ORDER_PURCHASE_DATE OrderPurchaseDate,
					ORDER_PAYMENT_DATE OrderPaymentDate,
					ORDER_INSTRUCTIONS OrderInstructions,
					PAYMENT_CODE PaymentCode,
					PAYMENT_INSTALLMENTS PaymentInstallments,
					PAYMENT_TRANSACTION_ID PaymentTransactionId,
					CUSTOMER_NAME CustomerName,
					CUSTOMER_EMAIL CustomerEmail,
					CUSTOMER_TYPE CustomerType,
					CUSTOMER_DOCUMENT CustomerDocument,
					CUSTOMER_TELEPHONE CustomerTelephone,
					CUSTOMER_STATE_REGISTRY CustomerStateRegistry,
					SHIPMENT_CODE ShipmentCode,
					ADDRESS_TYPE AddressType,
					FULL_NAME FullName,
					STREET Street,
					STREET_NUMBER StreetNumber,
					COMPLEMENT Complement,
					NEIGHBORHOOD Neighborhood,
					CITY City,
					CITY_STATE CityState,
					POSTCODE Postcode,
					COUNTRY Country,
					IBGE Ibge FROM FOR_AUTO_BUSCA_PEDIDO  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return DbContext.ObterLista<ForAutoBuscaPedidoModel>(consulta, new { empresa, revenda });
		}

        public ForAutoBuscaPedidoModel ObterRegistroForAutoBuscaPedido(ForAutoBuscaPedidoBaseModel identificadorRegistro)
        {
            // A null key returns null without reaching the database.
            if (identificadorRegistro == null) return null;

            // Reads one order by its three-part key. The select list is the same as the listing's,
            // so a column added to the table has to be added to both queries to reach the model.
            const string consulta = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ORDER_ID OrderId,
					PUBLIC_ID PublicId,
					ORDER_STATUS OrderStatus,
					ORDER_TOTAL_PRICE OrderTotalPrice,
					ORDER_DISCOUNT_AMOUNT OrderDiscountAmount,
					ORDER_SHIPMENT_PRICE OrderShipmentPrice,
					ORDER_PRICE OrderPrice,
					ORDER_PURCHASE_DATE OrderPurchaseDate,
					ORDER_PAYMENT_DATE OrderPaymentDate,
					ORDER_INSTRUCTIONS OrderInstructions,
					PAYMENT_CODE PaymentCode,
					PAYMENT_INSTALLMENTS PaymentInstallments,
					PAYMENT_TRANSACTION_ID PaymentTransactionId,
					CUSTOMER_NAME CustomerName,
					CUSTOMER_EMAIL CustomerEmail,
					CUSTOMER_TYPE CustomerType,
					CUSTOMER_DOCUMENT CustomerDocument,
					CUSTOMER_TELEPHONE CustomerTelephone,
					CUSTOMER_STATE_REGISTRY CustomerStateRegistry,
					SHIPMENT_CODE ShipmentCode,
					ADDRESS_TYPE AddressType,
					FULL_NAME FullName,
					STREET Street,
					STREET_NUMBER StreetNumber,
					COMPLEMENT Complement,
					NEIGHBORHOOD Neighborhood,
					CITY City,
					CITY_STATE CityState,
					POSTCODE Postcode,
					COUNTRY Country,
					IBGE Ibge FROM FOR_AUTO_BUSCA_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ORDER_ID = :OrderId";
            return DbContext.Obter<ForAutoBuscaPedidoModel>(consulta, identificadorRegistro);
        }

        public string CriaRegistroForAutoBuscaPedido(ForAutoBuscaPedidoModel registro)
        {
            // Every value, the key included, comes from registro, so OrderId must already be
            // filled in; nothing here generates it.
            const string comando = @"INSERT INTO FOR_AUTO_BUSCA_PEDIDO (EMPRESA,
					REVENDA,
					ORDER_ID,
					PUBLIC_ID,
					ORDER_STATUS,
					ORDER_TOTAL_PRICE,
					ORDER_DISCOUNT_AMOUNT,
					ORDER_SHIPMENT_PRICE,
					ORDER_PRICE,
					ORDER_PURCHASE_DATE,
					ORDER_PAYMENT_DATE,
					ORDER_INSTRUCTIONS,
					PAYMENT_CODE,
					PAYMENT_INSTALLMENTS,
					PAYMENT_TRANSACTION_ID,
					CUSTOMER_NAME,
					CUSTOMER_EMAIL,
					CUSTOMER_TYPE,
					CUSTOMER_DOCUMENT,
					CUSTOMER_TELEPHONE,
					CUSTOMER_STATE_REGISTRY,
					SHIPMENT_CODE,
					ADDRESS_TYPE,
					FULL_NAME,
					STREET,
					STREET_NUMBER,
					COMPLEMENT,
					NEIGHBORHOOD,
					CITY,
					CITY_STATE,
					POSTCODE,
					COUNTRY,
					IBGE) VALUES (:Empresa,
					:Revenda,
					:OrderId,
					:PublicId,
					:OrderStatus,
					:OrderTotalPrice,
					:OrderDiscountAmount,
					:OrderShipmentPrice,
					:OrderPrice,
					:OrderPurchaseDate,
					:OrderPaymentDate,
					:OrderInstructions,
					:PaymentCode,
					:PaymentInstallments,
					:PaymentTransactionId,
					:CustomerName,
					:CustomerEmail,
					:CustomerType,
					:CustomerDocument,
					:CustomerTelephone,
					:CustomerStateRegistry,
					:ShipmentCode,
					:AddressType,
					:FullName,
					:Street,
					:StreetNumber,
					:Complement,
					:Neighborhood,
					:City,
					:CityState,
					:Postcode,
					:Country,
					:Ibge)";

            // One or more affected rows gives the success message, and zero gives the "nothing
            // recorded" message.
            return DbContext.Execute(comando, registro) > 0
                        ? "Registro gravado com sucesso"
				        : "Nenhum registro foi gravado";
        }

        public string AlteraRegistroForAutoBuscaPedido(ForAutoBuscaPedidoModel registro, ForAutoBuscaPedidoBaseModel identificadorRegistro)
        {
            // All 33 columns are overwritten, key included, and the target row is matched by the
            // Original placeholders. For example, passing OrderId 200 in registro and 100 in
            // identificadorRegistro rewrites the row whose ORDER_ID is 100 so that it becomes 200.
            const string comando = @"UPDATE FOR_AUTO_BUSCA_PEDIDO SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					ORDER_ID = :OrderId,
					PUBLIC_ID = :PublicId,
					ORDER_STATUS = :OrderStatus,
					ORDER_TOTAL_PRICE = :OrderTotalPrice,
					ORDER_DISCOUNT_AMOUNT = :OrderDiscountAmount,
					ORDER_SHIPMENT_PRICE = :OrderShipmentPrice,
					ORDER_PRICE = :OrderPrice,
					ORDER_PURCHASE_DATE = :OrderPurchaseDate,
					ORDER_PAYMENT_DATE = :OrderPaymentDate,
					ORDER_INSTRUCTIONS = :OrderInstructions,
					PAYMENT_CODE = :PaymentCode,
					PAYMENT_INSTALLMENTS = :PaymentInstallments,
					PAYMENT_TRANSACTION_ID = :PaymentTransactionId,
					CUSTOMER_NAME = :CustomerName,
					CUSTOMER_EMAIL = :CustomerEmail,
					CUSTOMER_TYPE = :CustomerType,
					CUSTOMER_DOCUMENT = :CustomerDocument,
					CUSTOMER_TELEPHONE = :CustomerTelephone,
					CUSTOMER_STATE_REGISTRY = :CustomerStateRegistry,
					SHIPMENT_CODE = :ShipmentCode,
					ADDRESS_TYPE = :AddressType,
					FULL_NAME = :FullName,
					STREET = :Street,
					STREET_NUMBER = :StreetNumber,
					COMPLEMENT = :Complement,
					NEIGHBORHOOD = :Neighborhood,
					CITY = :City,
					CITY_STATE = :CityState,
					POSTCODE = :Postcode,
					COUNTRY = :Country,
					IBGE = :Ibge WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ORDER_ID = :OriginalOrderId";
            // The statement reads both the plain and the Original-prefixed names from this one
            // object, so the update model must expose the new values from registro and the old key
            // from identificadorRegistro.
            var modeloProcesso = new ForAutoBuscaPedidoUpdateModel(registro, identificadorRegistro);
            
            // When no row matches the original key, the count is zero and the "nothing updated"
            // message is returned.
            return DbContext.Execute(comando, modeloProcesso) > 0
                        ? "Registro atualizado com sucesso"
                        : "Nenhum registro foi atualizado";
        }
    }
}
