/*
 * Base model carrying a required Cliente key, mapped to column CLIENTE through the Column
 * attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FatClienteBaseModel
    {
        [Required]
        [Column("CLIENTE")]
        public int Cliente { get; set; }
    }
}
