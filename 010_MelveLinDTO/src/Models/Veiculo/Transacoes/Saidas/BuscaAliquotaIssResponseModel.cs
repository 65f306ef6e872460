/*
 * Result row whose Column attributes name its source columns: BASE_ICM, OPERACAO_FISCAL,
 * ISENTO_OUTRO and ALIQUOTA_ISSQN.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaAliquotaIssResponseModel
    {
        [Column("BASE_ICM")]
        public decimal BaseIcm { get; set; }
        [Required]
        [Column("OPERACAO_FISCAL")]
        public char OperacaoFiscal { get; set; }
        /// <summary>
        /// IsentoOutro is a nullable char, so a null column value stays null instead of becoming
        /// '\0'.
        /// </summary>
        [Column("ISENTO_OUTRO")]
        public char? IsentoOutro { get; set; }
        [Column("ALIQUOTA_ISSQN")]
        public decimal AliquotaIssqn { get; set; }
    }
}
