/*
 * Base type holding Empresa and Revenda, each marked Required and mapped by Column to the EMPRESA
 * and REVENDA columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RelCigRennotiaBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
