/*
 * Validates Empresa (1–999999) and FamiliaGrupo (1–999) plus an optional description of at most 30
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiGrupoFamiliasRequest
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Numero da Empresa deve ser entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "Numero do Grupo da Familia deve ser entre 1 e 999.")]
        public int FamiliaGrupo { get; set; }

        /// <summary>
        /// As a plain int it is 0 when omitted, which this range rejects, so every request must
        /// supply a value from 1 to 999.
        /// </summary>
        [Range(1, 999, ErrorMessage = "Numero do Grupo da Familia deve ser entre 1 e 999.")]
        public int FamiliaGrupoUpdate { get; set; }

        [MaxLength(30, ErrorMessage = "Descrição da Familia Grupo tem que ser no máximo 30 caracteres.")]
        public string DesFamiliaGrupoUpdate    { get; set; }
    }
}
