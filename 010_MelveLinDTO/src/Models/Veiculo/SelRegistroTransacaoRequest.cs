/*
 * A request with four Required integers, which still pass validation at zero, plus an unvalidated
 * vehicle string, a single character and a free-form string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroTransacaoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Proposta { get; set; }
        [Required]
        public int Usuario { get; set; }
        public string Veiculo { get; set; }
        public char NovoUsado { get; set; }
        public string Selecionados { get; set; }
    }
}
