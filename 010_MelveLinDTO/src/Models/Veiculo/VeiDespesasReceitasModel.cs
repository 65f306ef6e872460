/*
 * Editable revenue or expense entry with validation: Empresa and Despesa numbers, a description of
 * up to 40 characters, a one-letter Sinal and an optional inactive flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDespesasReceitasModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Despesa { get; set; }

        [Required]
        [MaxLength(40, ErrorMessage = "O campo permite no máximo 40 caracteres.")]
        public string Descricao { get; set; }

        [Required]
        [MaxLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        public string Sinal { get; set; }

        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so only "S" or "N" pass. A
        /// null or empty value skips the check.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        public string InativoParaManutencao { get; set; }

    }
}
