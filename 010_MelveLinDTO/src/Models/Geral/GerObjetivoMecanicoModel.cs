/*
 * Monthly parts and labour objective for one Mecanico, keyed by Empresa, Revenda, Mecanico and
 * AnoMes, with Range limits that cap each key's digit count.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerObjetivoMecanicoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Mecanico { get; set; }

        /// <summary>
        /// Range 0 to 999999 allows up to six digits; a negative value fails validation.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int AnoMes { get; set; }
        /// <summary>
        /// The two objective values are nullable doubles with no Range, unlike the department
        /// model's decimals.
        /// </summary>
        public double? ValObjetivoPecas { get; set; }
        public double? ValObjetivoMo { get; set; }
    }
}
