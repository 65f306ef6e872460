/*
 * Keys an optional PctIcms by Empresa, Revenda, Ano and Mes. Required cannot reject these ints, so
 * an absent value arrives as 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatIcmsSimplesNacionalModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Ano { get; set; }

        [Required]
        public int Mes { get; set; }

        public decimal? PctIcms { get; set; }
    }
}
