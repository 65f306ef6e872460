/*
 * CumpasOrder is an order record whose numeric keys are decimal. It also stores the raw JSON
 * request beside its creation and update timestamps. CumpasOrderItem pairs a stock item with an
 * optional substitute and its available quantity.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasOrder
    {
        public decimal ID { get; set; }
        public decimal EMPRESA { get; set; }
        public decimal REVENDA { get; set; }
        public string DISTRIBUITOR_CODE { get; set; }
        public string DEALER_CODE { get; set; }
        public decimal ORDER_ID { get; set; }
        public DateTime DTA_CRIACAO_CUMPAS { get; set; }
        public DateTime DTA_CRIACAO_ERP { get; set; }
        public DateTime DTA_ATUALIZACAO_ERP { get; set; }
        /// <summary>
        /// Nullable, so a record can exist without the original payload.
        /// </summary>
        public string? JSON_REQUEST { get; set; }
    }

    public class CumpasOrderItem
    {
        public int ItemEstoque { get; set; }
        /// <summary>
        /// Null means the item has no substitute.
        /// </summary>
        public int? ItemEstoqueSubstituto { get; set; }
        public string ItemRecon { get; set; }
        public double QuantityAvailable { get; set; }
        public string ItemEstoquePublico { get; set; }
    }
}
