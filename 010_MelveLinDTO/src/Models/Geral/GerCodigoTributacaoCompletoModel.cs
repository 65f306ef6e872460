/*
 * Declares the full tax-code record as a subclass of GerCodigoTributacaoBaseModel, adding
 * properties that are each bound to a database column through a Column attribute and checked by
 * data-annotation validation. Text fields carry MaxLength limits, flags are single chars, and the
 * optional columns use nullable types or unmarked strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCodigoTributacaoCompletoModel : GerCodigoTributacaoBaseModel
    {
        /// <summary>
        /// MaxLength counts characters and lets null through, so Required is what rejects a missing
        /// value here; a 31-character text fails.
        /// </summary>
        [Required]
        [System.ComponentModel.DataAnnotations.MaxLength(30)]
        [Column("DES_CODIGO_TRIBUTACAO")]
        public string DesCodigoTributacao { get; set; }

        [Required]
        [Column("BASE_ICM")]
        public decimal BaseIcm { get; set; }

        [Required]
        [Column("SUBSTITUICAO")]
        public char Substituicao { get; set; }

        [Required]
        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        [Column("CODIGO_NF")]
        public string CodigoNf { get; set; }

        [Required]
        [Column("OPERACAO_FISCAL")]
        public char OperacaoFiscal { get; set; }

        [Required]
        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        [Column("CODIGO_ECF_DE")]
        public string CodigoEcfDe { get; set; }

        [Required]
        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        [Column("CODIGO_ECF_FE")]
        public string CodigoEcfFe { get; set; }

        [Required]
        [System.ComponentModel.DataAnnotations.MaxLength(2)]
        [Column("CODIGO_ECF_EX")]
        public string CodigoEcfEx { get; set; }

        /// <summary>
        /// The nullable properties from here on hold null when the column has no value, and
        /// validation never demands them.
        /// </summary>
        [Column("ALIQUOTA_ISSQN")]
        public double? AliquotaIssqn { get; set; }

        [Column("BCRED_ISEN_OUT")]
        public char? BcredIsenOut { get; set; }

        /// <summary>
        /// Not Required, so null passes, while a value of up to 3 characters is accepted.
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        [Column("CODIGO_CST")]
        public string CodigoCst { get; set; }

        /// <summary>
        /// Range keeps Origem to a single digit: 0 and 9 pass, and 10 or -1 fail with the one-digit
        /// message.
        /// </summary>
        [Required]
        [System.ComponentModel.DataAnnotations.Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("ORIGEM")]
        public int Origem { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(3)]
        [Column("CODIGO_CST_OUTRO")]
        public string CodigoCstOutro { get; set; }

        [Column("BASE_ICMS_NORMAL")]
        public decimal? BaseIcmsNormal { get; set; }

        [Column("PCT_BASE_ICMS_RETIDO")]
        public decimal? PctBaseIcmsRetido { get; set; }

        [Column("OBRIGAR_CST_OUTRO_VEIC_USADOS")]
        public char? ObrigarCstOutroVeicUsados { get; set; }

        [Column("PERC_RED_BASE_ICM")]
        public decimal? PercRedBaseIcm { get; set; }

        [Column("GRAVA_ISENTO_OUTROS")]
        public char? GravaIsentoOutros { get; set; }

        [Column("REDUZ_IPI_COM_BASEICMSTST")]
        public char? ReduzIpiComBaseicmstst { get; set; }
    }
}
