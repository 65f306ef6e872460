/*
 * Validated payload for one multiple-choice entry of a company: its key, its text, an optional psi
 * and the escolhaUpdate and tipoEscolhaUpdate fields.
 */
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Headers;

namespace MelveLin.DTO.Requests.CRM
{
    public class CacMultiplaEscolhaRequest
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Valores permitidos são dentre 1 e 999999.")]
        public int empresa { get; set; }

        [Required]
        [Range(1, 9999999999, ErrorMessage = "Valores permitidos são dentre 1 e 9999999999.")]
        public int escolha { get; set; }

        [Required]
        [MaxLength(2000, ErrorMessage = "Máximo de 2000 caracteres permitido.")]
        public string desEscolha { get; set; }

        /// <summary>
        /// Nullable, so it may be omitted, since RangeAttribute passes null; only a supplied value
        /// must fall within 1 to 99.
        /// </summary>
        [Range(1, 99, ErrorMessage = "Valores permitidos são dentre 1 e 99.")]
        public int? psi { get; set; }



        [Required]
        [Range(1, 9999999999, ErrorMessage = "Valores permitidos são dentre 1 e 9999999999.")]
        public int escolhaUpdate { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole string, so only "E" or "D" passes, and
        /// Required rejects null or empty first.
        /// </summary>
        [Required]
        [MaxLength(1, ErrorMessage = "Máximo de 1 caracter permitido.")]
        [RegularExpression("[ED]", ErrorMessage = "Apenas os caracteres D ou E são permitidos.")]
        public string tipoEscolhaUpdate { get; set; }



    }
}
