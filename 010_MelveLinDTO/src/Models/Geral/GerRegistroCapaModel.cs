/*
 * Describes the header of a record layout: its process, name, description, file type, separator
 * character, record length and three command texts of up to 1000 characters.
 * GerRegistroCapaTipoArquivo lists the file type codes that TipoArquivo holds.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Possíveis tipos de arquivos
    /// </summary>
    public static class GerRegistroCapaTipoArquivo
    {
        public static readonly string Separado = "S";
        public static readonly string Fixo = "F";
        public static readonly string FixoSeparado = "FS";

    }

    public class GerRegistroCapaModel
    {
        [Required]
        [MaxLength(3)]
        public string Processo { get; set; }

        [Required]
        [MaxLength(20)]
        public string NomeRegistro { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesRegistro { get; set; }

        /// <summary>
        /// MaxLength 2 fits every listed type code, the longest being "FS".
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string TipoArquivo { get; set; }

        /// <summary>
        /// Nullable, so a layout may have no separator or fixed record length.
        /// </summary>
        public char? CaracterSeparador { get; set; }

        public int? TamanhoRegistro { get; set; }

        [MaxLength(1000)]
        public string? ComandoDelete { get; set; }

        [MaxLength(1000)] 
        public string? ComandoInsert { get; set; }

        [MaxLength(1000)] 
        public string? ComandoUpdate { get; set; }
    }
}
