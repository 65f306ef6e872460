/*
 * Gathers a customer's identity, address and phones with a vehicle's chassis, model, year and id,
 * plus the invoice date and number, applying length limits to most strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoCapaCsiModel
    {
        /// <summary>
        /// A char can never be null, so Required on it cannot fail; an unset value is '\0'.
        /// </summary>
        [Required]
        public char Fisjur { get; set; }
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }
        /// <summary>
        /// MaxLength(14) limits the raw document number, while CpfCgcFormatado below has no limit,
        /// so a formatted copy with punctuation can be longer.
        /// </summary>
        [MaxLength(14)]
        public string CpfCgc { get; set; }
        public string CpfCgcFormatado { get; set; }
        [MaxLength(50)]
        public string Municipio { get; set; }
        [MaxLength(2)]
        public string Uf { get; set; }
        public string Endereco { get; set; }
        [MaxLength(50)]
        public string Bairro { get; set; }
        public int? Cep { get; set; }

        /// <summary>
        /// Area code and number are kept in separate nullable fields, with the number as long? so
        /// longer numbers fit.
        /// </summary>
        public int? DddTelefone1 { get; set; }

        public long? Telefone1 { get; set; }
        public int? DddTelefone2 { get; set; }
        public long? Telefone2 { get; set; }
        /// <summary>
        /// Required and capped at 17 characters, so both a missing chassis and a longer one fail
        /// validation.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        [MaxLength(9)]
        public string Ano { get; set; }
        [Required]
        public DateTime DtaEntradaSaida { get; set; }
        /// <summary>
        /// Accepts 0 through 999,999,999,999, so a thirteen-digit number such as 1,000,000,000,000
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
    }
}
