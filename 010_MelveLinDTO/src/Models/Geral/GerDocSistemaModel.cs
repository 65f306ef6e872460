/*
 * Describes a system help item with an ID, a description, a one-letter type, and an optional URL,
 * menu number and context, all bounded by data-annotation checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerDocSistemaModel
    {
        [Required]
        [Range(0,999999999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999999999.")]
        public long ID { get; set; }
        [Required]
        [StringLength(200, ErrorMessage = "O campo {0} aceita no máximo 200 caracteres.")]
        public string Descricao { get; set; }
        /// <summary>
        /// The char is validated as its one-character text, so only 'V' or 'D' pass; the default
        /// '\0' fails the pattern.
        /// </summary>
        [Required]
        [RegularExpression("[VD]", ErrorMessage = "O campo {0} só aceita os valores 'V' para Vídeo ou 'D' para Documento.")]
        public char Tipo { get; set; }
        [StringLength(200, ErrorMessage = "O campo {0} aceita no máximo 100 caracteres.")]
        public string URL { get; set; }
        [Range(0,999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]
        public int? Menu { get; set; }
        [StringLength(100, ErrorMessage = "O campo {0} aceita no máximo 100 caracteres.")]
        public string Contexto { get; set; }
    }
}
