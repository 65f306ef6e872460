/*
 * Carries Empresa and Revenda with a list of part numbers and their maximum and minimum levels,
 * plus the AtualizaNivel switch.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class AlteraNiveisTslDsmRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        /// <summary>
        /// Unattributed, so the list may be null or empty.
        /// </summary>
        public List<AlteraNivelTslDsmRequest> NivelTslDsm { get; set; }
        public bool AtualizaNivel { get; set; }
    }

    public class AlteraNivelTslDsmRequest
    {
        /// <summary>
        /// Required and capped at 20 characters, so a blank or 21-character PartNumber fails.
        /// </summary>
        [Required(ErrorMessage = "A PartNumber é obrigatória.")]
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string PartNumber { get; set; }
        /// <summary>
        /// Nothing here checks that NivelMaximo is not below NivelMinimo.
        /// </summary>
        public double NivelMaximo { get; set; }
        public double NivelMinimo { get; set; }
    }
}
