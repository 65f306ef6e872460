/*
 * Adds a required chassis of up to 17 characters and an optional invoice client to the negotiation
 * keys.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class TotalNotaVendaVeiculosModel : VeiculoNegociacaoBaseModel
    {
        [Required]
        [StringLength(17, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string Chassi { get; set; }

        public int? ClienteEmissaoNf { get; set; }
    }
}
