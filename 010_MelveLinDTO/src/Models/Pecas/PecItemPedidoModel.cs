/*
 * Full order item record: the inherited key plus ordered, posted, linked and in-transit
 * quantities, status, dates, price, discount, invoice data and several external order, supplier
 * and status codes, each bound to a database column. Numeric limits come from Range and string
 * limits from MaxLength. Nullable members stay null when there is no value. Clone gives a copy
 * that can be changed without touching the source.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemPedidoModel: PecItemPedidoBaseModel, ICloneable
    {
        /// <summary>
        /// Range is inclusive, so QtdePedida accepts 0 to 99999 and 100000 or a negative quantity
        /// fails validation.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("QTDE_PEDIDA")]
        public int QtdePedida { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("QTDE_BAIXADA")]
        public  int QtdeBaixada { get; set; }

        /// <summary>
        /// Nullable dates let a record with no posting or issue date keep null instead of
        /// DateTime.MinValue.
        /// </summary>
        [Column("DTA_BAIXA")]
        public DateTime? DtaBaixa { get; set; }

        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("DTA_EMISSAO")]
        public DateTime? DtaEmissao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("QTDE_VINCULADA")]
        public int QtdeVinculada { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("QTDE_BO_TRANSPORTE")]
        public int QtdeBoTransporte { get; set; }

        [Column("PRECO_UNITARIO")]
        public decimal? PrecoUnitario { get; set; }

        /// <summary>
        /// PercDescLoteEconomico is a double while PrecoUnitario is a decimal, so applying the
        /// discount to the price needs an explicit conversion.
        /// </summary>
        [Column("PERC_DESC_LOTE_ECONOMICO")]
        public double? PercDescLoteEconomico { get; set; }

        /// <summary>
        /// MaxLength lets null through, so optional codes such as PedidoMontadora may be absent,
        /// but a present value longer than the limit fails; here 21 characters fail.
        /// </summary>
        [MaxLength(20)]
        [Column("PEDIDO_MONTADORA")]
        public string PedidoMontadora { get; set; }

        [Column("DTA_EMISSAO_NOTA")]
        public DateTime? DtaEmissaoNota { get; set; }

        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }

        [Column("DTA_PROVAVEL_RECEBIMENTO")]
        public DateTime? DtaProvavelRecebimento { get; set; }

        [Column("CONTATO")]
        public long? Contato { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        [MaxLength(20)]
        [Column("PEDIDO_DSH")]
        public string PedidoDsh { get; set; }

        [Column("ORDEM_ITEM_PEDIDO")]
        public int? OrdemItemPedido { get; set; }

        [Column("VENDEDOR_SOLICITANTE")]
        public int? VendedorSolicitante { get; set; }

        [MaxLength(10)]
        [Column("ORDER_SAP_PLR4")]
        public string OrderSapPlr4 { get; set; }

        [MaxLength(4)]
        [Column("ORDER_ITEM_SAP_PLR4")]
        public string OrderItemSapPlr4 { get; set; }

        [MaxLength(2)]
        [Column("FLAG_CANCEL_PLR4")]
        public string FlagCancelPlr4 { get; set; }

        [MaxLength(20)]
        [Column("PEDIDO_DIMS")]
        public string PedidoDims { get; set; }

        [Column("PEDIDO_MONTADORA_ITEM")]
        public int? PedidoMontadoraItem { get; set; }

        [MaxLength(10)]
        [Column("CD_PEDIDO_OV_RIM")]
        public string CdPedidoOvRim { get; set; }

        [Column("NUM_ITEM_OV_RIM")]
        public int? NumItemOvRim { get; set; }

        [Column("DT_PEDIDO_OV_RIM")]
        public DateTime? DtPedidoOvRim { get; set; }

        [MaxLength(3)]
        [Column("ORIGEM_ITEM_RIM")]
        public string OrigemItemRim { get; set; }

        [Column("MOTIVO_NAO_CRIADO")]
        public int? MotivoNaoCriado { get; set; }

        [Column("PEDIDO_DSH_ITEM")]
        public int? PedidoDshItem { get; set; }

        [MaxLength(20)]
        [Column("CD_FORNECEDOR_RIM")]
        public string CdFornecedorRim { get; set; }

        [MaxLength(100)]
        [Column("NM_FORNECEDOR_RIM")]
        public string NmFornecedorRim { get; set; }

        [Column("DT_PEDIDO_DSH_ITEM")]
        public DateTime? DtPedidoDshItem { get; set; }

        [MaxLength(2)]
        [Column("STATUS_ITEM_OV")]
        public string StatusItemOv { get; set; }

        [Column("STATUS_ITEM_ORDER_RIM")]
        public int? StatusItemOrderRim { get; set; }

        [MaxLength(10)]
        [Column("STATUS_PD001")]
        public string StatusPd001 { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of the runtime type. Every member is a value type,
        /// a nullable value or an immutable string, so the copy shares no state that one side can
        /// change for the other. Called on a PecItemPedidoUpdateModel, it returns that type with
        /// its Original fields included.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
