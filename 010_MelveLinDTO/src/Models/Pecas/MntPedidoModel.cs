/*
 * Describes one order header row: DataAnnotations validate each property, and each Column
 * attribute names the database column the property maps to. Range limits cap numeric fields by
 * digit count, MaxLength caps string lengths, and the nullable properties are the optional ones.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class MntPedidoModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int, so an unset Empresa stays 0 and still passes
        /// Range; 1000000 is rejected, as is any negative value.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// For strings, Required rejects null, empty and whitespace-only values, and MaxLength then
        /// allows up to 7 characters.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("PEDIDO")]
        public string Pedido { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("OBSERVACAO_PADRAO")]
        public int ObservacaoPadrao { get; set; }

        [Column("DTA_DISTRIBUICAO")]
        public DateTime? DtaDistribuicao { get; set; }

        /// <summary>
        /// A char is never null, so Required cannot reject an unset Tipo; it simply stays '\0'.
        /// </summary>
        [Required]
        [Column("TIPO")]
        public char Tipo { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CONDICAO")]
        public int Condicao { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("DTA_EMISSAO")]
        public DateTime? DtaEmissao { get; set; }

        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("VIA_TRANSPORTE")]
        public int ViaTransporte { get; set; }

        [Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("NUM_TRANSMISSAO")]
        public int NumTransmissao { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("COMPRADOR")]
        public string Comprador { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("VENDEDOR")]
        public string Vendedor { get; set; }

        [Required]
        [Column("PGTO_48HS")]
        public char Pgto48hs { get; set; }

        [Required]
        [Column("TRANSMITIR")]
        public char Transmitir { get; set; }

        /// <summary>
        /// MaxLength lets null through, so this optional column may be left unset.
        /// </summary>
        [MaxLength(17)]
        [Column("CHASSI_ZENTEMEX")]
        public string ChassiZentemex { get; set; }

        [Column("KM_ZENTEMEX")]
        public int? KmZentemex { get; set; }

        [Column("SG_ZENTEMEX")]
        public int? SgZentemex { get; set; }

        [Column("TRANSPORTADORA_ZENTEMEX")]
        public int? TransportadoraZentemex { get; set; }

        [MaxLength(2)]
        [Column("TIPO_PEDIDO_VW")]
        public string TipoPedidoVw { get; set; }

        /// <summary>
        /// No length limit applies here, unlike PedMontadora, which names the same column with a
        /// 20-character cap.
        /// </summary>
        [Column("PEDIDO_MONTADORA")]        
        public string PedidoMontadora { get; set; }

        [Column("MOTIVO")]
        public int? Motivo { get; set; }

        [Column("DTA_PREVISTA_ENTREGA")]
        public DateTime? DtaPrevistaEntrega { get; set; }

        /// <summary>
        /// Unlike most integer fields, Usuario has no Required or Range, so any int, negative
        /// included, passes validation.
        /// </summary>
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [MaxLength(20)]
        [Column("PEDIDO_DSH")]
        public string PedidoDsh { get; set; }

        [MaxLength(50)]
        [Column("TIPO_PEDIDO_PLR")]
        public string TipoPedidoPlr { get; set; }

        [Column("NUMERO_OS")]
        public int? NumeroOs { get; set; }

        [Column("TIPO_PEDIDO_SELROZO")]
        public char? TipoPedidoSelrozo { get; set; }

        [MaxLength(10)]
        [Column("PEDIDO_SELROZO")]
        public string PedidoSelrozo { get; set; }

        [Column("COTACAO_GESTAO")]
        public int? CotacaoGestao { get; set; }

        /// <summary>
        /// Typed long, so this optional number may exceed the int range.
        /// </summary>
        [Column("NUMERO_COTACAO_COMLINK")]
        public long? NumeroCotacaoComlink { get; set; }

        [MaxLength(20)]
        [Column("PEDIDO_DIMS")]
        public string PedidoDims { get; set; }

        [Column("TIPO_PEDIDO_SCANIA")]
        public char? TipoPedidoScania { get; set; }

        [MaxLength(50)]
        [Column("SCA_OBSERVACAO")]
        public string ScaObservacao { get; set; }

        [Column("TIPO_PEDIDO_RIM")]
        public int? TipoPedidoRim { get; set; }

        [Column("TIPO_SOLICITACAO_RIM")]
        public int? TipoSolicitacaoRim { get; set; }

        /// <summary>
        /// Names the same PEDIDO_MONTADORA column as PedidoMontadora, so both properties describe
        /// one column, and a change to that column touches both.
        /// </summary>
        [MaxLength(20)]
        [Column("PEDIDO_MONTADORA")]
        public string PedMontadora { get; set; }

        /// <summary>
        /// Likewise names the same PEDIDO_DSH column as PedidoDsh, with the same 20-character
        /// limit.
        /// </summary>
        [MaxLength(20)]
        [Column("PEDIDO_DSH")]
        public string PedDsh { get; set; }

        /// <summary>
        /// Held to 10 characters; its column name differs from the property name.
        /// </summary>
        [MaxLength(10)]
        [Column("CD_PEDIDO_OV_RIM")]
        public string PedOv { get; set; }

    }
}
