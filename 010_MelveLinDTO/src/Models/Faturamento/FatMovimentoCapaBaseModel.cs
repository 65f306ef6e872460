/*
 * Defines the keys shared by an invoice header: Empresa, Revenda, invoice number and series,
 * transaction type and Contador, each marked Required. Range limits match the digit counts stated
 * in their messages, and the two strings are capped by MaxLength.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoCapaBaseModel
    {
        /// <summary>
        /// Range includes both ends, so 0 and 999999 pass and 1000000 fails with the six-digit
        /// message.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        [Required]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        [Required]
        public int Revenda { get; set; }

        [Range(0, 999999999999, ErrorMessage = "Número da nota fiscal pode ter um máximo de 12 digitos")]
        [Required]
        public long NumeroNotaFiscal { get; set; }

        [MaxLength(5, ErrorMessage = "Número máximo de caracteres da série da nota fiscal deve ser de 5.")]
        [Required]
        public string SerieNotaFiscal { get; set; }

        [MaxLength(3, ErrorMessage = "Número máximo de caracteres do tipo de transação deve ser de 3.")]
        [Required]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// With a 0 to 99999 range, 100000 fails with the five-digit message.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "Contador da nota fiscal pode ter um máximo de 5 digitos")]
        [Required]
        public int Contador { get; set; }
    }
}
