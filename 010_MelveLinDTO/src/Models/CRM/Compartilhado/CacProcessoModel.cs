/*
 * Checks a process record with data annotations, which run during model validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class CacProcessoModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int, because a missing value binds as 0. It is
        /// the Range of 1 to 999999 that rejects 0.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Range accepts null, so CodigoProcesso may be left out entirely, and 0 is accepted too.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "O valor deve estar entre 0 e 99999.")]
        public int? CodigoProcesso { get; set; }

        [Required]
        [MaxLength(80, ErrorMessage = "O campo Descrição permite no máximo 80 caracteres.")]
        public string Descricao { get; set; }

        /// <summary>
        /// RegularExpression must match the whole string, so only "S" or "N" pass, while null or
        /// empty skips the check.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo Inativo permite apenas um caracteres.")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]

        public string Inativo { get; set; }
        /// <summary>
        /// The same whole-string rule applies here, so only "V" or "S" are accepted.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo Tipo permite apenas um caracteres.")]
        [RegularExpression("[VS]", ErrorMessage = "V->Verificação Processo  S->Simulação de Atendimento")]
        public string Tipo { get; set; }
    }
}
