/*
 * A reference contact: a required name of up to 30 characters, with an optional area code and
 * phone.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaFatReferente
    {
        [Required]
        [MaxLength(30)]
        public string Nome { get; set; }
        public int? Ddd { get; set; }
        public long? Telefone { get; set; }
    }
}
