/*
 * Adds DES_MOTIVO, capped at 40 characters; it is not required, so null passes validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMotivoIncomingOrderModel : VwbMotivoIncomingOrderBaseModel
    {
        [MaxLength(40)]
        [Column("DES_MOTIVO")]
        public string DesMotivo { get; set; }
    }
}
