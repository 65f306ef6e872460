/*
 * Records one user's interaction with a news item: when it was read, whether it was liked, and
 * whether each of these has been synced. The three S/N fields each have a regex and a
 * one-character length check. The regex must match the whole value, so "S" and "N" pass while "SN"
 * or "s" fail, and null passes both checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerNovMovimentoModel
    {
        /// <summary>
        /// id and id_novidade are plain ints, so an unset value is 0 rather than null.
        /// </summary>
        [Required]
        public int id { get; set; }
        [Required]
        public int id_novidade { get; set; }
        public DateTime? data_leitura { get; set; }
        /// <summary>
        /// cnpj allows zero to 14 characters, and null also passes.
        /// </summary>
        [StringLength(14, MinimumLength = 0)]
        public string? cnpj { get; set; }
        public int? codigo_usuario { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas(S-> like realizado, N-> like não realizado).")]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        public string? like_novidade { get; set; }
        public DateTime? like_data { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas(S-> sincronizado como lida, N-> não sincronizado como lida).")]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        public string? sincronizado { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas(S-> like sincronizado, N-> like não sincronizado).")]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        public string? like_sincronizado { get; set; }
        [StringLength(100, MinimumLength = 0)]
        public string? nome_filial { get; set; }
    }
}
