/*
 * Required Rateio number and optional description, with no Empresa or Revenda.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class CTBRateioModelOrigemPag
    {
        [Required]
        public int Rateio { get; set; }
        public string? DesRateio { get; set; }
    }
}
