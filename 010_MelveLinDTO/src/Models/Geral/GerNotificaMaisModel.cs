using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerNotificaMaisModel
    {
        [Required]
        [MaxLength(50)]
        public string Codigo { get; set; }
        /// <summary>
        /// MaxLength applies to strings and collections, so on a DateTime it makes no length check
        /// during validation.
        /// </summary>
        [MaxLength(8000)]
        public DateTime DtaNotificacao { get; set; }
        public string? TipoConteudo { get; set; }
        [Required]
        [MaxLength(400)]
        public string Resumo { get; set; }
        /// <summary>
        /// Required with no length cap, unlike Resumo, which is limited to 400.
        /// </summary>
        [Required]
        public string Conteudo { get; set; }
        public char PossuiImagem { get; set; }
    }
}
