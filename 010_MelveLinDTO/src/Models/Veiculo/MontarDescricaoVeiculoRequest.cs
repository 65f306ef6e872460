/*
 * Asks for a vehicle description to be built. Empresa, Revenda and Veiculo are required, while
 * Chassi and DescricaoPadrao may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class MontarDescricaoVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        public string DescricaoPadrao { get; set; }
    }
}
