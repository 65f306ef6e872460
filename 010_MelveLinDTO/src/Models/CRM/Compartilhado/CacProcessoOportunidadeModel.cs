/*
 * Declares an input body whose DataAnnotations give each error message inline, so model validation
 * returns these texts unchanged.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class CacProcessoOportunidadeModel
    {
        /// <summary>
        /// An omitted Empresa binds as 0 and fails Range(1, 999999), so the range, not Required, is
        /// what rejects a missing value.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        [Range(0, 99999, ErrorMessage = "O valor deve estar entre 0 e 99999.")]
        public int? CodigoOportunidade { get; set; }

        [Required]
        [MaxLength(80, ErrorMessage = "O campo Descrição permite no máximo 80 caracteres.")]
        public string Descricao { get; set; }

        /// <summary>
        /// RegularExpression must match the whole value, so only "V" or "S" pass and "v" fails;
        /// null or empty passes both checks, since Tipo is not Required.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo Tipo permite apenas um caracteres.")]
        [RegularExpression("[VS]", ErrorMessage = " V->Verificação Processo  S->Simulação de Atendimento ")]
        public string Tipo { get; set; }

    }
}
