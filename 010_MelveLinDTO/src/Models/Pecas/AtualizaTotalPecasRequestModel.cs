/*
 * Request to recompute the parts totals of a kit for one company and resale, with a one-letter
 * option choosing what the price calculation covers.
 */
using System.ComponentModel.DataAnnotations;
using Schema = System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaTotalPecasRequestModel
    {
        #region Propriedades

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Schema.Column("KIT")]
        public int Kit { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Schema.Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Schema.Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so exactly one of A, N, P or S passes, while the
        /// default char '\0' fails.
        /// </summary>
        [Required]
        [Schema.Column("CALCULA_PRECO")]
        [RegularExpression("[ANPS]", ErrorMessage = "A -> P/ Serviços e Peças  N -> Não Calcula  P -> Para Peças  S -> Para Serviços")]
        public char CalculaPreco { get; set; }

        #endregion
    }
}
