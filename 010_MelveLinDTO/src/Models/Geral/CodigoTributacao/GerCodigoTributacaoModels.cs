/*
 * Maps one tax-code record to database columns, with Key on empresa and Required on eleven
 * members. Required never fails on the int and double members, and the nullable members have no
 * rule beyond the two S/N patterns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.CodigoTributacao
{
    public class gerCodigoTributacaoModels
    {
        /// <summary>
        /// Key marks only empresa; codTributacao is Required but not part of the key.
        /// </summary>
        [Key]
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO")]
        public int codTributacao { get; set; }

        [Required]
        [Column("DES_CODIGO_TRIBUTACAO")]
        public string descricaoCodTributacao { get; set; }

        /// <summary>
        /// No Range applies and Required cannot fail on a double, so any value, including a
        /// negative one, passes.
        /// </summary>
        [Required]
        [Column("BASE_ICM")]
        public double baseICMS { get; set; }

        [Required]
        [Column("SUBSTITUICAO")]
        public string substituicao { get; set; }

        [Required]
        [Column("CODIGO_NF")]
        public string codNF { get; set; }

        [Required]
        [Column("OPERACAO_FISCAL")]
        public string operacaoFiscal { get; set; }

        [Required]
        [Column("CODIGO_ECF_DE")]
        public string codigoEcfDE { get; set; }

        [Required]
        [Column("CODIGO_ECF_FE")]
        public string codigoEcfFE { get; set; }

        [Required]
        [Column("CODIGO_ECF_EX")]
        public string codigoEcfEX { get; set; }

        [Column("ALIQUOTA_ISSQN")]
        public double? aliquotaISSQN { get; set; }

        [Column("BCRED_ISEN_OUT")]
        public string baseReducaoIsenOut { get; set; }

        [Column("CODIGO_CST")]
        public string codCST { get; set; }

        [Required]
        [Column("ORIGEM")]
        public int origem { get; set; }

        [Column("CODIGO_CST_OUTRO")]
        public string codCSTOutro { get; set; }

        [Column("BASE_ICMS_NORMAL")]
        public double? baseICMSNormal { get; set; }

        [Column("PCT_BASE_ICMS_RETIDO")]
        public double? pacoteBaseICMSRetido { get; set; }

        [Column("OBRIGAR_CST_OUTRO_VEIC_USADOS")]
        public char? cstOutroVeiculoUsado { get; set; }

        [Column("PERC_RED_BASE_ICM")]
        public double? percRedBaseICM { get; set; }

        /// <summary>
        /// RegularExpression must match the whole text, so only S or N passes and a lowercase s
        /// fails; null passes because the attribute skips null and empty values.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim, N -> Não")]
        [Column("GRAVA_ISENTO_OUTROS")]
        public char? gravaIsentoOutros { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim, N -> Não")]
        [Column("REDUZ_IPI_COM_BASEICMSTST")]
        public char? reduzIpiComBaseicmstst { get; set; }
    }
}
