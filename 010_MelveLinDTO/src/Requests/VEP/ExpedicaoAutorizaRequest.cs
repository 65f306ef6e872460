/*
 * Extends SolicitaAutorizacaoModel with the stock item's code and description and an action code.
 * Both strings are Required, so null or empty text fails validation.
 */
using MelveLin.DTO.Models.Pecas;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoAutorizaRequest : SolicitaAutorizacaoModel
    {
        [Required]
        public string ItemEstoquePub { get; set; }
        [Required]
        public string DescricaoItemEstoque { get; set; }
        /// <summary>
        /// Only 1, 2 or 3 pass the pattern; any value but 1 authorises.
        /// </summary>
        [Required, RegularExpression("[123]", ErrorMessage = "1 - Enviar 3 - Autorizar")]
        public int AcaoAutorizaQuantidade { get; set; }

        /// <summary>
        /// Overrides the inherited approver so each new request starts with no approver set.
        /// </summary>
        public override int? UsuarioAprovador { get; set; } = null;
    }
}
