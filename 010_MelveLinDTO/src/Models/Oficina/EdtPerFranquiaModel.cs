/*
 * Adds a Required Tipo and TipoRateio, decimal ValFranquia, ValorServico and ValorPeca, and a
 * string flag to the fields of OsFranquiaModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class EdtPerFranquiaModel : OsFranquiaModel
    {
        [Required]
        public string Tipo { get; set; }
        [Required]
        public int TipoRateio { get; set; }
        public decimal ValFranquia { get; set; }
        public decimal ValorServico { get; set; }
        public decimal ValorPeca { get; set; }

        public string UtilizarValorFranquia { get; set; }
    }
}
