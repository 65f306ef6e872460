/*
 * Carries required Empresa and Revenda, with an optional Veiculo and a Selecionados string for the
 * reservation Vendedor selection.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroReservaVeiculoVendedorRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        public string Selecionados { get; set; }
    }
}
