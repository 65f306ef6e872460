/*
 * Empresa and Revenda are required ints, which pass even at 0; the two selection strings are
 * optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroDepartamentoVendedorRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public string DepartamentosSelecionados { get; set; }

        public string Selecionados { get; set; }
    }
}
