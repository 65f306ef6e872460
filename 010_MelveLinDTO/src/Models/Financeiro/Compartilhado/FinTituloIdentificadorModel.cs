/*
 * Carries the six values that together identify a title record, each bound to a database column
 * name and limited by data-annotation checks on digit count or text length.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class FinTituloIdentificadorModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound is too large for an int, so this Range uses its double overload, and
        /// values of up to twelve digits pass.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("TITULO")]
        public long Titulo { get; set; }

        /// <summary>
        /// Required also rejects an empty or whitespace-only string, so Duplicata must hold one or
        /// two characters.
        /// </summary>
        [Required]
        [MaxLength(2)]
        [Column("DUPLICATA")]
        public string? Duplicata { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(2)]
        [Column("TIPO")]
        public string? Tipo { get; set; }
    }
}
