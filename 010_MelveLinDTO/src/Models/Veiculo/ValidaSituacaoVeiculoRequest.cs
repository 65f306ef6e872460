/*
 * Input for validating a Situacao on one vehicle. Empresa, Revenda, Veiculo and Chassi are
 * required, while Situacao and RespostaPergunta are optional strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ValidaSituacaoVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public string Veiculo { get; set; }
        
        [Required]
        public string Chassi { get; set; }
        public string Situacao { get; set; }
        public string RespostaPergunta { get; set; }
    }
}
