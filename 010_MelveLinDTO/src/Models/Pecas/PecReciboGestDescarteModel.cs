/*
 * Describes one PecReciboGestDescarte record on top of PecReciboGestDescarteBaseModel, which
 * supplies Id. Column attributes map each value to a column, and Range and MaxLength check its
 * size. Each Range upper bound is all nines for the digit count in its message. Cliente,
 * Fornecedor, DtaInicial and DtaFinal are nullable and have no Required.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteModel : PecReciboGestDescarteBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// 999999999999 has twelve digits, so 1000000000000 fails. The value exceeds int, which is
        /// why the type is long.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORDEM")]
        public int Ordem { get; set; }

        /// <summary>
        /// Nullable, so a record can have a Cliente, a Fornecedor, or neither.
        /// </summary>
        [Column("CLIENTE")]
        public Nullable<int> Cliente { get; set; }

        [Column("FORNECEDOR")]
        public Nullable<int> Fornecedor { get; set; }

        [Required]
        [Column("QUANTIDADE_RECIBO")]
        public double QuantidadeRecibo { get; set; }

        [Required]
        [Column("DTA_RECIBO")]
        public DateTime DtaRecibo { get; set; }

        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// The ten-digit bound 9999999999 is above int.MaxValue (2147483647), hence long.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("NRO_RECIBO")]
        public long NroRecibo { get; set; }

        [Column("DTA_INICIAL")]
        public Nullable<DateTime> DtaInicial { get; set; }

        [Column("DTA_FINAL")]
        public Nullable<DateTime> DtaFinal { get; set; }
    }
}
