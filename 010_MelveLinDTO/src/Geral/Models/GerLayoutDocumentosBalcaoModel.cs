/*
 * Holds one document layout row: an integer Id key, a numeric TipoDocumento and two text fields
 * each capped at 50 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Geral.Models
{
    public class GerLayoutDocumentosBalcaoModel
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
