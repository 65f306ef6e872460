/*
 * Carries one revision-coupon transmission, checked through DataAnnotations. Each Range limits a
 * number to a digit count: Km runs from 0 to 99999999, so the nine-digit 100000000 fails, and
 * every negative value fails too.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCupomRevisaoTransmissaoModel
    {
        public int? NumTransmissao { get; set; }

        /// <summary>
        /// An int always holds a value, so Required never fails on the int fields here. The Range
        /// is what rejects a value such as 10 for Operacao.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Operacao { get; set; }

        /// <summary>
        /// A char also always holds a value, so an unset PlanoDeRevisao still passes Required as
        /// the character zero.
        /// </summary>
        [Required]
        public char PlanoDeRevisao { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Km { get; set; }
            
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int UnidadeRevisao { get; set; }

        public DateTime? DtaRevisao { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public long? NumeroNotaFiscal { get; set; }

        /// <summary>
        /// MaxLength checks only length, so a null SerieNotaFiscal passes validation.
        /// </summary>
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        public decimal? ValRevisao { get; set; }

        public int? Consultor { get; set; }

        [MaxLength(50)]
        public string NomeConsultor { get; set; }


        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        
        public DateTime? DtaEntradaSaida { get; set; }

        
        public DateTime? DtaNcr { get; set; }


        [MaxLength(8)]
        public string? ContaRevisor { get; set; }

        [MaxLength(17)]
        public string? Chassi { get; set; }

        [MaxLength(21)]
        public string? Baumuster { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOsCupom { get; set; }
    }
}
