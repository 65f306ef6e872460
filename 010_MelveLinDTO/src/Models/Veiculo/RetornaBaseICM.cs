/*
 * Pairs a decimal with a one-character code; Required cannot reject either value type.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaBaseICM
    {
        [Required]
        public decimal BaseIcm { get; set; }
        [Required]
        public char OperacaoFiscal { get; set; }
    }
}
