/*
 * Holds only the VIA_TRANSPORTE key, marked [Key] and limited to 0–99, so 100 fails;
 * FatViaTransporteModel extends it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatViaTransporteBaseModel
    {
        [Key]
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("VIA_TRANSPORTE")]
        public int ViaTransporte { get; set; }
    }
}
