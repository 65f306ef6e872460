/*
 * Approval request data: the contact, client, operation type, amount and condition, on top of the
 * inherited attendance identifier.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class InformacoesSolicitacaoAprovacao: IdentificadorBaseAtendimentoModel
    {
        public long Contato { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// These fields cannot be null, so [Required] always passes on them, even for '\0' or 0.
        /// </summary>
        [Required]
        public char TipoOperacao { get; set; }
        [Required]
        public decimal Valor { get; set; }
        [Required]
        public int Condicao { get; set; }
    }
}
