/*
 * Holds one notification record: a required code of up to 50 characters, a required summary of up
 * to 400 characters, required content and a single-character image flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerNotificaMaisModel
    {
        [Required]
        [MaxLength(50)]
        public string Codigo { get; set; }
        /// <summary>
        /// DtaNotificacao is non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime DtaNotificacao { get; set; }
        public string? TipoConteudo { get; set; }
        [Required]
        [MaxLength(400)]
        public string Resumo { get; set; }
        [Required]
        public string Conteudo { get; set; }
        public char PossuiImagem { get; set; }
    }
}
