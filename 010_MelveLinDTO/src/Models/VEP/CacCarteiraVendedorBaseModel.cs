/*
 * Holds the four integer columns EMPRESA, REVENDA, VENDEDOR and CLIENTE that together identify one
 * seller-portfolio row; each is marked Required and mapped to its column by name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VEP
{
    public class CacCarteiraVendedorBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }

        [Required]
        [Column("CLIENTE")]
        public int Cliente { get; set; }
    }
}
