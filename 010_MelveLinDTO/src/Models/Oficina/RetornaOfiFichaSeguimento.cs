/*
 * Holds vehicle identification: chassis, plate, model, fabrication and model years, and fleet
 * code, with length and four-digit year limits.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaOfiFichaSeguimento
    {
        /// <summary>
        /// Required rejects null, empty and whitespace strings, so Chassi and Modelo must have text
        /// despite their nullable type. Placa and CodFrota may be null.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string? Chassi { get; set; }
        [MaxLength(7)]
        public string? Placa { get; set; }
        [Required]
        [MaxLength(20)]
        public string? Modelo { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }
        [MaxLength(20)]
        public string? CodFrota { get; set; }
    }
}
