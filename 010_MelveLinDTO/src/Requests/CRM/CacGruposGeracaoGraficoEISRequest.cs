/*
 * Validated request for one group of a company, sending the group key together with grupoUpdate
 * and desGrupoUpdate, each checked by data annotations.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM
{
    public class CacGruposGeracaoGraficoEISRequest
    {
        #region Totalizador

        /// <summary>
        /// Range starts at 1, so an empresa left out of the payload binds as 0 and fails
        /// validation.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor da Empresa deve estar entre 1 e 999999.")]
        public int empresa { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "O valor do Grupo deve estar entre 1 e 999999.")]
        public int grupo { get; set; }

        /// <summary>
        /// Required rejects null and empty strings, and MaxLength caps the text at 150 characters.
        /// </summary>
        [Required]
        [MaxLength(150, ErrorMessage = "Tamanho máximo da Descrição do Grupo é de 150 caracteres.")]
        public string desGrupoUpdate { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "O valor do Grupo deve estar entre 1 e 999999.")]
        public int grupoUpdate { get; set; }

        #endregion
    }
}
