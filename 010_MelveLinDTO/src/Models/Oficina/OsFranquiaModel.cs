/*
 * Provides five Required value-type fields that DadosFranquiaModel and EdtPerFranquiaModel
 * inherit; as value types they are never null, so an unset one reads as 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OsFranquiaModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public long Contato { get; set; }
        [Required]
        public int NroOs { get; set; }
    }
}
