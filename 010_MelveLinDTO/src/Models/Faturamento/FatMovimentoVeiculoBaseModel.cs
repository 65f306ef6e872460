/*
 * Holds a seven-column movement key with database column names and validation limits. The
 * constraints match FatMovimentoItemReferenciaBaseModel, though Contador is declared before
 * TipoTransacao here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoVeiculoBaseModel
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
        /// The long upper bound selects the Range(double, double) overload. On the string columns,
        /// MaxLength accepts null, so only Required rejects a missing series or transaction type.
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
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORDEM")]
        public int Ordem { get; set; }
    }
}
