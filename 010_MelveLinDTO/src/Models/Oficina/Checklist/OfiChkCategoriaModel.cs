/*
 * The base type holds only the CATEGORIA number, so code that needs just the key can use it. The
 * derived type adds a required DesCategoria of at most 40 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina.Checklist
{
    public class OfiChkCategoriaBaseModel
    {
        [Column("CATEGORIA")]
        public int Categoria { get; set; }
    }

    public class OfiChkCategoriaModel : OfiChkCategoriaBaseModel
    {
        [Required]
        [MaxLength(40)]
        [Column("DES_CATEGORIA")]
        public string DesCategoria { get; set; }
    }
}
