/*
 * Seller data: a required name of up to 50 characters, an optional numeric CPF and a user code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaDadosVendedor
    {
        [Required]
        [MaxLength(50)]
        public string Nome { get; set; }
        public long? Cpf { get; set; }
        public int Usuario { get; set; }
    }
}
