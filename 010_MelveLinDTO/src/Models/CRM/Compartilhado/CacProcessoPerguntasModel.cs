/*
 * Declares a validated input body, and model validation applies each range and length rule before
 * a handler runs. Empresa, Revenda and CodigoProcesso must be at least 1, so an omitted value,
 * bound as 0, is rejected.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class CacProcessoPerguntasModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        [Required]
        [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
        public int CodigoProcesso { get; set; }

        /// <summary>
        /// Both nullable codes accept 0 to 99999 or null, since Range skips null, so leaving either
        /// out passes.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "O valor deve estar entre 0 e 99999.")]
        public int? CodigoPergunta { get; set; }

        [Range(0, 99999, ErrorMessage = "O valor deve estar entre 0 e 99999.")]
        public int? CodigoOportunidade { get; set; }

        [Required]
        [MaxLength(2000, ErrorMessage = "O campo Descrição permite no máximo 2000 caracteres.")]
        public string Descricao { get; set; }

        /// <summary>
        /// Peso is not nullable, so an omitted value becomes 0, which Range(0, 99) accepts.
        /// </summary>
        [Range(0, 99, ErrorMessage = "O valor deve estar entre 0 e 99.")]
        public int Peso { get; set; }

        /// <summary>
        /// Only the single characters "S" or "N" match the whole pattern, and null or empty passes
        /// because Inativo is not Required.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo Inativo permite apenas um caracteres.")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string Inativo { get; set; }

        /// <summary>
        /// A 2001-character PlanoDeAcao fails MaxLength, while null passes.
        /// </summary>
        [MaxLength(2000, ErrorMessage = "O campo Plano de Ação permite no máximo 2000 caracteres.")]
        public string PlanoDeAcao { get; set; }

    }
}
