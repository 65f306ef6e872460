/*
 * Pairs a required Empresa with a free-text Selecionados value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroVeiAcessorio
    {
        [Required]
        public int Empresa { get; set; }

        public string Selecionados { get; set; }
    }
}
