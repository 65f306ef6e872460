/*
 * Holds ValVeiculo as a required decimal, with ValFrete and ValSeguro optional and left null when
 * absent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiNegociacaoAux
    {
        [Required]
        public decimal ValVeiculo { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
    }
}
