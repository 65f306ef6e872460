/*
 * Identifies an Empresa, Revenda and Usuario, all required; ReintegrarSalesforceModel extends it
 * with a Proposta number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ObterInputVisiveisConsultaPropostaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
    }
}
