/*
 * Has the same four fields and limits as GerLayoutDocumentosBalcaoModel but is a separate type, so
 * neither can be assigned to the other.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Geral.Models
{
    public class GerLayoutDocumentosModel
    {
        [Key]
        public int Id { get; set; }
        public int TipoDocumento { get; set; }
        [MaxLength(50)]
        public string Descricao { get; set; }
        [MaxLength(50)]
        public string Metodo { get; set; }
    }
}
