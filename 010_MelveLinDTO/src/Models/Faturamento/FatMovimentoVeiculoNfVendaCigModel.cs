/*
 * Holds one vehicle sale invoice row in which vehicle, model and chassis text are required and
 * length-capped, while the invoice number, dates and codes are nullable and optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoVeiculoNfVendaCigModel
    {
        public long? NumeroNotaFiscal { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }
        /// <summary>
        /// Eight digits stay below int's maximum of 2147483647; Required cannot fail on an int, so
        /// Range alone rejects negatives.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
        [MaxLength(70)]
        public string Nome { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public char? Fisjur { get; set; }
        public int? GrupoManutencao { get; set; }
        public char? Tipo { get; set; }
        public char? SubtipoTransacao { get; set; }
    }
}
