/*
 * Print document type with a Key-marked Id and a description of at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
   public class TipoDocumentoImpressaoModel
   {
      [Key]
      public int Id { get; set; }

      [MaxLength(50)]
      public string Descricao { get; set; }
   }
}
