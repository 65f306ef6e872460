/*
 * Client bank data: a required account number of up to 15 characters, an optional check digit of
 * up to 2, and bank and branch descriptions of up to 30 each.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaFatClienteBanco
    {
        [Required]
        [MaxLength(15)]
        public string ContaCorrente { get; set; }
        [MaxLength(2)]
        public string DigitoConta { get; set; }
        [MaxLength(30)]
        public string DesBanco { get; set; }
        [MaxLength(30)]
        public string DesAgencia { get; set; }
    }
}
