/*
 * Wraps one IdGarantia, bounded 0 to 9999999999, whose Column attribute names the database column
 * ID_GARANTIA.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaClawRequest
    {
        [Required]
        [Column("ID_GARANTIA")]
        [Range(0, 9999999999)]
        public long IdGarantia { get; set; }
    }
}
