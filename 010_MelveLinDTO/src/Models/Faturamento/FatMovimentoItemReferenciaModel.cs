/*
 * Describes one item reference row by its database columns. The base class holds an item's
 * seven-column key with a validation limit on each column, and the derived class adds a second,
 * optional key that points at another item. The Column attributes fix the column name each
 * property maps to, so renaming a property leaves the mapping unchanged.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoItemReferenciaBaseModel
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
        /// The upper bound is a long literal, so the Range(double, double) overload is chosen.
        /// Every value up to 999999999999 still passes.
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
    }

    /// <summary>
    /// No Ref property is Required and the numeric ones are nullable, so a row with no reference
    /// validates with all of them null. MaxLength treats null as valid, so the two string lengths
    /// are only checked when a value is set.
    /// </summary>
    public class FatMovimentoItemReferenciaModel : FatMovimentoItemReferenciaBaseModel
    {
        [Column("REF_EMPRESA")]
        public int? RefEmpresa { get; set; }
        [Column("REF_REVENDA")]
        public int? RefRevenda { get; set; }
        [Column("REF_NUMERO_NOTA_FISCAL")]
        public long? RefNumeroNotaFiscal { get; set; }
        [MaxLength(5)]
        [Column("REF_SERIE_NOTA_FISCAL")]
        public string RefSerieNotaFiscal { get; set; }
        [MaxLength(3)]
        [Column("REF_TIPO_TRANSACAO")]
        public string RefTipoTransacao { get; set; }
        [Column("REF_CONTADOR")]
        public int? RefContador { get; set; }
        [Column("REF_ORDEM")]
        public int? RefOrdem { get; set; }
        [Column("REF_ITEM_NF")]
        public int? RefItemNf { get; set; }
    }
}
