/*
 * Six-field note key with validation limits: Empresa 0–999999, Revenda 0–99, NumeroNotaFiscal up
 * to 12 digits, SerieNotaFiscal up to 5 characters, TipoTransacao up to 3 and Contador 0–99999.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations;

    public class FatMovimentoCapaCigParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, so both string keys
        /// must hold text.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
    }
}
