/*
 * Marks all four properties with [Key], which adds metadata only; no validation attribute
 * constrains any value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiOpcionalSelRegistroRequest
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string Pacote { get; set; }
        [Key]
        public string Modelo { get; set; }
        [Key]
        public string Selecionados { get; set; }
    }
}
