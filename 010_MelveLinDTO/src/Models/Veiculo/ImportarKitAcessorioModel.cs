/*
 * Carries the keys of a proposal negotiation plus KitSelecionado and Modelo; Required on the int
 * keys still passes when they hold 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ImportarKitAcessorioModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Proposta { get; set; }
        [Required]
        public int Negociacao { get; set; }
        public string KitSelecionado { get; set; }
        public string Modelo { get; set; }
    }
}
