/*
 * Wraps one IdGarantia for the Edi request, bounded 0 to 9999999999 and mapped to column
 * ID_GARANTIA.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaEdiRequest
    {
        [Required]
        [Column("ID_GARANTIA")]
        [Range(0, 9999999999)]
        public long IdGarantia { get; set; }
    }
}
