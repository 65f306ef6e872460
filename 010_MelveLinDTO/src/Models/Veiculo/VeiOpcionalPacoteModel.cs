/*
 * Marks all four properties with [Key], so a row is identified only by Empresa, Pacote, Modelo and
 * Opcional together.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalPacoteModel
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string Pacote { get; set; }
        [Key]
        public string Modelo { get; set; }
        [Key]
        public int Opcional { get; set; }
    }
}
