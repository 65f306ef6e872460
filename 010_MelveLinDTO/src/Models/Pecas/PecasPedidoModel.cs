/*
 * Describes one order line together with item details: identifiers, quantities requested, received
 * and linked, dates, prices, external order references and display fields such as the item
 * description and name. DataAnnotations bound numbers by digit count and strings by length.
 * Nullable properties and strings without Required are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecasPedidoModel
    {
        public char? DrtRennotia { get; set; }

        /// <summary>
        /// Required cannot fail on an int, so an unset ItemPublico stays 0 and passes Range;
        /// 10000000 would be rejected.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemPublico { get; set; }

        public char? ItemDeFabrica { get; set; }

        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Grupo { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text; MaxLength then caps Pedido at 7
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(7)]
        public string Pedido { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// These quantity fields accept 0 to 99999 whole units; a negative value fails Range.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int QtdePedida { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int QtdeBaixada { get; set; }

        public DateTime? DtaBaixa { get; set; }

        [Required]
        public char Situacao { get; set; }

        public DateTime? DtaEmissao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int QtdeVinculada { get; set; }

        /// <summary>
        /// QtdeBoTransporte allows up to 9999999, a wider bound than the other quantities.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int QtdeBoTransporte { get; set; }

        /// <summary>
        /// The unit price is decimal and the discount percentage is double, so the percentage may
        /// carry binary rounding that the price does not.
        /// </summary>
        public decimal? PrecoUnitario { get; set; }
        public double? PercDescLoteEconomico { get; set; }

        [MaxLength(20)]
        public string PedidoMontadora { get; set; }

        public DateTime? DtaEmissaoNota { get; set; }

        public long? NumeroNotaFiscal { get; set; }

        public DateTime? DtaProvavelRecebimento { get; set; }

        public long? Contato { get; set; }

        public int? NroOs { get; set; }

        [MaxLength(20)]
        public string PedidoDsh { get; set; }

        public int? OrdemItemPedido { get; set; }
        public int? VendedorSolicitante { get; set; }

        /// <summary>
        /// MaxLength lets null through, so these optional references are only length-checked when
        /// present.
        /// </summary>
        [MaxLength(10)]
        public string OrderSapPlr4 { get; set; }

        [MaxLength(4)]
        public string OrderItemSapPlr4 { get; set; }

        [MaxLength(2)]
        public string FlagCancelPlr4 { get; set; }

        [MaxLength(20)]
        public string PedidoDims { get; set; }

        public int? PedidoMontadoraItem { get; set; }

        [MaxLength(10)]
        public string CdPedidoOvRim { get; set; }

        public int? NumItemOvRim { get; set; }

        public DateTime? DtPedidoOvRim { get; set; }

        [MaxLength(3)]
        public string OrigemItemRim { get; set; }

        /// <summary>
        /// No MaxLength applies to this field or to the two status descriptions, so their length is
        /// unchecked.
        /// </summary>
        public string DescMotivoNaoCriado { get; set; }

        public int? PedidoDshItem { get; set; }

        [MaxLength(20)]
        public string CdFornecedorRim { get; set; }

        [MaxLength(100)]
        public string NmFornecedorRim { get; set; }

        public DateTime? DtPedidoDshItem { get; set; }

        public string DescStatusItemOv { get; set; }

        public string DescStatusItemOrderRim { get; set; }

        [MaxLength(10)]
        public string StatusPd001 { get; set; }

        [MaxLength(100)]
        public string MotivoNaoCriadoPd001 { get; set; }

        [MaxLength(24)]
        public string ItemEdicao { get; set; }

        /// <summary>
        /// The only required text among the display fields, limited to 90 characters.
        /// </summary>
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [MaxLength(50)]
        public string Nome { get; set; }
    }
}
