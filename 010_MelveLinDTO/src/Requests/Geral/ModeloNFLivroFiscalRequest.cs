/*
 * Binds each field to a column name and validates a code of at most three characters, a
 * description of up to 100, and two optional S-or-N flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Geral 
{
    public class ModeloNFLivroFiscalRequest
    {
        [Required]
        [MaxLength(3, ErrorMessage = "Tamanho máximo do Código Modelo NF Uso Fiscal é de no máximo 3 caracteres.")]
        [Column("COD_MODELO_NF_USOFISCAL")]
        public string codModeloNfUsofiscal { get; set; }

        [MaxLength(100, ErrorMessage = "Tamanho máximo de Descrição do Modelo é de no máximo de 100 caracteres.")]
        [Column("DES_MODELO")]
        public string desModelo { get; set; }

        /// <summary>
        /// Null passes the pattern; a set value must be exactly 'S' or 'N'.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        [Column("INTEGRACAO_LIVRO_FISCAL")]
        public char? integracaoLivroFiscal { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        [Column("INTEGRA_SPED_PIS_COFINS")]
        public char? integraSpedPisCofins { get; set; }

        /// <summary>
        /// Has no column mapping, unlike codModeloNfUsofiscal, and is required separately with the
        /// same three-character cap.
        /// </summary>
        [Required]
        [MaxLength(3, ErrorMessage = "Tamanho máximo do Código Modelo NF Uso Fiscal para atualização é de no máximo 3 caracteres.")]
        public string codModeloNfUsofiscalUpdate { get; set; }
    }
}
