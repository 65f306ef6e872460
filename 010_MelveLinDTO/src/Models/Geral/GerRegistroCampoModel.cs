/*
 * Describes the field layout of a text record: each field names its process and record, a type
 * code, starting position, length, decimals, alignment, padding character, date format, decimal
 * separator and default value. Two static classes list the character codes that Tipo and
 * Alinhamento accept. ParametrosFormataTextoModel carries one value together with the same
 * formatting settings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    using Utils.CNPComponentes;


    /// <summary>
    /// static readonly rather than const, so these codes cannot serve as switch case labels and are
    /// read at run time.
    /// </summary>
    public static class GerRegistroCampoTipo
    {
        public static readonly char Integer = 'I';
        public static readonly char Date = 'D';
        public static readonly char Float = 'F';
        public static readonly char String = 'S';
    }

    public static class GerRegistroCampoAlinhamento
    {
        public static readonly char Esquerda = 'E';
        public static readonly char Direita = 'D';
    }

    public class GerRegistroCampoModel
    {
        [Required]
        [MaxLength(3)]
        public string Processo { get; set; }

        [Required]
        [MaxLength(20)]
        public string NomeRegistro { get; set; }

        [Required]
        [MaxLength(20)]
        public string NomeCampo { get; set; }

        [Required]
        public char Tipo { get; set; }

        /// <summary>
        /// Posicao and Tamanho accept 0 to 9999 and Decimais 0 to 99.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Posicao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int Tamanho { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Decimais { get; set; }

        [Required]
        public char Alinhamento { get; set; }

        /// <summary>
        /// Preencher and SeparadorDecimal are nullable, so a field may name no padding character or
        /// separator.
        /// </summary>
        public char? Preencher { get; set; }

        [MaxLength(30)]
        public string? FormatoData { get; set; }

        public char? SeparadorDecimal { get; set; }

        [MaxLength(30)]
        public string? ValDefault { get; set; }
    }

    public class ParametrosFormataTextoModel
    {
        /// <summary>
        /// Starts as an empty string, so ValorPadrao is never null unless set to null.
        /// </summary>
        public string ValorPadrao { get; set; } = string.Empty;
        /// <summary>
        /// Typed as object, so the value may be a number, date or text; Tipo tells which.
        /// </summary>
        public object Valor { get; set; }
        public char Tipo { get; set; }
        public int Tamanho { get; set; }
        public int Decimais { get; set; }
        public char Alinhamento { get; set; }
        public string? FormatoData { get; set; }
        public char? CaracterPreenchimento { get; set; }
    }
}
