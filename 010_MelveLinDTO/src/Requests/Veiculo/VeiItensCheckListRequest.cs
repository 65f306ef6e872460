/*
 * Bounds empresa, revenda, checklist and checklistUpdate to positive values and desChecklist to 40
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiItensCheckListRequest
    {
        /// <summary>
        /// The upper bound equals int.MaxValue, so this range, like the one on revenda, only
        /// rejects zero and negatives.
        /// </summary>
        [Required]
        [Range(1, 2147483647)]
        public int empresa { get; set; }

        [Required]
        [Range(1, 2147483647)]

        public int revenda { get; set; }

        [Required]
        [Range(1, 99999)]
        public int checklist { get; set; }

        [Required]
        [MaxLength(40, ErrorMessage = "Descrição do Checklist tem que ser no máximo de 40 caracteres.")]
        public string desChecklist { get; set; }

        [Required]
        [Range(1, 99999)]
        public int checklistUpdate { get; set; }

    }
}
