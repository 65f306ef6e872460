/*
 * Describes one notification as it is listed in a page, with every member nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class NotificaMaisNotificacoes
    {
        /// <summary>
        /// Codigo and Resumo are nullable in type but marked Required, so validation still rejects
        /// null, empty or whitespace values.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string? Codigo { get; set; }
        public char?  Tipo { get; set; }
        public bool? Obrigatoria { get; set; }
        public string? Conteudo { get; set; }
        
        /// <summary>
        /// DtaInclusao is kept as text, not as a DateTime, so no date format is checked.
        /// </summary>
        [MaxLength(8000)]
        public string? DtaInclusao { get; set; }
        [Required]
        [MaxLength(400)]
        public string? Resumo { get; set; }
        [MaxLength(8)]
        public string? Status { get; set; }
        public bool? Imagem { get; set; }
    }
}
