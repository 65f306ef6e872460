/*
 * Holds the single key column MOTIVO, accepted only from 0 through 99 so it fits two digits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMotivoIncomingOrderBaseModel
    {
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("MOTIVO")]
        public int Motivo { get; set; }
    }
}
