/*
 * Defines the data shapes of the DSM integration: result rows read from stock data (introduction,
 * reception, delivery, lost sale, balance and correction) and request objects for parts for sale,
 * price updates, orders, stock adjustments, stock removal and TSL warehouse messages. The trailing
 * comments name the column each value comes from. The request types carry StringLength, Range and
 * RegularExpression annotations, whose Portuguese messages appear only when a validator runs over
 * the object. Several fields start with fixed defaults, such as owner id "1000", stock id "1" and
 * currency "BRL".
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaIntegracaoDsmResult
    {
    }


    public class ScaDsmPartIntStockIntroductionResult
    {
        /// <summary>
        /// Both dates are nullable, so a part with no recorded sale or entry keeps null here
        /// instead of DateTime.MinValue.
        /// </summary>
        public DateTime? UltimaVendaPeca { get; set; } //DTA_ULTIMA_VENDA
        public DateTime? PrimeiraEntradaPeca { get; set; } //DTA_PRIMEIRA_ENTRADA
        public double QtdeDisponivel { get; set; }   //QTD_OH_LIVRE
        public double QtdeContabil { get; set; } //QTD_OH
        public string DsmAop { get; set; }
        public string DsmWarehouse { get; set; }
        public string ItemEstoquePub { get; set; } //COD_ITEM_PUB
        /// <summary>
        /// Starts as "NOT BINNED", so a row whose location is never assigned still carries this
        /// text rather than null.
        /// </summary>
        public string Localizacao { get; set; } = "NOT BINNED";
    }

    /// <summary>
    /// Pairs the last purchase with the last entry, each as a quantity and a nullable date, for one
    /// item in the place named by DsmAop and DsmWarehouse.
    /// </summary>
    public class ScaDsmPartReceptionResult
    {
        public double QtdUltimaCompra { get; set; } // QTD_ULTIMA_COMPRA
        public DateTime? DtaUltCompra { get; set; } // DTA_ULTIMA_COMPRA
        public double QtdUltEntrada { get; set; } // QTD_ULTIMA_ENTRADA
        public DateTime? DtaUltEntrada { get; set; } // DTA_ULTIMA_ENTRADA
        public string DsmAop { get; set; }
        public string DsmWarehouse { get; set; }
        public string ItemEstoquePub { get; set; }
    }

    /// <summary>
    /// One part movement: the requisition date and quantity, with NroLancamento and NroOS tying it
    /// to a posting and a service order; Tipo keeps the TIPO column as text.
    /// </summary>
    public class ScaDsmPartDeliveryResult
    {
        public DateTime? DtaRequisicao { get; set; } //DTA_REQUISICAO
        public double Quantidade { get; set; } // QTD_PECA
        public string DsmAop { get; set; }
        public string DsmWarehouse { get; set; }
        public int NroLancamento { get; set; } // NRO_LANCAMENTO
        public int NroOS { get; set; } //NRO_OS
        public string ItemEstoquePub { get; set; } //COD_ITEM_PUB
        public string Tipo { get; set; } //TIPO
    }

    public class ScaDsmLostSaleResult
    {
        public DateTime? DtaVendaPerdida { get; set; } //DTA_VENDA_PERDIDA
        public double Quantidade { get; set; } //QTD_PECA
        public string DsmAop { get; set; }
        public string DsmWarehouse { get; set; }
        public string ItemEstoquePub { get; set; } //COD_ITEM_PUB
    }

    /// <summary>
    /// The QTD_OH_LIVRE value lands in QtdeAvaliacao here, while
    /// ScaDsmPartIntStockIntroductionResult puts the same column in QtdeDisponivel.
    /// </summary>
    public class ScaDsmSetStockBalanceResult
    {
        public double QtdeAvaliacao { get; set; }//QTD_OH_LIVRE
        public double QtdeContabil { get; set; }//QTD_OH
        public string DsmAop { get; set; }
        public string DsmWarehouse { get; set; }
        public string ItemEstoquePub { get; set; } //COD_ITEM_PUB
    }

    /// <summary>
    /// Adds location and dates to the balance fields, and keeps the numeric ItemEstoque beside the
    /// text code ItemEstoquePub.
    /// </summary>
    public class ScaDsmPartCorrectionResult
    {
        public double QtdeAvaliacao { get; set; } //QTD_OH_LIVRE
        public string Locacao { get; set; } //LOCALIZACAO
        public DateTime? DtaSaida { get; set; } //DTA_ULTIMA_VENDA
        public double QtdeContabil { get; set; } //QTD_OH
        public DateTime? DtaPrimEntrada { get; set; } //DTA_PRIMEIRA_ENTRADA
        public string DsmAop { get; set; }
        public string DsmWarehouse { get; set; }
        public string ItemEstoquePub { get; set; } //COD_ITEM_PUB
        public int ItemEstoque { get; set; }
    }

    public class ScaDsmPartForSaleIntroduction
    {
        /// <summary>
        /// StringLength caps the id at 5 characters; {0} becomes the property name and {1} the
        /// limit, giving "O campo AssortmenteOperatorId não pode exceder 5 caracteres." for a
        /// 6-character value.
        /// </summary>
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string AssortmenteOperatorId { get; set; }
        public string AssortmentOwnerId { get; set; } = "1000";
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string PartNumber { get; set; }
        public DateTime ValidFrom { get; set; } //DTA_INICIO_VALIDADE
        /// <summary>
        /// Range is built with int bounds on a double, so a price of 150.75 passes while -1 or
        /// 10000000 fails validation.
        /// </summary>
        [Range(0,9999999,ErrorMessage ="O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public double Price { get; set; } //VLR_VENDA
        public string Currency { get; set; } = "BRL";
        /// <summary>
        /// RegularExpression must match the whole value, so 'S' and 'N' pass, 's' or 'X' fail, and
        /// a null flag is not checked at all.
        /// </summary>
        [RegularExpression("[SN]" ,ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public char? ScaPecaEnvioDsm { get; set; }
        public int ItemEstoque { get; set; }
    }

    /// <summary>
    /// Same fields and limits as ScaDsmPartForSaleIntroduction, without the send flag and
    /// ItemEstoque.
    /// </summary>
    public class ScaDsmPartPriceUpdate
    {
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string AssortmenteOperatorId { get; set; }
        public string AssortmentOwnerId { get; set; } = "1000";
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string PartNumber { get; set; }
        public DateTime ValidFrom { get; set; } //DTA_INICIO_VALIDADE
        [Range(0,9999999,ErrorMessage ="O campo de {0} pode ter um valor entre {1} e {2}. ")]
        public double Price { get; set; } //VLR_VENDA
        public string Currency { get; set; } = "BRL";
    }

    /// <summary>
    /// All quantities are strings, not numbers, so the caller formats them; the defaults fill
    /// customer type, forecast base, point of sale, stock id and line number.
    /// </summary>
    public class ScaDsmPartOrder
    {       
        public string BackOrderQuantity { get; set; } // SE O RETORNO FOR POSITIVO
        public string BookedQuantity { get; set; } //RETORNA O VALOR SE O BACKORDER FOR = 0
        public string CustomerName { get; set; } // RAZAO SOCIAL DO CLIENTE
        public string CustomerNumber { get; set; } // CGC DO CLIENTE
        public DateTime OrderTimestamp { get; set; } // DATA E HORA DA COMPRA EX: yyyy-MM-ddTHH:mm:ss
        public string OrderType { get; set; } // TIPO DA VENDA RETAIL/EXECUTIVE
        public string OrderedQuantity { get; set; } // QUANTIDADE PEDIDA
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string AssortmenteOperatorId { get; set; }
        public string AssortmentOwnerId { get; set; } = "1000";
        public string CustomerType { get; set; } = "Normal";
        /// <summary>
        /// ForecastBase is the text "true", not a bool, so a JSON serializer writes it as a quoted
        /// string.
        /// </summary>
        public string ForecastBase { get; set; } = "true";
        public string PointOfSale { get; set; } = "OTC";
        public string WarehouseId { get; set; }
        public string OrderNumber { get; set; }
        public string PartNumber { get; set; }
        public string StockId { get; set; } = "1";
        /// <summary>
        /// Starts as an empty string rather than null, so the line number is present even when
        /// never set.
        /// </summary>
        public string OrderLineNumber { get; set; } = "";
    }

    /// <summary>
    /// Quantity has no Range check, so validation accepts both negative and positive adjustments.
    /// </summary>
    public class ScaDsmStockAdjustment
    {
        public double Quantity { get; set; }
        public string ReasonForAdjustment { get; set; } //MOTIVO DO AJUST EX: Ajustes e Pesquisas Físicas de Estoque
        public DateTime StockAdjustmentTime { get; set; } //DATA E HORA 
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string AssortmenteOperatorId { get; set; }
        public string AssortmentOwnerId { get; set; } = "1000";
        public string WarehouseId { get; set; }
        public string PartNumber { get; set; }
        public string StockId { get; set; } = "1";
        public int ItemEstoque { get; set; }
    }

    /// <summary>
    /// Carries only identifiers and a time; the operator id and part number are limited to 5 and 20
    /// characters.
    /// </summary>
    public class ScaDsmRemovePartInStock
    {
        public DateTime Time { get; set; }
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string AssortmenteOperatorId { get; set; }
        public string AssortmentOwnerId { get; set; } = "1000";
        public string WarehouseId { get; set; }
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string PartNumber { get; set; }
        public string StockId { get; set; } = "1";
    }

    /// <summary>
    /// Unlike the other request types, AssortmentOwnerId has no default here and stays null unless
    /// set.
    /// </summary>
    public class ScaDsmTslMessageWarehouse
    {
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string AssortmenteOperatorId { get; set; }
        public DateTime SendTime { get; set; }
        public string DeliveryCustomerNumber { get; set; }
        public string Id { get; set; }
        public string ProductionTSL { get; set; }
        public string ReplenishmentLevel { get; set; }
        public string AssortmentOwnerId { get; set; }
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string PartNumber { get; set; }
    }
}
