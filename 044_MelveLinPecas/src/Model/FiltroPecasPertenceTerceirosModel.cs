/*
 * Request filter for pieces belonging to third parties, with required Empresa and Revenda, an
 * optional ItemEstoque and a TipoMostrarNotas code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Pecas.Model
{
    public class FiltroPecasPertenceTerceirosModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// RegularExpressionAttribute needs the whole text to match, so only the single character P
        /// or T passes.
        /// </summary>
        [RegularExpression(@"[PT]", ErrorMessage = "Escolha uma das opções de código da lista TipoMostrarNotas")]
        public char TipoMostrarNotas { get; set; }        
    }
}
