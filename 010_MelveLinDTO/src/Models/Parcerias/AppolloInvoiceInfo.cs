/*
 * Flat row shapes for invoice data plus a request envelope. InvoiceInfo puts order, invoice, item
 * and address fields into one record. It carries no serializer attributes, so any mapping has to
 * match these upper-case property names exactly. InvoiceRequest only pairs a header object with a
 * data-area object.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Each instance mixes order-level fields (PEDIDO, ORDER_ID), invoice-level fields
    /// (NUMERO_NOTA_FISCAL, TOT_NOTA_FISCAL) and item-level fields (ITEM_ESTOQUE, QUANTIDADE). The
    /// same invoice header can therefore repeat across many rows.
    /// </summary>
    public class InvoiceInfo
    {
        public string DISTRIBUITOR_CODE { get; set; }
        public string DEALER_CODE { get; set; }
        public int ORDER_ID { get; set; }
        public int ID { get; set; }
        public DateTime DTA_CRIACAO_CUMPAS { get; set; }
        public string PEDIDO { get; set; }
        public DateTime DTA_PEDIDO { get; set; }
        public int LINHA_FABRICA { get; set; }
        public int QUANTIDADE_BO { get; set; }
        public int QUANTIDADE_PEDIDA { get; set; }
        public string ITEM_ESTOQUE_PUB { get; set; }
        public string DES_ITEM_ESTOQUE { get; set; }
        public int NUMERO_NOTA_FISCAL { get; set; }
        public DateTime DTA_DOCUMENTO { get; set; }
        /// <summary>
        /// This is the only nullable date here. The other DateTime fields hold DateTime.MinValue
        /// when nothing sets them.
        /// </summary>
        public DateTime? DTA_PROCESSAMENTO { get; set; }
        public double TOT_NOTA_FISCAL { get; set; }
        public int ENDERECO_COBRANCA { get; set; }
        public string NOME { get; set; }
        public string LOGRADOURO_ENTREGA { get; set; }
        public string COMPLEMENTO_ENTREGA { get; set; }
        public string BAIRRO_ENTREGA { get; set; }
        public string MUNICIPIO_ENTREGA { get; set; }
        public string UF_ENTREGA { get; set; }
        public int CEP_ENTREGA { get; set; }
        public string LOGRADOURO_COBRANCA { get; set; }
        public string COMPLEMENTO_COBRANCA { get; set; }
        public string BAIRRO_COBRANCA { get; set; }
        public string MUNICIPIO_COBRANCA { get; set; }
        public string UF_COBRANCA { get; set; }
        public int CEP_COBRANCA { get; set; }
        public int QUANTIDADE { get; set; }
        /// <summary>
        /// VAL_DESCONTO is decimal, while the total fields are double. Arithmetic that mixes them
        /// needs an explicit cast.
        /// </summary>
        public decimal VAL_DESCONTO { get; set; }
        public double VAL_TOTAL_NOTA_ITEM { get; set; }
        public int ITEM_ESTOQUE { get; set; }
        public int QTD_SELECAO { get; set; }
        /// <summary>
        /// QTD_ATENDIDA is nullable, so "not yet served" is kept distinct from zero served.
        /// </summary>
        public int? QTD_ATENDIDA { get; set; }
        public string SITUACAO_ITEM { get; set; }
        public string DES_CONDICAO { get; set; }
    }

    public class InvoiceRequest
    {
        public InvoiceRequestHeader Header { get; set; }
        public InvoiceRequestDataArea DataArea { get; set; }
    }
}
